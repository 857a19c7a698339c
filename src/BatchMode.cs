/*
 * Process-wide static settings for batch runs: a mode flag, image names, two directories and two
 * extend percentages.
 */
using System.Collections.Generic;

namespace TeltaVan
{
    public class BatchMode
    {
        public static bool IsRunningInBatchMode = false;
        public static List<string> imgfilenameList;
        public static string imgFileDirectory;
        public static string detectionResultDirectory;
        public static int xExtendPct;
        public static int yExtendPct;
    }
}
