/*
 * Shows an image, runs face detection on it through FaceDetector, draws each found rectangle in
 * red, and reports the count and time in a text box fed by the static Log. The menu handlers set
 * ImageFileName and ClassifierFileName, which Detect then reads, so an image must be chosen before
 * Detect has one to work on. When BatchMode reports a batch run, the Load handler calls RunBatch
 * instead of waiting for the user. RunBatch sets ImageFileName for each listed file, calls Detect,
 * widens and clips the faces, writes each result as XML, and then the form closes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace TeltaVan
{
    public class FormMain : Form
    {
        public string ImageFileName;
        /// <summary>
        /// Defaults to the cascade file beside the executable; the Classifier menu item replaces
        /// it.
        /// </summary>
        public string ClassifierFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "haarcascade_frontalface_default.xml");
        /// <summary>
        /// Covers only the FaceDetector.Detect call, not loading the image or drawing on it.
        /// </summary>
        public TimeSpan DetectionTime;
        private PictureBox picture = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
        private TextBox logBox = new TextBox { Dock = DockStyle.Bottom, Height = 120, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };

        public FormMain()
        {
            Text = "TeltaVan";
            ClientSize = new Size(800, 600);
            MenuStrip menu = new MenuStrip();
            menu.Items.Add("Open image…", null, (s, e) => Try(() =>
            {
                string file = Choose("Images|*.jpg;*.jpeg;*.png;*.bmp|All files|*.*");
                if (file != null) picture.Image = Image.FromFile(ImageFileName = file);
            }));
            // Choose returns null when the dialog is cancelled, so ?? keeps the previous
            // classifier.
            menu.Items.Add("Classifier…", null, (s, e) => ClassifierFileName = Choose("Classifier|*.xml") ?? ClassifierFileName);
            menu.Items.Add("Detect", null, (s, e) => Try(() => Detect()));
            Controls.AddRange(new Control[] { picture, logBox, menu });
            Log.Enabled = true;
            Log.OnUpdate += ShowLog;
            // Log.OnUpdate is static, so the handler is removed on dispose; otherwise later log
            // writes would call ShowLog on a disposed form.
            Disposed += (s, e) => Log.OnUpdate -= ShowLog;
            Load += (s, e) =>
            {
                if (!BatchMode.IsRunningInBatchMode) return;
                Try(RunBatch);
                // Close runs even when RunBatch threw, once Try's message box is dismissed.
                Close();
            };
        }

        public DetectionResult Detect()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            List<Rectangle> faces = FaceDetector.Detect(ClassifierFileName, ImageFileName);
            DetectionTime = stopwatch.Elapsed;
            Bitmap bitmap;
            // Copying into a new Bitmap lets the loaded image be disposed at once. That releases
            // the file Image.FromFile keeps locked and gives Graphics.FromImage a bitmap it can
            // draw on.
            using (Image image = Image.FromFile(ImageFileName)) bitmap = new Bitmap(image);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Pen pen = new Pen(Color.Red, 3))
            {
                foreach (Rectangle face in faces) graphics.DrawRectangle(pen, face);
            }
            // The using captures the old image before the assignment and disposes it afterwards; a
            // null old image is allowed.
            using (picture.Image) picture.Image = bitmap;
            // For example: "messi5.jpg: 1 face(s) in 42 ms".
            Log.Write(Path.GetFileName(ImageFileName) + ": " + faces.Count + " face(s) in " + DetectionTime.TotalMilliseconds.ToString("0") + " ms");
            return new DetectionResult(faces, this);
        }

        private void RunBatch()
        {
            BatchMode.detectionResultDirectory = Path.Combine(BatchMode.imgFileDirectory, "DetectionResult");
            Directory.CreateDirectory(BatchMode.detectionResultDirectory);
            DataContractSerializer serializer = new DataContractSerializer(typeof(DetectionResult));
            foreach (string file in BatchMode.imgfilenameList)
            {
                ImageFileName = file;
                DetectionResult result = Detect();
                Rectangle bounds = new Rectangle(Point.Empty, picture.Image.Size);
                for (int i = 0; i < result.FaceDetected.Length; i++)
                {
                    Rectangle face = result.FaceDetected[i];
                    // Inflate grows every side, so the width gains twice the percentage and the
                    // height likewise. A 100 by 80 face at (50, 40) with 10 and 20 percent becomes
                    // 120 by 112 at (40, 24); integer division truncates.
                    face.Inflate(face.Width * BatchMode.xExtendPct / 100, face.Height * BatchMode.yExtendPct / 100);
                    // Clipping to the image bounds keeps widened faces near an edge inside the
                    // picture.
                    result.FaceDetected[i] = Rectangle.Intersect(face, bounds);
                }
                // The output file is named after the image without its extension, so images
                // sharing that name write the same XML, and the last one wins.
                using (FileStream stream = File.Create(Path.Combine(BatchMode.detectionResultDirectory, Path.GetFileNameWithoutExtension(file) + ".xml")))
                {
                    serializer.WriteObject(stream, result);
                }
            }
        }

        private void ShowLog()
        {
            // Reloads the whole log text, then moves the caret to the end so the newest entry
            // scrolls into view.
            logBox.Text = Log.GetString();
            logBox.SelectionStart = logBox.TextLength;
            logBox.ScrollToCaret();
        }

        private static string Choose(string filter)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = filter })
            {
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
            }
        }

        private static void Try(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                // The exception is swallowed after the message, so a failed action leaves the form
                // running.
                MessageBox.Show(ex.Message);
            }
        }
    }
}
