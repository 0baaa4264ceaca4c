// Replaces ExifLib's enums with the EXIF 2.2 values, so that a value read from a file is cast
// straight through and one that is no member stays unlisted.
namespace ExifLib
{
    public enum ExifOrientation
    {
        Undefined = 0,
        TopLeft = 1,
        TopRight = 2,
        BottomRight = 3,
        BottomLeft = 4
    }

    public enum ExifUnit
    {
        Undefined = 1,
        Inch = 2,
        Centimeter = 3
    }

    public enum ExifFlash
    {
        No = 0,
        Fired = 1,
        StrobeReturnLightDetected = 6,
        On = 8,
        Off = 16,
        Auto = 24,
        FlashFunctionPresent = 32,
        RedEyeReduction = 64
    }

    public enum ExifGpsLatitudeRef
    {
        Unknown,
        North,
        South
    }

    public enum ExifGpsLongitudeRef
    {
        Unknown,
        East,
        West
    }
}
