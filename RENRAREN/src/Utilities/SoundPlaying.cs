/*
 * Static wrappers over the Windows winmm PlaySound function, for playing a sound file by path
 * either once or in a loop, and for stopping playback. Both play methods first check that the file
 * exists and return silently if it does not. Exceptions are logged with one fixed message.
 * Playback is requested asynchronously, so the calls return while the sound goes on.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace RENRAREN.Utilities
{
    public class SoundPlaying
    {
        [DllImport("winmm.dll", EntryPoint = "PlaySound")]
        public static extern bool PlaySound(string pszSound, uint hmod, uint fdwSound); 
        const string StrPlayCallingMusicFail = "播放来电音乐失败！";
        public const uint SndFilename = 0x00020000;
        public const uint SndAsync = 0x0001;
        public const uint SndPurge = 0x0040;
        public const uint SndMemory = 0x0004;
        public const uint SndNodefault = 0x0002;
        public const uint SndLoop= 0x0008;

        /// <summary>
        /// 播放循环音乐
        /// </summary>
        /// <param name="filePath"></param>
        public static void PlayLoopMusic(string filePath)
        {
            try
            {
                FileInfo pwavFile = new FileInfo(filePath);
                if (!pwavFile.Exists)
                {
                    return;
                }
                // A looping asynchronous sound keeps repeating until StopToPlayMusic, or another
                // PlaySound call, replaces it.
                PlaySound(filePath, 1, SndLoop | SndAsync | SndFilename);
            }
            catch (Exception ex)
            {
                Logger.Error(StrPlayCallingMusicFail,ex);
            }
        }

        /// <summary>
        /// 播放一次音乐
        /// </summary>
        /// <param name="filePath"></param>
        public static void PlayMusic(string filePath)
        {
            try
            {
                FileInfo pwavFile = new FileInfo(filePath);
                if (!pwavFile.Exists)
                {
                    return;
                }
                // Without the loop flag, the sound plays through once.
                PlaySound(filePath, 0, SndAsync | SndFilename);
            }
            catch (Exception ex)
            {
                Logger.Error(StrPlayCallingMusicFail,ex);
            }
        }

        /// <summary>
        /// 停止音乐
        /// </summary>
        public static void StopToPlayMusic()
        {
            try
            {
                // Passing null with the purge flag stops whatever sound is playing, including a
                // loop started by PlayLoopMusic.
                PlaySound(null, 0, SndPurge | SndMemory | SndNodefault);
            }
            catch (Exception ex)
            {
                Logger.Error(StrPlayCallingMusicFail, ex);
            }
        }
    }
}
