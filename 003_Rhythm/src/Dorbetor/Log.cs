/*
 * Static logging front end whose shared level decides which messages also reach the Unity console.
 * Every call first records the message in the AppLog singleton, whatever the level, and then
 * prints it only when the current level is high enough. e prints at ERROR and above, w at WARNING
 * and above, i at INFO and above, d at DEBUG and above, and v only at VERBOSE. level changes the
 * threshold unless lockLv has locked it.
 */
namespace Dorbetor
{
    using UnityEngine;

    public class Log
    {
        /// <summary>
        /// As an unset static enum this starts at 0, which is NONE. Until level is called nothing
        /// is printed, but AppLog still records every message.
        /// </summary>
        private static LEVEL mLevel;
        /// <summary>
        /// While true, level calls are ignored, so whatever level was set before locking stays in
        /// force.
        /// </summary>
        private static bool mLvLock;

        public static void d(object mes)
        {
            // d, i and v all pass AppLog.TYPE.INFO; only w and e use a different type.
            Singleton<AppLog>.GetInstance().Set(mes, false, AppLog.TYPE.INFO);
            switch (mLevel)
            {
                case LEVEL.NONE:
                case LEVEL.ERROR:
                case LEVEL.WARNING:
                case LEVEL.INFO:
                    break;
                case LEVEL.DEBUG:
                case LEVEL.VERBOSE:
                    Debug.Log(string.Concat(new object[] { mes, getInfo() }));
                    break;
                default:
                    break;
            }
        }

        public static void e(object mes)
        {
            Singleton<AppLog>.GetInstance().Set(mes, false, AppLog.TYPE.ERROR);
            switch (mLevel)
            {
                case LEVEL.NONE:
                    return;

                case LEVEL.ERROR:
                    // Every level except NONE prints errors, with an "err:" prefix and through
                    // Debug.Log rather than a separate error call.
                    Debug.Log(string.Concat(new object[] { "err:", mes, getInfo() }));
                    return;

                case LEVEL.WARNING:
                    Debug.Log(string.Concat(new object[] { "err:", mes, getInfo() }));
                    return;

                case LEVEL.INFO:
                    Debug.Log(string.Concat(new object[] { "err:", mes, getInfo() }));
                    return;

                case LEVEL.DEBUG:
                    Debug.Log(string.Concat(new object[] { "err:", mes, getInfo() }));
                    return;

                case LEVEL.VERBOSE:
                    Debug.Log(string.Concat(new object[] { "err:", mes, getInfo() }));
                    return;
            }
        }

        /// <summary>
        /// Returns an empty string, so the suffix appended to every printed message adds nothing.
        /// </summary>
        private static string getInfo()
        {
            return string.Empty;
        }

        public static void i(object mes)
        {
            Singleton<AppLog>.GetInstance().Set(mes, false, AppLog.TYPE.INFO);
            switch (mLevel)
            {
                case LEVEL.NONE:
                case LEVEL.ERROR:
                case LEVEL.WARNING:
                    break;
                case LEVEL.INFO:
                case LEVEL.DEBUG:
                case LEVEL.VERBOSE:
                    Debug.Log(string.Concat(new object[] { mes, getInfo() }));
                    break;
                default:
                    break;
            }
        }

        public static void level(LEVEL l)
        {
            // For example, after lockLv(true), calling level(LEVEL.VERBOSE) leaves an earlier INFO
            // level in place, and v messages stay off the console.
            if (!mLvLock)
            {
                mLevel = l;
            }
        }

        public static void lockLv(bool is_lock)
        {
            mLvLock = is_lock;
        }

        public static void v(object mes)
        {
            Singleton<AppLog>.GetInstance().Set(mes, false, AppLog.TYPE.INFO);
            switch (mLevel)
            {
                case LEVEL.NONE:
                case LEVEL.ERROR:
                case LEVEL.WARNING:
                case LEVEL.INFO:
                case LEVEL.DEBUG:
                    break;
                case LEVEL.VERBOSE:
                    Debug.Log(string.Concat(new object[] { mes, getInfo() }));
                    break;
                default:
                    break;
            }
        }

        public static void w(object mes)
        {
            Singleton<AppLog>.GetInstance().Set(mes, false, AppLog.TYPE.WARNING);
            switch (mLevel)
            {
                case LEVEL.NONE:
                case LEVEL.ERROR:
                    break;
                case LEVEL.WARNING:
                case LEVEL.INFO:
                case LEVEL.DEBUG:
                case LEVEL.VERBOSE:
                    // Warnings are the only messages printed with Debug.LogWarning.
                    Debug.LogWarning(string.Concat(new object[] { mes, getInfo() }));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The values rank verbosity from NONE 0 to VERBOSE 5. The switches above list cases by
        /// name rather than comparing these numbers.
        /// </summary>
        public enum LEVEL
        {
            DEBUG = 4,
            ERROR = 1,
            INFO = 3,
            NONE = 0,
            VERBOSE = 5,
            WARNING = 2
        }
    }
}
