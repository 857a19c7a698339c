/*
 * Reads the command-line arguments into the static BatchMode settings, then opens FormMain. A flag
 * sets the mode, and each later non-flag value is read in that mode until another flag appears.
 * "-d" and "-f" turn on batch mode. If any step throws, its message is shown and the form never
 * opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TeltaVan
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // Holds the most recent flag. While it is empty, values are ignored.
                string argument = "";
                BatchMode.IsRunningInBatchMode = false;
                BatchMode.imgfilenameList = new List<string>();
                foreach (string arg in args)
                { 
                    if (arg == "-d")
                    {
                        argument = "-d";
                        BatchMode.IsRunningInBatchMode = true;
                    }
                    else if (arg == "-f")
                    {
                        argument = "-f";
                        BatchMode.IsRunningInBatchMode = true;
                    }
                    else if (arg == "-ex")
                    {
                        argument = "-ex";
                    }
                    else if (arg == "-ey")
                    {
                        argument = "-ey";
                    }
                    else if (argument == "-d")
                    {
                        BatchMode.imgFileDirectory = arg;
                    }
                    else if (argument == "-ex")
                    {
                        // A non-numeric value throws FormatException, which the outer catch shows.
                        BatchMode.xExtendPct = int.Parse(arg);
                    }
                    else if (argument == "-ey")
                    {
                        BatchMode.yExtendPct = int.Parse(arg);
                    }
                    else if (argument == "-f")
                    {
                        // File names are joined to the directory as they are read, so "-d" must
                        // come before "-f". For example, "-d C:\imgs -f *.png a.jpg" adds every
                        // .png file in C:\imgs plus C:\imgs\a.jpg.
                        if (arg.Contains("*"))
                        {
                            foreach (string file in System.IO.Directory.GetFiles(BatchMode.imgFileDirectory, arg))
                            {
                                BatchMode.imgfilenameList.Add(file);
                            }
                        }
                        else
                        {
                            BatchMode.imgfilenameList.Add(System.IO.Path.Combine(BatchMode.imgFileDirectory, arg));
                        }
                    }
                } 
                // Both settings must be applied before the first form is created.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new FormMain());
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
