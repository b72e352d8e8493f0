/*
 * Fronts the audio managers and the debug logger with static methods for UI code. Two static flags
 * remember the pause state: the pause methods set a flag and forward to the manager, PlayBgMusic
 * applies the music flag right after starting a track, and PlayEffSound checks the effect flag
 * before creating anything.
 */
using SelbeRix.Common;

namespace LuaFramework
{
    /// <summary>
    /// Sound and logging entry points for UI code. Paused music stays paused across a new track;
    /// paused effects are not started at all.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Both start false, and only the UnPause methods clear them again.
        /// </summary>
        private static bool s_BgMusicPaused;
        private static bool s_EffAudioPaused;

        public static void PlayEffSound(string name)
        {
            if (!s_EffAudioPaused)
            {
                EffAudioManager.GetInstance().CreateEffAudio(name);
            }
        }

        public static void PlayBgMusic(string name)
        {
            // The track is created first and then paused, so an earlier pause also covers the new
            // track.
            BgAudioManager.GetInstance().CreateBgAudio(name);
            if (s_BgMusicPaused)
            {
                BgAudioManager.GetInstance().PauseBgAudio();
            }
        }

        public static void PauseBgAudio()
        {
            s_BgMusicPaused = true;
            BgAudioManager.GetInstance().PauseBgAudio();
        }

        public static void UnPauseBgAudio()
        {
            s_BgMusicPaused = false;
            BgAudioManager.GetInstance().UnPauseBgAudio();
        }

        public static void PauseEffSound()
        {
            s_EffAudioPaused = true;
            // This pauses effects already playing; the flag then keeps PlayEffSound from creating
            // new ones until UnPauseEffAudio.
            EffAudioManager.GetInstance().PauseEffAudio();
        }

        public static void UnPauseEffAudio()
        {
            s_EffAudioPaused = false;
            EffAudioManager.GetInstance().UnPauseEffAudio();
        }

        public static bool IsBgMusicPaused()
        {
            return s_BgMusicPaused;
        }

        public static bool IsEffAudioPaused()
        {
            return s_EffAudioPaused;
        }

        public static void Log(string str)
        {
            DebugWrapper.GetInstance().Log(str);
        }

        public static void LogError(string str)
        {
            DebugWrapper.GetInstance().LogError(str);
        }

        /// <summary>
        /// Seconds as hh:mm:ss, e.g. 3725 is "01:02:05".
        /// </summary>
        public static string FormatTime(int seconds)
        {
            // Hours do not wrap at 24, so 90000 gives "25:00:00"; D2 pads each field to at least
            // two digits.
            return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);
        }
    }
}
