// Stands in for the Windows Phone SDK's controls, navigation types and bitmap: each holds what the
// app sets and the host prints, and nothing is drawn.
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }
    }

    public class ScrollViewer : ContentControl
    {
    }

    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public class Grid : Panel
    {
    }

    public enum Orientation
    {
        Vertical,
        Horizontal
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }
}

namespace System.Windows.Media
{
    public class ImageSource
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        /// <summary>
        /// The picture's bytes, as SetSource read them.
        /// </summary>
        public byte[] Bytes { get; private set; }

        /// <summary>
        /// Copies the stream's remaining bytes without decoding them, unlike Silverlight's
        /// BitmapImage, which decodes the picture; here any bytes are accepted, a non-image
        /// included.
        /// </summary>
        public void SetSource(Stream streamSource)
        {
            var bytes = new MemoryStream();
            streamSource.CopyTo(bytes);
            Bytes = bytes.ToArray();
        }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationContext
    {
        internal NavigationContext(IDictionary<string, string> queryString)
        {
            QueryString = queryString;
        }

        public IDictionary<string, string> QueryString { get; }
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri)
        {
            Content = content;
            Uri = uri;
        }

        public object Content { get; }

        public Uri Uri { get; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Uri uri, Exception exception)
        {
            Uri = uri;
            Exception = exception;
        }

        public Uri Uri { get; }

        public Exception Exception { get; }

        public bool Handled { get; set; }
    }
}
