/*
 * Picks a random promotional banner and its download link. Until one version check has succeeded,
 * it also asks a server asynchronously whether a newer build exists. RequestAd builds the query
 * from the five MainPage.LevelNumber entries, starts the web request and then chooses the banner
 * at once, without waiting for the reply. AfterRequestVersion runs later on the response callback
 * and writes static flags (IsResponseCome, CheckForVersion, ScreenManager.isNewVersionAvailable)
 * that other code can poll. It also sets this instance's EnableForceClick. Once a reply parses,
 * CheckForVersion stays true and later RequestAd calls only rotate the banner.
 */
using System;
using Microsoft.Xna.Framework;
using System.IO;
using System.Net;
using GoogleAnalytics;
using System.Net.Http;

namespace Roll_the_ball
{
    public class AdRequest
    {
        public static char IsReviewed = 'N';

        static byte[] result = null;

        HttpWebRequest request, requestForce;
        WebResponse response, responseForce;

        /// <summary>
        /// Static, so one successful check covers every instance. It is set only after a reply
        /// parses without an exception, so a failed check is tried again on the next RequestAd.
        /// </summary>
        public static bool CheckForVersion;
        /// <summary>
        /// Set at the top of each callback before the reply is read, so it means a callback ran,
        /// not that it succeeded; the constructor resets it to false.
        /// </summary>
        public static bool IsResponseCome;
        string clickURL = "";

        ScreenManager _screenManager;
        private Rectangle _source;

        static object uniqueId;

        /// <summary>
        /// Ten titles indexed in step with the 80-pixel rows of the banner sheet: one random index
        /// from 0 to 9 picks both the row and the download name.
        /// </summary>
        string[] gameNames = {"Switch the box","Baby Blocks","Unroll It","Pet Blast","Mr. Archer","Penguin Rescue","Roll the ball 2","Candy Star","Colors United","Merge"};

        public static string UserAgent = string.Empty;
        string Url;
        static string resultString;

        bool EnableForceClick;
        bool UrlAvailable;


        public AdRequest(ScreenManager _manager)
        {
            _screenManager = _manager;
            IsResponseCome = false;
        }

        public string CLickURL
        {
            get { return clickURL; }
        }

        public Rectangle _image_source
        {
            get { return _source; }
        }

        public void RequestAd()
        {
            // Swallows any exception. The banner is chosen inside the same try, so a throw while
            // building or starting the request leaves the previous banner and link in place.
            try
            {
                if (!CheckForVersion)
                {
                    // Joins the five progress values with dots, so {75, 1, 1, 1, 1} becomes
                    // "75.1.1.1.1".
                    string levelNumber = "" + MainPage.LevelNumber[0] + "." + MainPage.LevelNumber[1] + "." + MainPage.LevelNumber[2] + "." + MainPage.LevelNumber[3] + "." + MainPage.LevelNumber[4];
                    Url = "http://www.puzzlehub.example/CheckNewVersionUpdate.aspx?game=" + ScreenManager.Game_Name + "&level=" + levelNumber;
                    request = System.Net.WebRequest.Create(Url) as HttpWebRequest;
                    // Returns at once; the request travels as the async state so the callback ends
                    // the same request it started.
                    request.BeginGetResponse(AfterRequestVersion, request);
                }
                GeneratePromotinal_Banner();
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Next(0, 10) excludes 10, so the index is 0 to 9; index 3 gives the source rectangle (0,
        /// 240, 480, 80) and the link for the fourth title.
        /// </summary>
        private void GeneratePromotinal_Banner()
        {
            int index = MainPage.ran.Next(0, 10);
            _source.X = 0;
            _source.Y = index * 80;
            _source.Width = 480;
            _source.Height = 80;
            clickURL = "http://www.puzzlehub.example/Download.aspx?game=" + gameNames[index] ?? "";
        }

        /// <summary>
        /// Expects a '#'-separated reply: field 0 is compared with ScreenManager.GameVersion, and
        /// field 1 turns force-click on when it equals 1 and off for any other number. For "7#1"
        /// with GameVersion 5, both the new-version flag and EnableForceClick become true. A
        /// non-numeric field throws into the catch and CheckForVersion stays false.
        /// </summary>
        private void AfterRequestVersion(IAsyncResult result)
        {
            IsResponseCome = true;
            try
            {

                // Ended on the request it answers, which a later check may have replaced in the field.
                response = ((HttpWebRequest)result.AsyncState).EndGetResponse(result);
                using (StreamReader ResponseReader = new StreamReader(response.GetResponseStream()))
                {
                    resultString = ResponseReader.ReadToEnd();



                    string[] resultArray = resultString.Split('#');
                    if (resultArray.Length > 0)
                    {
                        if (Convert.ToInt32(resultArray[0]) > (ScreenManager.GameVersion))
                        {
                            ScreenManager.isNewVersionAvailable = true;
                        }
                    }
                    if (resultArray.Length > 1)
                    {
                        if (Convert.ToInt32(resultArray[1]) == 1)
                        {
                            EnableForceClick = true;
                        }
                        else
                        {
                            EnableForceClick = false;
                        }
                    }
                    CheckForVersion=true;
                }
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Reads the whole reply and hands it to GetImageAndURL; request, read and parse failures
        /// are all swallowed.
        /// </summary>
        private void AfterRequest(IAsyncResult result)
        {
            IsResponseCome = true;
            try
            {
                response = request.EndGetResponse(result);
                using (StreamReader ResponseReader = new StreamReader(response.GetResponseStream()))
                {
                    resultString = ResponseReader.ReadToEnd();
                    GetImageAndURL(resultString);
                }          
            }
            catch (Exception)
            {
               
            }
        }

        /// <summary>
        /// The reply is a '~'-separated list of entries, each split on '#' with the link in the
        /// second field, and one entry is chosen at random, so "a#u1~b#u2" yields u1 or u2. Null or
        /// empty input leaves the current link as it was. An entry without '#' throws out to the
        /// caller's catch.
        /// </summary>
        void GetImageAndURL(string resultString)
        {
            if (resultString != null && resultString != "")
            {
                string[] imageAndURLCollections = resultString.Split('~');
                int i = MainPage.ran.Next(0, imageAndURLCollections.Length);
                string[] imageAndURL = imageAndURLCollections[i].Split('#');
                clickURL = imageAndURL[1];
                try
                {
                    UrlAvailable = true;
                }
                catch (Exception)
                {
                    
                }
            }
        }

        /// <summary>
        /// Clears the shared static result and returns it, so the value returned is always null.
        /// </summary>
        public static byte[] GetDeviceUniqueID()
        {
            result = null;
            return result;
        }
        
    }
}
