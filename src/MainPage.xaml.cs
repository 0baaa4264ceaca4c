/*
 * Shows a JPEG picture with its EXIF details, taken either from a media library token passed in
 * the page's query string or from a photo the user picks with the chooser task. Both paths end in
 * LoadPictureInformation, which reads the EXIF data and the bitmap from one stream and then fills
 * the text blocks. The _isFromExtension flag links the two paths: once a chosen photo has been
 * shown, later navigations stop reloading the token picture. The back key ends the app by throwing
 * ExitException, which App's unhandled-exception handler lets through while it shows and swallows
 * every other exception.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using ExifLib;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework.Media;

namespace PictureInformationViewer
{
    /// <summary>
    /// 主页面。
    /// </summary>
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// 表示是否是从扩展菜单启动程序的。
        /// </summary>
        private bool _isFromExtension = true;

        /// <summary>
        /// 选择图片的任务。页面构造时即订阅 Completed，程序被逻辑删除后返回时仍能收到所选图片。
        /// </summary>
        private readonly PhotoChooserTask _photoChooserTask = new PhotoChooserTask();

        /// <summary>
        /// 初始化 MainPage 类的新实例。
        /// </summary>
        public MainPage()
        {
            InitializeComponent();
            _photoChooserTask.Completed += new EventHandler<PhotoResult>(photoChooserTask_Completed);
        }

        /// <summary>
        /// 当进入页面时发生执行操作。
        /// </summary>
        /// <param name="e">事件数据。</param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The token lookup runs only while _isFromExtension is true, so after the user has
            // picked a photo with the chooser, returning to this page does not replace it with the
            // picture the token names.
            if (this.NavigationContext.QueryString.ContainsKey("token") && _isFromExtension)
            {
                string token = this.NavigationContext.QueryString["token"];
                using(MediaLibrary library = new MediaLibrary())
                {
                    // Disposing the library at the end of the using block ends the lifetime of the
                    // picture too, so the stream is read and closed inside the block.
                    Picture picture = library.GetPictureFromToken(token);
                    using (Stream image = picture.GetImage())
                    {
                        LoadPictureInformation(image, picture.Name);
                    }
                }
            }

            base.OnNavigatedTo(e);
        }

        /// <summary>
        /// 从指定的图片流加载图片及图片信息。
        /// </summary>
        /// <param name="stream">图片流。</param>
        /// <param name="fileName">图片文件名。</param>
        private void LoadPictureInformation(Stream stream, string fileName)
        {
            // The same stream is handed first to ExifReader and then to the bitmap; both reads
            // finish inside this call, before the caller's using block disposes the stream.
            JpegInfo jpegInfo = ExifReader.ReadJpeg(stream, fileName);
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.SetSource(stream);
            this.image_Picture.Source = bitmapImage;

            LoadPictureInformation(jpegInfo);
        }

        /// <summary>
        /// 加载图片信息。
        /// </summary>
        /// <param name="jpegInfo">JPEG 图片信息。</param>
        private void LoadPictureInformation(JpegInfo jpegInfo)
        {
            string space = " ";
            // A null JpegInfo resets every field to a single space rather than leaving the
            // previous picture's values on screen.
            if (jpegInfo == null)
            {
                this.textBlock_FileName.Text = space;
                this.textBlock_FileSize.Text = space;
                this.textBlock_Width.Text = space;
                this.textBlock_Height.Text = space;
                this.textBlock_Orientation.Text = space;
                this.textBlock_XResolution.Text = space;
                this.textBlock_YResolution.Text = space;
                this.textBlock_ResolutionUnit.Text = space;
                this.textBlock_DateTime.Text = space;
                this.textBlock_Artist.Text = space;
                this.textBlock_Software.Text = space;
                this.textBlock_Copyright.Text = space;
                this.textBlock_Description.Text = space;
                this.textBlock_Make.Text = space;
                this.textBlock_Model.Text = space;
                this.textBlock_ExposureTime.Text = space;
                this.textBlock_FNumber.Text = space;
                this.textBlock_Flash.Text = space;
                this.textBlock_GpsLatitude.Text = space;
                this.textBlock_GpsLongitude.Text = space;
                this.textBlock_GpsLatitudeRef.Text = space;
                this.textBlock_GpsLongitudeRef.Text = space;
            }
            else
            {
                // Appending the space turns a null tag string into the same single space the null
                // branch uses, so an absent tag looks like a cleared field.
                this.textBlock_FileName.Text = jpegInfo.FileName + space;
                // Bytes are divided by 1024 and shown with the F format's default decimals, for
                // example 250880 bytes gives 245.00 KB when the culture uses two digits.
                this.textBlock_FileSize.Text = string.Format("{0:F} KB", jpegInfo.FileSize / 1024d);
                this.textBlock_Width.Text = jpegInfo.Width.ToString();
                this.textBlock_Height.Text = jpegInfo.Height.ToString();
                this.textBlock_Orientation.Text = jpegInfo.Orientation.ToFriendlyString() + space;
                this.textBlock_XResolution.Text = jpegInfo.XResolution.ToString();
                this.textBlock_YResolution.Text = jpegInfo.YResolution.ToString();
                this.textBlock_ResolutionUnit.Text = jpegInfo.ResolutionUnit.ToFriendlyString() + space;
                this.textBlock_DateTime.Text = jpegInfo.DateTime + space;
                this.textBlock_Artist.Text = jpegInfo.Artist + space;
                this.textBlock_Software.Text = jpegInfo.Software + space;
                this.textBlock_Copyright.Text = jpegInfo.Copyright + space;
                this.textBlock_Description.Text = jpegInfo.Description + space;
                this.textBlock_Make.Text = jpegInfo.Make + space;
                this.textBlock_Model.Text = jpegInfo.Model + space;
                // The exposure time is in seconds and is shown as the reciprocal, truncated, for
                // example 0.008 s gives 1/125. An exposure of 0, as when the tag is missing, shows the
                // space alone.
                this.textBlock_ExposureTime.Text = jpegInfo.ExposureTime == 0 ? space : string.Format("1/{0} 秒", (int)(1 / jpegInfo.ExposureTime));
                // The f-number is printed with default formatting, for example 2.8 gives f/2.8.
                this.textBlock_FNumber.Text = string.Format("f/{0}", jpegInfo.FNumber);
                this.textBlock_Flash.Text = jpegInfo.Flash.ToFriendlyString() + space;
                // The three array entries are shown as degrees, minutes and seconds, with seconds
                // rounded to two decimals, for example 39, 54 and 27.126 give 39°54′27.13″; the
                // array needs at least three entries.
                this.textBlock_GpsLatitude.Text = string.Format("{0}°{1}′{2:f2}″", jpegInfo.GpsLatitude[0], jpegInfo.GpsLatitude[1], jpegInfo.GpsLatitude[2]);
                this.textBlock_GpsLongitude.Text = string.Format("{0}°{1}′{2:f2}″", jpegInfo.GpsLongitude[0], jpegInfo.GpsLongitude[1], jpegInfo.GpsLongitude[2]);
                this.textBlock_GpsLatitudeRef.Text = jpegInfo.GpsLatitudeRef.ToFriendlyString() + space;
                this.textBlock_GpsLongitudeRef.Text = jpegInfo.GpsLongitudeRef.ToFriendlyString() + space;
            }
        }

        /// <summary>
        /// 当选择图片的图标按钮被单击时发生处理操作。
        /// </summary>
        /// <param name="sender">事件源。</param>
        /// <param name="e">事件数据。</param>
        private void applicationBarIconButton_SelectPicture_Click(object sender, EventArgs e)
        {
            // ShowCamera adds a camera option to the chooser, so a new photo can be taken and then
            // viewed.
            _photoChooserTask.ShowCamera = true;
            _photoChooserTask.Show();
        }

        /// <summary>
        /// 当 PhotoResult 完成时发生。
        /// </summary>
        /// <param name="sender">事件源。</param>
        /// <param name="e">事件数据。</param>
        private void photoChooserTask_Completed(object sender, PhotoResult e)
        {
            // A chooser error is rethrown, so App's unhandled-exception handler shows its message
            // and marks it handled.
            if (e.Error != null)
            {
                throw e.Error;
            }

            // A null ChosenPhoto, as when the user backs out of the chooser, leaves the current
            // picture as it is.
            if (e.ChosenPhoto == null)
            {
                return;
            }

            // The work is queued on the page's Dispatcher, so it runs on the UI thread after this
            // handler returns; the chosen stream stays open until the queued action disposes it.
            this.Dispatcher.BeginInvoke(() => 
            {
                using (e.ChosenPhoto)
                {
                    LoadPictureInformation(e.ChosenPhoto, Path.GetFileName(e.OriginalFileName));
                }

                _isFromExtension = false;    // 从菜单项启动后不需要再处理
            });
        }

        /// <summary>
        /// 当关于的菜单项被单击时发生处理操作。
        /// </summary>
        /// <param name="sender">事件源。</param>
        /// <param name="e">事件数据。</param>
        private void applicationBarMenuItem_About_Click(object sender, EventArgs e)
        {
            // Name, version and company come from this assembly's metadata through ProductUtility
            // and are joined with the fixed e-mail address into one message, one item per line.
            string productName = ProductUtility.GetProductName();
            string productVersion = ProductUtility.GetProductVersion();
            string companyName = ProductUtility.GetCompanyName();
            string emailAddress = "author@example.com";

            string aboutText = string.Format("{0}\r\n版本：{1}\r\n作者：{2}\r\n电子邮件：{3}", productName, productVersion, companyName, emailAddress);
            MessageBox.Show(aboutText, "关于", MessageBoxButton.OK);
        }

        /// <summary>
        /// 当用户使用“上一步”物理鍵使程序结束时发生处理操作。
        /// </summary>
        /// <param name="e">事件数据。</param>
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // Cancelling the back navigation and then throwing ExitException ends the application
            // through App's handler, which leaves only this exception type unhandled.
            e.Cancel = true;

            throw new ExitException();
        }
    }
}
