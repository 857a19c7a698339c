using System;
using System.IO;
using Xunit;

namespace TeltaVan.Tests
{
    // One class: tests that share Log's state must not run in parallel.
    public class TeltaVanTests
    {
        private const string Photos = "/usr/share/doc/opencv-doc/examples/data/";

        [Fact]
        public void DetectFindsAndLogsTheFace()
        {
            using (FormMain form = new FormMain { ImageFileName = Photos + "messi5.jpg" })
            {
                int entries = Log.StringList.Count;
                DetectionResult result = form.Detect();
                Assert.NotEmpty(result.FaceDetected);
                Assert.Equal(Photos + "messi5.jpg", result.ImageFileName);
                Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "haarcascade_frontalface_default.xml"), result.ClassifierFileName);
                Assert.True(result.DetectionTime > TimeSpan.Zero);
                Assert.Contains("messi5.jpg", Log.StringList[entries]);
                form.ImageFileName = "missing.jpg";
                Assert.Contains("missing.jpg", Assert.Throws<FileLoadException>(() => form.Detect()).Message);
                form.ClassifierFileName = "missing.xml";
                Assert.Contains("missing.xml", Assert.Throws<FileLoadException>(() => form.Detect()).Message);
            }
        }

        [Fact]
        public void LogStoresAndAnnouncesOnlyWhileEnabled()
        {
            int updates = 0;
            Action count = () => updates++;
            Log.OnUpdate += count;
            Log.Enabled = false;
            int entries = Log.StringList.Count;
            Log.Write("hidden");
            Assert.Equal(entries, Log.StringList.Count);
            Assert.Equal(0, updates);
            Log.Enabled = true;
            Log.Write("shown");
            Log.OnUpdate -= count;
            Assert.EndsWith(" shown" + Environment.NewLine, Log.StringList[entries]);
            DateTime.Parse(Log.StringList[entries].Substring(0, 19));
            Assert.Equal(1, updates);
        }
    }
}
