/*
 * Supplies the text for MainPage's About box and its EXIF fields. ProductUtility reads the product
 * name, version and company from the executing assembly's metadata on each call. ExifLibExtension
 * maps each ExifLib enum that MainPage shows to a short Chinese label, a few flash values keeping
 * their English names, and returns an empty string for any value without a case, which MainPage
 * turns into a single space.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using ExifLib;

namespace PictureInformationViewer
{
    /// <summary>
    /// 提供产品信息功能实用工具类。
    /// </summary>
    public static class ProductUtility
    {
        /// <summary>
        /// 获取产品的名称。
        /// </summary>
        /// <returns>产品名称。</returns>
        public static string GetProductName()
        {
            // Requires the assembly to declare AssemblyProductAttribute: the as cast gives null
            // when it is absent, and the result is read without a check.
            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyProductAttribute attribute = Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute)) as AssemblyProductAttribute;
            return attribute.Product;
        }

        /// <summary>
        /// 获取产品的版本。
        /// </summary>
        /// <returns>产品版本。</returns>
        public static string GetProductVersion()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            Match match = Regex.Match(assembly.FullName, @"\d+\.\d+\.\d+\.\d+");
            return match.Value;
        }

        /// <summary>
        /// 获取公司的名称。
        /// </summary>
        /// <returns>公司名称。</returns>
        public static string GetCompanyName()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // Like the product name, this needs AssemblyCompanyAttribute to be declared, since a
            // missing attribute leaves null to be dereferenced.
            AssemblyCompanyAttribute attribute = Attribute.GetCustomAttribute(assembly, typeof(AssemblyCompanyAttribute)) as AssemblyCompanyAttribute;
            return attribute.Company;
        }
    }

    /// <summary>
    /// 提供 ExifLib 的扩展功能实用工具类。
    /// </summary>
    public static class ExifLibExtension
    {
        /// <summary>
        /// 将 ExifOrientation 值转换成易读的字符串。
        /// </summary>
        /// <param name="value"><see cref="ExifOrientation"/> 枚举值之一。</param>
        /// <returns>表示 <see cref="ExifOrientation"/> 枚举值的友好字符串。</returns>
        public static string ToFriendlyString(this ExifOrientation value)
        {
            // Only the four corner orientations and Undefined have labels; any ExifOrientation
            // value without a case falls to the default and shows as empty text.
            switch (value)
            {
                case ExifOrientation.BottomLeft:
                    return "左下";
                case ExifOrientation.BottomRight:
                    return "右下";
                case ExifOrientation.TopLeft:
                    return "左上";
                case ExifOrientation.TopRight:
                    return "右上";
                case ExifOrientation.Undefined:
                    return "未定义";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 将 ExifUnit 值转换成易读的字符串。
        /// </summary>
        /// <param name="value"><see cref="ExifUnit"/> 枚举值之一。</param>
        /// <returns>表示 <see cref="ExifUnit"/> 枚举值的友好字符串。</returns>
        public static string ToFriendlyString(this ExifUnit value)
        {
            // Centimeter, Inch and Undefined get labels; any other ExifUnit value maps to an empty
            // string.
            switch (value)
            {
                case ExifUnit.Centimeter:
                    return "厘米";
                case ExifUnit.Inch:
                    return "英寸";
                case ExifUnit.Undefined:
                    return "未定义";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 将 ExifFlash 值转换成易读的字符串。
        /// </summary>
        /// <param name="value"><see cref="ExifFlash"/> 枚举值之一。</param>
        /// <returns>表示 <see cref="ExifFlash"/> 枚举值的友好字符串。</returns>
        public static string ToFriendlyString(this ExifFlash value)
        {
            // Fired, StrobeReturnLightDetected and FlashFunctionPresent return their English names
            // unchanged, while the other listed values get Chinese labels; a value without its own
            // case gives an empty string.
            switch (value)
            {
                case ExifFlash.Fired:
                    return "Fired";
                case ExifFlash.No:
                    return "无";
                case ExifFlash.Off:
                    return "关";
                case ExifFlash.On:
                    return "开";
                case ExifFlash.StrobeReturnLightDetected:
                    return "StrobeReturnLightDetected";
                case ExifFlash.Auto:
                    return "自动";
                case ExifFlash.FlashFunctionPresent:
                    return "FlashFunctionPresent";
                case ExifFlash.RedEyeReduction:
                    return "消除红眼";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 将 ExifGpsLatitudeRef 值转换成易读的字符串。
        /// </summary>
        /// <param name="value"><see cref="ExifGpsLatitudeRef"/> 枚举值之一。</param>
        /// <returns>表示 <see cref="ExifGpsLatitudeRef"/> 枚举值的友好字符串。</returns>
        public static string ToFriendlyString(this ExifGpsLatitudeRef value)
        {
            // North and South map to the Chinese words for north and south and Unknown to the word
            // for unknown, with anything else giving an empty string.
            switch (value)
            {
                case ExifGpsLatitudeRef.North:
                    return "北";
                case ExifGpsLatitudeRef.South:
                    return "南";
                case ExifGpsLatitudeRef.Unknown:
                    return "未知";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 将 ExifGpsLongitudeRef 值转换成易读的字符串。
        /// </summary>
        /// <param name="value"><see cref="ExifGpsLongitudeRef"/> 枚举值之一。</param>
        /// <returns>表示 <see cref="ExifGpsLongitudeRef"/> 枚举值的友好字符串。</returns>
        public static string ToFriendlyString(this ExifGpsLongitudeRef value)
        {
            // East and West get the Chinese words for east and west and Unknown the word for
            // unknown; the default returns an empty string, as in the other mappings.
            switch (value)
            {
                case ExifGpsLongitudeRef.East:
                    return "东";
                case ExifGpsLongitudeRef.Unknown:
                    return "未知";
                case ExifGpsLongitudeRef.West:
                    return "西";
                default:
                    return string.Empty;
            }
        }
    }
}
