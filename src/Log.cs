/*
 * Keeps timestamped text lines in a shared static list while logging is enabled, and raises
 * OnUpdate after each entry so listeners can refresh.
 */
using System;
using System.Collections.Generic;

namespace TeltaVan
{
    public class Log
    {
        public static List<string> StringList = new List<string>();
        public static event Action OnUpdate;
        public static bool Enabled = false;
        public static Queue<string> StringQueue;

        #region public static accessible
        /// <summary>
        /// Concatenates entries in insertion order. Each entry already ends with a newline, and an
        /// empty list yields an empty string.
        /// </summary>
        public static string GetString()
        {
            string str = "";
            foreach(string s in StringList)
            {
                str += s;
            }
            return str;
        }

        public static void Write(string text)
        {
            if (Enabled)
            {
                // The "s" format gives a sortable local timestamp, to the second.
                string str = DateTime.Now.ToString("s") + " " + text + Environment.NewLine;
                StringList.Add(str);
                if (OnUpdate != null) OnUpdate();
            }
        }
        #endregion
    }
}
