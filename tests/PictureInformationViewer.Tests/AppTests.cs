/*
 * Drives the app end to end through the host-side calls Navigate, Tap and PressBack. Start sends
 * console output to a StringWriter, turns the chooser answers into standard-input lines, builds
 * App and navigates its RootFrame. The helpers then read MainPage's named text blocks, image bytes
 * and app bar through FindName. A test's chooser answers are used up in the order its Choose calls
 * happen: one line per Show, or two when the first is "tombstone". Message boxes are checked by
 * searching the captured output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using ExifLib;
using Xunit;

// The tests share Application.Current and the console.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PictureInformationViewer.Tests
{
    /// <summary>
    /// The app's jobs, through App and MainPage as the stand-in phone runs them.
    /// </summary>
    public class AppTests
    {
        /// <summary>
        /// A sample JPEG read from the test output folder; the texts OpenPhotoFromPhotosViewer
        /// expects are this file's tags and frame size, so changing the file means changing them.
        /// </summary>
        private static readonly string Photo = Path.Combine(AppContext.BaseDirectory, "photo.jpg");
        /// <summary>
        /// xUnit builds a new instance for each test, so each test writes its chosen files into its
        /// own new temporary folder.
        /// </summary>
        private readonly string folder = Directory.CreateTempSubdirectory().FullName;
        private readonly StringWriter output = new StringWriter();

        /// <summary>
        /// Output is redirected before App is built so that every message box lands in output. Each
        /// answer becomes one standard-input line, which PhotoChooserTask.Show reads in the order
        /// the test taps the chooser.
        /// </summary>
        private App Start(string uri, params string[] chooserAnswers)
        {
            Console.SetOut(output);
            Console.SetIn(new StringReader(string.Join("\n", chooserAnswers)));
            var app = new App();
            app.RootFrame.Navigate(new Uri(uri, UriKind.Relative));
            return app;
        }

        private static MainPage Page(App app) => (MainPage)app.RootFrame.Content;

        /// <summary>
        /// FindName gives null for a name the XAML didn't register, so a misspelt field fails here
        /// with a NullReferenceException on reading Text.
        /// </summary>
        private static string Field(App app, string name) => ((TextBlock)Page(app).FindName("textBlock_" + name)).Text;

        /// <summary>
        /// Null when the image has no BitmapImage source, as on a launch without a token; otherwise
        /// the bytes that SetSource copied.
        /// </summary>
        private static byte[] Picture(App app) => (((Image)Page(app).FindName("image_Picture")).Source as BitmapImage)?.Bytes;

        /// <summary>
        /// Single throws unless exactly one button carries that text, so a renamed or duplicated
        /// chooser button fails here.
        /// </summary>
        private static void Choose(App app) => Page(app).ApplicationBar.Buttons.Single(b => b.Text == "选择图片").Tap();

        private string Write(string name, byte[] bytes)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        [Fact]
        public void StartFromStartScreen()
        {
            App app = Start("/MainPage.xaml");

            // PhotoChooserTask.Show finds the frame through Application.Current.RootVisual, so App
            // must set RootVisual to RootFrame.
            Assert.Same(app.RootFrame, app.RootVisual);
            Assert.IsType<MainPage>(app.RootFrame.Content);
            Assert.Null(Picture(app));
        }

        [Fact]
        public void OpenPhotoFromPhotosViewer()
        {
            App app = Start("/MainPage.xaml?token=" + Uri.EscapeDataString(Photo));

            var expected = new Dictionary<string, string>
            {
                ["FileName"] = "photo.jpg ", ["FileSize"] = "0.75 KB", ["Width"] = "16", ["Height"] = "8",
                ["Orientation"] = "左上 ", ["XResolution"] = "72", ["YResolution"] = "72", ["ResolutionUnit"] = "英寸 ",
                ["DateTime"] = "2024:05:01 10:20:30 ", ["Artist"] = "Tester ", ["Software"] = "exiftool ",
                ["Copyright"] = "CC0 ", ["Description"] = "Test photo ", ["Make"] = "TestCam ", ["Model"] = "TC-1 ",
                ["ExposureTime"] = "1/125 秒", ["FNumber"] = "f/2.8", ["Flash"] = "自动 ",
                ["GpsLatitude"] = "39°54′27.36″", ["GpsLongitude"] = "116°23′28.80″",
                ["GpsLatitudeRef"] = "北 ", ["GpsLongitudeRef"] = "东 ",
            };
            // Builds the page's dictionary from the same keys, so one assertion checks all 22
            // fields together with their names.
            Assert.Equal(expected, expected.ToDictionary(field => field.Key, field => Field(app, field.Key)));
            // ExifReader left the stream where it found it, so the picture got every byte.
            Assert.Equal(File.ReadAllBytes(Photo), Picture(app));
        }

        [Fact]
        public void ChoosePhoto()
        {
            string chosen = Write("chosen.jpg", File.ReadAllBytes(Photo));
            // The five lines answer the four Choose calls in turn: chosen.jpg; "tombstone" then
            // later.jpg; an empty line, which cancels; and a path that doesn't exist.
            App app = Start("/MainPage.xaml?token=" + Uri.EscapeDataString(Photo), chosen, "tombstone", Write("later.jpg", File.ReadAllBytes(Photo)), "", Path.Combine(folder, "missing.jpg"));

            Choose(app);
            // Without tombstoning, Show calls frame.Return, which raises OnNavigatedTo on the same
            // page again, and then raises Completed.
            Assert.Equal("chosen.jpg ", Field(app, "FileName"));

            // Tombstoned while the chooser is open: the page built anew still gets the choice.
            Choose(app);
            // Show clears its list of created tasks and navigates to CurrentSource again, so
            // Completed reaches only the choosers created while the new page was built.
            Assert.Equal("later.jpg ", Field(app, "FileName"));

            // Cancelled: the page is navigated to again, and the token's photo is not reloaded.
            Choose(app);
            // CurrentSource still carries the token for photo.jpg, so a reload on this navigation
            // would show photo.jpg instead.
            Assert.Equal("later.jpg ", Field(app, "FileName"));

            Choose(app);
            // File.OpenRead throws for missing.jpg and Show puts the exception in
            // PhotoResult.Error. The page reports it in a message box captioned 错误, which
            // MessageBox.Show writes between 【 and 】.
            Assert.Contains("【错误】", output.ToString());
            Assert.Equal("later.jpg ", Field(app, "FileName"));
        }

        [Fact]
        public void About()
        {
            App app = Start("/MainPage.xaml");

            // About is a menu item, not a button, so it is looked up in MenuItems.
            Page(app).ApplicationBar.MenuItems.Single(item => item.Text == "关于").Tap();

            // MessageBox.Show writes the caption in 【】 before the text and turns the text's \r\n
            // into newlines, so each line is searched for on its own.
            Assert.Contains("【关于】图片信息查看器", output.ToString());
            Assert.Contains("版本：1.0.0.0", output.ToString());
            Assert.Contains("电子邮件：author@example.com", output.ToString());
        }

        [Fact]
        public void BackEndsTheApp()
        {
            App app = Start("/MainPage.xaml");

            // Application.Run rethrows what OnBackKeyPress throws when UnhandledException leaves
            // it unhandled, so the page ending the app surfaces from PressBack as ExitException.
            Assert.Throws<ExitException>(() => app.RootFrame.PressBack());
        }

        [Fact]
        public void FileThatIsNotJpegClearsThePageAndJpegWithoutExifShowsItsFrame()
        {
            byte[] photo = File.ReadAllBytes(Photo);
            // The photo less its APP1 (EXIF) segment, which follows the start of image.
            byte[] plain = photo.Take(2).Concat(photo.Skip(4 + (photo[4] << 8 | photo[5]))).ToArray();
            // notes.txt answers the first Choose and plain.jpg the second.
            App app = Start("/MainPage.xaml?token=" + Uri.EscapeDataString(Photo), Write("notes.txt", new byte[] { 1, 2, 3 }), Write("plain.jpg", plain));

            Choose(app);
            var names = new[] { "FileName", "FileSize", "Width", "Height", "Orientation", "XResolution", "YResolution",
                "ResolutionUnit", "DateTime", "Artist", "Software", "Copyright", "Description", "Make", "Model",
                "ExposureTime", "FNumber", "Flash", "GpsLatitude", "GpsLongitude", "GpsLatitudeRef", "GpsLongitudeRef" };
            // MetadataExtractor throws an ImageProcessingException for the three bytes, so
            // ReadJpeg returns null and the page shows a single space in all 22 fields.
            Assert.All(names, name => Assert.Equal(" ", Field(app, name)));

            Choose(app);
            // No EXIF directories are found, so width 16 and height 8 come from the frame alone.
            // Every other field keeps its JpegInfo default: Orientation 0 shows as 未定义, FNumber 0
            // as f/0, and three zero GPS parts as 0°0′0.00″.
            Assert.Equal(
                new[] { "plain.jpg ", "16", "8", "未定义 ", "0", "未定义 ", " ", " ", " ", "f/0", "无 ", "0°0′0.00″", "0°0′0.00″", "未知 ", "未知 " },
                new[] { "FileName", "Width", "Height", "Orientation", "XResolution", "ResolutionUnit", "DateTime", "Make",
                    "ExposureTime", "FNumber", "Flash", "GpsLatitude", "GpsLongitude", "GpsLatitudeRef", "GpsLongitudeRef" }.Select(name => Field(app, name)));
        }

        [Fact]
        public void FriendlyStrings()
        {
            // A value that is no member gives an empty string, such as orientation 6, unit 0
            // (Undefined is 1), and flash 25, which is Auto 24 plus Fired 1 but is not split into
            // flags. A member without a translation, such as Fired, gives its own name.
            Assert.Equal(new[] { "未定义", "左上", "右上", "右下", "左下", "" },
                new[] { 0, 1, 2, 3, 4, 6 }.Select(v => ((ExifOrientation)v).ToFriendlyString()));
            Assert.Equal(new[] { "未定义", "英寸", "厘米", "" },
                new[] { 1, 2, 3, 0 }.Select(v => ((ExifUnit)v).ToFriendlyString()));
            Assert.Equal(new[] { "无", "Fired", "StrobeReturnLightDetected", "开", "关", "自动", "FlashFunctionPresent", "消除红眼", "" },
                new[] { 0, 1, 6, 8, 16, 24, 32, 64, 25 }.Select(v => ((ExifFlash)v).ToFriendlyString()));
            Assert.Equal(new[] { "未知", "北", "南", "" },
                new[] { 0, 1, 2, 3 }.Select(v => ((ExifGpsLatitudeRef)v).ToFriendlyString()));
            Assert.Equal(new[] { "未知", "东", "西", "" },
                new[] { 0, 1, 2, 3 }.Select(v => ((ExifGpsLongitudeRef)v).ToFriendlyString()));
        }
    }
}
