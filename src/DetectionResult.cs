/*
 * Records one detection run: the image and classifier names and elapsed time, taken from the main
 * form, plus the rectangles that were found.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace TeltaVan
{
    public class DetectionResult
    {
        public string ImageFileName;
        public string ClassifierFileName;
        public Rectangle[] FaceDetected;
        public TimeSpan DetectionTime;

        public DetectionResult()
        {
        }

        public DetectionResult(List<Rectangle> detectedFaces, FormMain mf)
        {
            this.ImageFileName = mf.ImageFileName;
            this.ClassifierFileName = mf.ClassifierFileName;
            this.DetectionTime = mf.DetectionTime;
            // Copies the list into a fixed-size array. Rectangle is a struct, so later changes to
            // the list leave these results untouched.
            FaceDetected = new Rectangle[detectedFaces.Count];
            for (int i = 0; i < detectedFaces.Count; i++) FaceDetected[i] = detectedFaces[i];
        }
    }
}
