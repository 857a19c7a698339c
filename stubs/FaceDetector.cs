// Stand-in for an OpenCV wrapper for .NET (none loads here): calls cvextern.cpp.
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace TeltaVan
{
    public static class FaceDetector
    {
        [DllImport("cvextern")]
        private static extern int detect_faces(string classifierFile, string imageFile, int[] rects, int max);

        public static List<Rectangle> Detect(string classifierFileName, string imageFileName)
        {
            int[] rects = new int[4 * 256];
            int count = detect_faces(classifierFileName ?? "", imageFileName ?? "", rects, 256);
            if (count == -1) throw new FileLoadException("Cannot load the classifier file \"" + classifierFileName + "\".");
            if (count < 0) throw new FileLoadException("Cannot load the image file \"" + imageFileName + "\".");
            List<Rectangle> faces = new List<Rectangle>();
            for (int i = 0; i < 4 * count; i += 4) faces.Add(new Rectangle(rects[i], rects[i + 1], rects[i + 2], rects[i + 3]));
            return faces;
        }
    }
}
