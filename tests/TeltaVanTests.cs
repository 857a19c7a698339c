/*
 * xUnit tests that run the detector on sample photos. One calls Detect in process and checks the
 * result and the log entry. One starts the built executable under mono on a temporary folder and
 * compares its XML output with in-process detection widened by the same percentages. One checks
 * that Log stores and announces writes only while enabled.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Xunit;

namespace TeltaVan.Tests
{
    // One class, as tests that share Log's state must not run in parallel.
    public class TeltaVanTests
    {
        /// <summary>
        /// These tests need the sample photos to exist at this location.
        /// </summary>
        private const string Photos = "/usr/share/doc/opencv-doc/examples/data/";

        [Fact]
        public void DetectFindsAndLogsTheFace()
        {
            using (FormMain form = new FormMain { ImageFileName = Photos + "messi5.jpg" })
            {
                DetectionResult result = form.Detect();
                Assert.NotEmpty(result.FaceDetected);
                Assert.Equal(Photos + "messi5.jpg", result.ImageFileName);
                Assert.EndsWith("/haarcascade_frontalface_default.xml", result.ClassifierFileName);
                Assert.True(result.DetectionTime > TimeSpan.Zero);
                Assert.Contains("messi5.jpg", Log.StringList.Last());
            }
        }

        [Fact]
        public void BatchModeSavesEachImagesWidenedFaces()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            foreach (string name in new[] { "messi5.jpg", "home.jpg" }) File.Copy(Photos + name, Path.Combine(dir, name));
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TeltaVan.exe");
            // WaitForExit returns false if the process has not exited after 60 seconds, which
            // fails the test; the form closes itself once the batch is done.
            Assert.True(Process.Start("mono", exe + " -d " + dir + " -f *.jpg -ex 10 -ey 20").WaitForExit(60000));
            DataContractSerializer serializer = new DataContractSerializer(typeof(DetectionResult));
            Assert.Empty(((DetectionResult)serializer.ReadObject(File.OpenRead(dir + "/DetectionResult/home.xml"))).FaceDetected);
            DetectionResult messi = (DetectionResult)serializer.ReadObject(File.OpenRead(dir + "/DetectionResult/messi5.xml"));
            Assert.Equal(dir + "/messi5.jpg", messi.ImageFileName);
            Assert.True(messi.DetectionTime > TimeSpan.Zero);
            using (FormMain form = new FormMain { ImageFileName = Photos + "messi5.jpg" })
            {
                Assert.Equal(form.ClassifierFileName, messi.ClassifierFileName);
                // For non-negative sizes, f.Width / 10 and f.Height / 5 equal RunBatch's truncated
                // 10 and 20 percent. The comparison holds only while no widened face is clipped at
                // the image edge.
                Assert.Equal(form.Detect().FaceDetected.Select(f => Rectangle.Inflate(f, f.Width / 10, f.Height / 5)), messi.FaceDetected);
            }
        }

        [Fact]
        public void LogStoresAndAnnouncesOnlyWhileEnabled()
        {
            int updates = 0;
            Action count = () => updates++;
            Log.OnUpdate += count;
            Log.Enabled = false;
            Log.Write("hidden");
            Log.Enabled = true;
            Log.Write("shown");
            // Removing the handler keeps this test's counter off the static event during later
            // tests.
            Log.OnUpdate -= count;
            Assert.Equal(1, updates);
            Assert.DoesNotContain("hidden", Log.GetString());
            Assert.EndsWith(" shown" + Environment.NewLine, Log.StringList.Last());
            // Throws, failing the test, unless the entry's first 19 characters parse as a date and
            // time.
            DateTime.Parse(Log.StringList.Last().Substring(0, 19));
        }
    }
}
