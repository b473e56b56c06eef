/*
 * Runs a full-screen interstitial ad whose list of names and images are fetched over HTTP. Update
 * adds elapsed seconds and, once more than max_counter have passed while no ad is shown, calls
 * RequestFullScreen. The first successful request fetches a '#'-separated text of names for
 * ScreenManager.Game_Name, and later requests download the JPEG for the next name in rotation,
 * replacing the ad texture and setting Game_name and Is_ad_loaded. ShowAd only raises a flag,
 * after which Draw paints the ad over a black screen with close and download buttons. Is_ad_loaded
 * must be cleared from outside before another image is fetched.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Roll_the_ball;
using System.Net.Http;
using TweenAccesors;

namespace Roll_the_ball.Class_Files
{
    class Full_Screen_Ad : StaticThing
    {
        //image
        TweenTexture2D _adImage;

        /// <summary>
        /// Set by ShowAd and cleared here only through Is_show_ad; while true, Draw paints the ad
        /// and Update starts no request.
        /// </summary>
        bool is_show_ad = false;
        float adCounter = 0.0f;

        string _game_name = "";

        string[] _download_game_names;
        public Texture2D Download_button;
        public Texture2D Close_button;

        /// <summary>
        /// Index of the name last requested, advanced before each download, so with three names the
        /// order is 1, 2, 0, 1 and with one name it stays 0.
        /// </summary>
        int ad_number = 0;

        /// <summary>
        /// Set by DownloadContent; while true, DownLoadImage returns at once, so the rotation stops
        /// until the setter clears it.
        /// </summary>
        bool is_ad_loaded = false;

        public bool Is_ad_loaded
        {
            get { return is_ad_loaded; }
            set { is_ad_loaded = value; }
        }
        public string Game_name
        {
            get { return _game_name; }
            set { _game_name = value; }
        }

        public bool Is_show_ad
        {
            get { return is_show_ad; }
            set { is_show_ad = value; }
        }
        /// <summary>
        /// Seconds between requests: the constructor lowers it to 10, and a successful list request
        /// raises it back to 30.
        /// </summary>
        int max_counter = 30;

        public Full_Screen_Ad(Texture2D _image, Texture2D _download_button, Texture2D _close_button)
        {
            _adImage = new TweenTexture2D(_image, new Vector2(240f, 350f), new Vector2(0f, 0f), 0f, Color.White, "");
            Download_button = _download_button;
            Close_button = _close_button;
            _game_name = "";
            ad_number = 0;
            max_counter = 10;

        }

        public void ShowAd()
        {
            is_show_ad = true;
        }


        public void Draw(SpriteBatch spriteBatch)
        {
            if (is_show_ad)
            {

                spriteBatch.Begin();

                // A black 480 by 800 rectangle covers the whole screen behind the ad.
                spriteBatch.Draw(GamePlay.Instance.screenManager.blank, new Rectangle(0, 0, 480, 800), Color.Black);
                // The origin is the image centre, so the tween position (240, 350) is where the
                // middle of the ad lands.
                spriteBatch.Draw(_adImage._image, _adImage.getPosition(), null, _adImage.getColor(), _adImage.getRotation(), new Vector2(_adImage._image.Width / 2, _adImage._image.Height / 2), _adImage.getScale(), SpriteEffects.None, 0f);
                spriteBatch.Draw(Close_button, new Vector2(370f, 30f), Color.White);
                // Centred by integer arithmetic: a 200-pixel-wide button is drawn at x 140.
                spriteBatch.Draw(Download_button, new Vector2((480 - Download_button.Width) / 2, 700f), Color.White);
                spriteBatch.End();

            }
        }


        public void Update(GraphicsDevice _graphicsDevice, GameTime gameTime)
        {
            // The counter keeps growing while an ad is shown, so the next request fires on the
            // first update after the ad is hidden.
            adCounter += (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (adCounter > max_counter )
            {
                if (!is_show_ad)
                {
                    adCounter = 0;
                    RequestFullScreen(_graphicsDevice);//downloadimage
                }
            }

        }

        /// <summary>
        /// Until a name list is held, each due request asks for the list again instead of an image.
        /// </summary>
        public void RequestFullScreen(GraphicsDevice _graphicsDevice)
        {
            if (_download_game_names == null)
                DownLoadGameURL();
            else
                DownLoadImage(_graphicsDevice);
        }

        private async void DownLoadImage(GraphicsDevice _graphicsDevice)
        {
            if (!is_ad_loaded)
            {
                if (ad_number < _download_game_names.Length-1)
                    ad_number++;
                else
                    ad_number = 0;
                temp_name = _download_game_names[ad_number];
                // A name such as "Roll The Ball" becomes "roll_the_ball.jpg".
                string con = temp_name.ToLower().Replace(" ", "_");

                con += ".jpg";

                string Final_url = "http://ads.example/Interstitial/" + con;
                // Offline, or the server refused or timed out: the next name is tried at the next due
                // request.
                try
                {
                    using (HttpClient client = new HttpClient())
                    {
                        using (HttpResponseMessage response = await client.GetAsync(Final_url))
                        {
                            if (response.IsSuccessStatusCode)
                            {
                                DownloadContent(response.Content, _graphicsDevice);

                            }
                        }
                    }
                }
                catch (Exception)
                {
                }

            }


        }
        /// <summary>
        /// Carries the requested name from DownLoadImage to DownloadContent, which copies it into
        /// Game_name once the image is read.
        /// </summary>
        string temp_name;
        private async void DownloadContent(HttpContent _content, GraphicsDevice _graphicsDevice)
        {
            using (Stream _stream = await _content.ReadAsStreamAsync())
            {
                _adImage.SetImage(Texture2D.FromStream(_graphicsDevice, _stream));
                //resize
                _adImage.setScale((480f / _adImage._image.Width)-0.2f, (800f / _adImage._image.Height)-0.2f);
                _game_name = temp_name;
                is_ad_loaded = true;
            }
        }
        private async void DownLoadGameURL()
        {

            string pic_name = ScreenManager.Game_Name;
            string Final_url = "http://ads.example/Interstitial/" + pic_name.Replace(" ", "_") + ".txt";
            // Offline, or the server refused or timed out: the list is asked for again at the next
            // due request.
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    using (HttpResponseMessage response = await client.GetAsync(Final_url))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            // Raised before the text is parsed, so it stays 30 even if the list
                            // turns out empty and is dropped.
                            max_counter = 30;
                            DownloadTxt(response.Content);

                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        private async void DownloadTxt(HttpContent _content)
        {
            string finalResult="";
            finalResult = await _content.ReadAsStringAsync();
          
            if (finalResult != null && finalResult != "")
            {
                string[] _list = finalResult.Split('#');
                // Split on '#' with the last piece dropped, e.g. "a#b#" gives a and b, while a text
                // without '#' is one name; pieces shorter than two characters are left out, and a
                // list left with no name is not kept, so the list is asked for again.
                _download_game_names = new string[Math.Max(_list.Length - 1, 1)];
                for (int i = 0; i < _list.Length && i < _download_game_names.Length; i++)
                    if (_list[i].Length >= 2)
                    _download_game_names[i] = _list[i];
                _download_game_names = Array.FindAll(_download_game_names, name => name != null);
                if (_download_game_names.Length == 0)
                    _download_game_names = null;

            }
        
        }

    }
}
