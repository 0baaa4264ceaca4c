// Replaces ExifLib's JpegInfo: what ExifReader.ReadJpeg read from one JPEG. A field whose tag is
// absent keeps its default: no text, 0, the enum's Undefined, No or Unknown, three zeros for GPS.
namespace ExifLib
{
    public class JpegInfo
    {
        public string FileName;
        public int FileSize;
        public int Width;
        public int Height;
        public ExifOrientation Orientation;
        public double XResolution;
        public double YResolution;
        public ExifUnit ResolutionUnit = ExifUnit.Undefined;
        public string DateTime;
        public string Artist;
        public string Software;
        public string Copyright;
        public string Description;
        public string Make;
        public string Model;
        public double ExposureTime;
        public double FNumber;
        public ExifFlash Flash;
        public double[] GpsLatitude = new double[3];
        public double[] GpsLongitude = new double[3];
        public ExifGpsLatitudeRef GpsLatitudeRef;
        public ExifGpsLongitudeRef GpsLongitudeRef;
    }
}
