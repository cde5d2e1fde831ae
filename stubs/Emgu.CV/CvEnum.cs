// Stands in for Emgu.CV's CvEnum namespace: the enums the callers name, with OpenCV's own values.
using Cv = OpenCvSharp;

namespace Emgu.CV.CvEnum
{
    public enum DepthType { Default = -1, Cv8U = 0, Cv32F = 5, Cv64F = 6 }

    public enum ColorConversion
    {
        Bgra2Bgr = (int)Cv.ColorConversionCodes.BGRA2BGR,
        Bgra2Rgb = (int)Cv.ColorConversionCodes.BGRA2RGB,
        Rgba2Bgr = (int)Cv.ColorConversionCodes.RGBA2BGR,
        Bgr2Rgb = (int)Cv.ColorConversionCodes.BGR2RGB,
        Bgr2Gray = (int)Cv.ColorConversionCodes.BGR2GRAY,
        Rgb2Gray = (int)Cv.ColorConversionCodes.RGB2GRAY,
        Bgra2Gray = (int)Cv.ColorConversionCodes.BGRA2GRAY,
        Gray2Bgr = (int)Cv.ColorConversionCodes.GRAY2BGR,
        Gray2Rgb = (int)Cv.ColorConversionCodes.GRAY2RGB,
        Bgr2Hsv = (int)Cv.ColorConversionCodes.BGR2HSV,
        Hsv2Bgr = (int)Cv.ColorConversionCodes.HSV2BGR,
        Rgb2HsvFull = (int)Cv.ColorConversionCodes.RGB2HSV_FULL,
        Hsv2RgbFull = (int)Cv.ColorConversionCodes.HSV2RGB_FULL,
    }

    public enum Inter { Linear = (int)Cv.InterpolationFlags.Linear, Cubic = (int)Cv.InterpolationFlags.Cubic }

    public enum BorderType
    {
        Constant = (int)Cv.BorderTypes.Constant,
        Reflect101 = (int)Cv.BorderTypes.Reflect101,
        Default = (int)Cv.BorderTypes.Default,
    }

    public enum ThresholdType { Binary = (int)Cv.ThresholdTypes.Binary }

    public enum ElementShape { Rectangle = (int)Cv.MorphShapes.Rect }

    public enum RetrType { External = (int)Cv.RetrievalModes.External, Tree = (int)Cv.RetrievalModes.Tree }

    public enum ChainApproxMethod
    {
        ChainApproxNone = (int)Cv.ContourApproximationModes.ApproxNone,
        ChainApproxSimple = (int)Cv.ContourApproximationModes.ApproxSimple,
    }

    public enum MorphOp { Open = (int)Cv.MorphTypes.Open, Tophat = (int)Cv.MorphTypes.TopHat, Blackhat = (int)Cv.MorphTypes.BlackHat }

    public enum InpaintType { NS = (int)Cv.InpaintTypes.NS, Telea = (int)Cv.InpaintTypes.Telea }

    public enum LineType { EightConnected = (int)Cv.LineTypes.Link8 }

    public enum RotateFlags
    {
        Rotate90Clockwise = (int)Cv.RotateFlags.Rotate90Clockwise,
        Rotate180 = (int)Cv.RotateFlags.Rotate180,
        Rotate90CounterClockwise = (int)Cv.RotateFlags.Rotate90Counterclockwise,
    }

    public enum DistType { L1 = (int)Cv.DistanceTypes.L1 }

    public enum ImreadModes { Unchanged = (int)Cv.ImreadModes.Unchanged }
}
