// Stand-in for an OpenCV wrapper for .NET (none loads here): detection by Debian's OpenCV.
#include <cstring>
#include <opencv2/imgcodecs.hpp>
#include <opencv2/imgproc.hpp>
#include <opencv2/objdetect.hpp>

// Returns the count of faces put in rects; -1/-2 if the classifier/image won't load.
extern "C" int detect_faces(const char* classifierFile, const char* imageFile, int* rects, int max)
{
    int failure = -1;
    try
    {
        cv::CascadeClassifier classifier;
        if (!classifier.load(classifierFile)) return -1;
        failure = -2;
        cv::Mat image = cv::imread(imageFile, cv::IMREAD_GRAYSCALE);
        if (image.empty()) return -2;
        cv::equalizeHist(image, image);
        std::vector<cv::Rect> faces;
        classifier.detectMultiScale(image, faces, 1.1, 3);
        int count = std::min((int)faces.size(), max);
        std::memcpy(rects, faces.data(), count * sizeof(cv::Rect));
        return count;
    }
    catch (...)
    {
        return failure;
    }
}
