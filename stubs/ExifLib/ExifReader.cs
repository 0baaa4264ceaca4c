// Replaces ExifLib's ExifReader: reads a JPEG's frame and EXIF tags through MetadataExtractor.
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Jpeg;

namespace ExifLib
{
    public static class ExifReader
    {
        /// <summary>
        /// Reads the JPEG in the stream and leaves the stream where it was found; null when the
        /// stream holds no JPEG.
        /// </summary>
        public static JpegInfo ReadJpeg(System.IO.Stream stream, string fileName)
        {
            long start = stream.Position;
            try
            {
                var directories = JpegMetadataReader.ReadMetadata(stream);
                var frame = directories.OfType<JpegDirectory>().FirstOrDefault();
                var ifd0 = directories.OfType<ExifIfd0Directory>().FirstOrDefault();
                var subIfd = directories.OfType<ExifSubIfdDirectory>().FirstOrDefault();
                var gps = directories.OfType<GpsDirectory>().FirstOrDefault();
                var info = new JpegInfo { FileName = fileName, FileSize = (int)stream.Length };
                frame?.TryGetInt32(JpegDirectory.TagImageWidth, out info.Width);
                frame?.TryGetInt32(JpegDirectory.TagImageHeight, out info.Height);
                if (ifd0 != null)
                {
                    info.Orientation = (ExifOrientation)Number(ifd0, ExifDirectoryBase.TagOrientation, 0);
                    info.XResolution = Number(ifd0, ExifDirectoryBase.TagXResolution, 0);
                    info.YResolution = Number(ifd0, ExifDirectoryBase.TagYResolution, 0);
                    info.ResolutionUnit = (ExifUnit)Number(ifd0, ExifDirectoryBase.TagResolutionUnit, (int)ExifUnit.Undefined);
                    info.DateTime = ifd0.GetString(ExifDirectoryBase.TagDateTime);
                    info.Artist = ifd0.GetString(ExifDirectoryBase.TagArtist);
                    info.Software = ifd0.GetString(ExifDirectoryBase.TagSoftware);
                    info.Copyright = ifd0.GetString(ExifDirectoryBase.TagCopyright);
                    info.Description = ifd0.GetString(ExifDirectoryBase.TagImageDescription);
                    info.Make = ifd0.GetString(ExifDirectoryBase.TagMake);
                    info.Model = ifd0.GetString(ExifDirectoryBase.TagModel);
                }
                if (subIfd != null)
                {
                    info.ExposureTime = Number(subIfd, ExifDirectoryBase.TagExposureTime, 0);
                    info.FNumber = Number(subIfd, ExifDirectoryBase.TagFNumber, 0);
                    info.Flash = (ExifFlash)Number(subIfd, ExifDirectoryBase.TagFlash, 0);
                }
                if (gps != null)
                {
                    info.GpsLatitude = Degrees(gps, GpsDirectory.TagLatitude);
                    info.GpsLongitude = Degrees(gps, GpsDirectory.TagLongitude);
                    string latitudeRef = gps.GetString(GpsDirectory.TagLatitudeRef);
                    string longitudeRef = gps.GetString(GpsDirectory.TagLongitudeRef);
                    info.GpsLatitudeRef = latitudeRef == "N" ? ExifGpsLatitudeRef.North : latitudeRef == "S" ? ExifGpsLatitudeRef.South : ExifGpsLatitudeRef.Unknown;
                    info.GpsLongitudeRef = longitudeRef == "E" ? ExifGpsLongitudeRef.East : longitudeRef == "W" ? ExifGpsLongitudeRef.West : ExifGpsLongitudeRef.Unknown;
                }
                return info;
            }
            catch (ImageProcessingException)
            {
                return null;
            }
            finally
            {
                stream.Position = start;
            }
        }

        private static double Number(Directory directory, int tag, double absent)
        {
            // A rational is divided in double, as the EXIF data holds it.
            object value = directory.GetObject(tag);
            return value == null ? absent : System.Convert.ToDouble(value);
        }

        // Degrees, minutes and seconds; three zeros when the tag is absent.
        private static double[] Degrees(Directory directory, int tag)
        {
            Rational[] parts = directory.GetRationalArray(tag);
            return parts == null || parts.Length != 3 ? new double[3] : parts.Select(part => part.ToDouble()).ToArray();
        }
    }
}
