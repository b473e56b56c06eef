/*
 * Keeps static, alias-keyed banks of sound-effect instances and songs loaded from the "Sound/"
 * content folder, and plays, stops, pauses and resumes them. LoadSounds and LoadMusic must run
 * with a ContentManager before playback, because a lookup for an unknown alias silently does
 * nothing. Plain effect playback and music playback happen only while MainPage.settingArray
 * entries 0 and 1 respectively are 0; the looped and volume overloads of PlaySound skip that
 * check. Music goes through the XNA MediaPlayer and only while the game has control of it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;


namespace Roll_the_ball
{
    public class AudioManager
    {
        static readonly string soundAssetLocation = "Sound/";

        public static Dictionary<string, SoundEffectInstance> soundBank = new Dictionary<string, SoundEffectInstance>();
        public static Dictionary<string, Song> musicBank = new Dictionary<string, Song>();


        static AudioManager audioManager = null;

        public static AudioManager Instance
        {
            get
            {
                return audioManager;
            }
        }




        /// <summary>
        /// Each alias owns a single SoundEffectInstance. The asset is loaded and an instance
        /// created even when the alias already exists, but only the first registration for an alias
        /// is kept.
        /// </summary>
        public static void LoadSound(string contentName, string alias, ContentManager contentManager)
        {
            SoundEffectInstance sound = contentManager.Load<SoundEffect>(soundAssetLocation + contentName).CreateInstance();

            // Make sure we don't have duplicate entries
            if (!soundBank.ContainsKey(alias)) soundBank.Add(alias, sound);
        }

        public static void LoadSong(string contentName, string alias, ContentManager contentManager)
        {
            Song song = contentManager.Load<Song>(soundAssetLocation + contentName);

            // Make sure we don't have duplicate entries
            if (!musicBank.ContainsKey(alias)) musicBank.Add(alias, song);
        }


        /// <summary>
        /// The same "notswap" asset is registered under three aliases, so PlayEffect can overlap up
        /// to three copies of the swap sound.
        /// </summary>
        public static void LoadSounds(ContentManager contentManager)
        {
            LoadSound("complete_star_1", "complete_star_1", contentManager);
            LoadSound("complete_star_2", "complete_star_2", contentManager);
            LoadSound("complete_star_3", "complete_star_3", contentManager);

            LoadSound("btn", "click", contentManager);
            LoadSound("notswap", "swap", contentManager);
            LoadSound("notswap", "swap1", contentManager);
            LoadSound("notswap", "swap2", contentManager);

            LoadSound("rolling", "rolling", contentManager);

        }

        public static void LoadMusic(ContentManager contentManager)
        {
            LoadSong("complete", "complete", contentManager);

            LoadSong("bg", "bg", contentManager);

        }

        /// <summary>
        /// Returns null rather than throwing for an unknown name.
        /// </summary>
        public SoundEffectInstance this[string soundName]
        {
            get
            {
                if (soundBank.ContainsKey(soundName))
                    return soundBank[soundName];
                return null;
            }
        }

       
        /// <summary>
        /// Silent when settingArray[0] is non-zero or the alias is unknown.
        /// </summary>
        public static void PlaySound(string soundName)
        {
            if (MainPage.settingArray[0] == 0)
                if (soundBank.ContainsKey(soundName))
                    soundBank[soundName].Play();
        }

        /// <summary>
        /// Ignores the sound setting and assigns IsLooped only when it differs from the requested
        /// value.
        /// </summary>
        public static void PlaySound(string soundName, bool isLooped)
        {
             if (soundBank.ContainsKey(soundName))
             {                 
               if (soundBank[soundName].IsLooped != isLooped) soundBank[soundName].IsLooped = isLooped;
               soundBank[soundName].Play();             
             }
        }

        /// <summary>
        /// Reports false whenever sounds are disabled, even if the instance is playing. PlayEffect
        /// then treats every slot as free, and its PlaySound call plays nothing.
        /// </summary>
        public static bool ReturnSoundState(string soundName)
        {
            if (MainPage.settingArray[0] == 0)
                if (soundBank.ContainsKey(soundName))
                {
                    if (soundBank[soundName].State == SoundState.Playing) return true; 
                    return false;
                }
            return false;
        }

        /// <summary>
        /// Tries the base alias, then alias+"1", then alias+"2", and uses the first one that is not
        /// playing; if all three are busy it calls PlaySound on the base alias again. For "swap"
        /// with swap and swap1 playing, swap2 is played.
        /// </summary>
        public static void PlayEffect(string effectName)
        {
           if(ReturnSoundState(effectName))
           {
             if (ReturnSoundState(effectName + "1"))
             {
               if (ReturnSoundState(effectName + "2")) PlaySound(effectName);
               else PlaySound(effectName + "2");
             }
             else PlaySound(effectName + "1");
           }
          else PlaySound(effectName);
        }

        /// <summary>
        /// Like the looped overload, but also sets the instance volume before playing, and the
        /// volume stays on the instance for later plays.
        /// </summary>
        public static void PlaySound(string soundName, bool isLooped, float volume)
        {
            if (soundBank.ContainsKey(soundName))
            {
                if (soundBank[soundName].IsLooped != isLooped) soundBank[soundName].IsLooped = isLooped;
                soundBank[soundName].Volume = volume;
                soundBank[soundName].Play();
            }
        }

        

        public static void StopSound(string soundName)
        {
            if (soundBank.ContainsKey(soundName))
                soundBank[soundName].Stop();
        }

        /// <summary>
        /// Stops every instance that is not already stopped, paused ones included.
        /// </summary>
        public static void StopSounds()
        {
            foreach (SoundEffectInstance sound in soundBank.Values)
            {
                if (sound.State != SoundState.Stopped)
                {
                    sound.Stop();
                }
            }
        }

        public static void PauseResumeSounds(bool resumeSounds)
        {
            SoundState soundState;

            // Resuming acts only on Paused instances and pausing only on Playing ones, so stopped
            // sounds are never restarted by a resume.
            if (resumeSounds)
                soundState = SoundState.Paused;
            else
                soundState = SoundState.Playing;

            // Pause or resume all sounds.
            foreach (SoundEffectInstance sound in soundBank.Values)
            {
                // Only workon sounds that need workin on.            
                if (sound.State == soundState)
                {
                    if (resumeSounds)
                        sound.Resume();
                    else
                        sound.Pause();
                }
            }
        }

        /// <summary>
        /// Stops any current song before starting the new one and sets volume to half. The two
        /// caught MediaPlayer exceptions are swallowed, so a failed start leaves no music playing.
        /// </summary>
        public static void PlayMusic(string musicSoundName, bool isRepeat)
        {

            if (MainPage.settingArray[1] == 0)
            {
                if (!MediaPlayer.GameHasControl) return;
                if (musicBank.ContainsKey(musicSoundName))
                {
                    if (MediaPlayer.State != MediaState.Stopped) MediaPlayer.Stop();
                    try
                    {
                        MediaPlayer.Play(musicBank[musicSoundName]);
                        MediaPlayer.IsRepeating = isRepeat;
                        MediaPlayer.Volume = 0.5f;
                    }
                    catch (UnauthorizedAccessException) { }
                    catch (System.InvalidOperationException) { }
                }
            }




        }

        /// <summary>
        /// Same as PlayMusic except that MediaPlayer.Volume is left at whatever it was last set to.
        /// </summary>
        public static void PlayBackgroundMusic(string musicSoundName, bool isRepeat)
        {

            if (MainPage.settingArray[1] == 0)
            {
                if (!MediaPlayer.GameHasControl) return;
                if (musicBank.ContainsKey(musicSoundName))
                {
                    if (MediaPlayer.State != MediaState.Stopped) MediaPlayer.Stop();
                    try
                    {
                        MediaPlayer.Play(musicBank[musicSoundName]);
                        MediaPlayer.IsRepeating = isRepeat;
                    }
                    catch (UnauthorizedAccessException) { }
                    catch (System.InvalidOperationException) { }
                }
            }




        }

        /// <summary>
        /// Not gated by the music setting, so it stops playback even when music is disabled, but
        /// only while the game has MediaPlayer control.
        /// </summary>
        public static void StopMusic()
        {
            if (!MediaPlayer.GameHasControl) return;
            if (MediaPlayer.State != MediaState.Stopped)
            {
                MediaPlayer.Stop();
            }
        }

    }

}
