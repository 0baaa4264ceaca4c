// Stands in for the Windows Phone SDK's Microsoft.Phone assemblies and XNA's media library. The
// host-side members navigate, tap the app bar and press Back; the photo chooser reads its answer
// from standard input.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationFrame : ContentControl
    {
        public Uri CurrentSource { get; private set; }

        public event EventHandler<NavigationEventArgs> Navigated;

        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        /// <summary>
        /// Creates the page whose XAML the app embeds under the path, with the query unescaped
        /// as its QueryString; a page that doesn't exist raises NavigationFailed.
        /// </summary>
        public bool Navigate(Uri source)
        {
            Application.Run(() =>
            {
                string[] parts = source.OriginalString.TrimStart('/').Split('?', 2);
                var assembly = Application.Current.GetType().Assembly;
                XDocument xaml;
                using (Stream stream = assembly.GetManifestResourceStream(parts[0]))
                {
                    if (stream == null)
                    {
                        NavigationFailed?.Invoke(this, new NavigationFailedEventArgs(source, new InvalidOperationException("No page " + parts[0])));
                        return;
                    }
                    xaml = XDocument.Load(stream);
                }
                Type type = assembly.GetType((string)xaml.Root.Attribute(Application.Xaml + "Class"));
                var page = (PhoneApplicationPage)Activator.CreateInstance(type);
                page.NavigationContext = new NavigationContext((parts.Length > 1 ? parts[1] : "")
                    .Split('&', StringSplitOptions.RemoveEmptyEntries)
                    .Select(pair => pair.Split('=', 2))
                    .ToDictionary(pair => Uri.UnescapeDataString(pair[0]), pair => Uri.UnescapeDataString(pair.Length > 1 ? pair[1] : "")));
                Content = page;
                CurrentSource = source;
                var navigated = new NavigationEventArgs(page, source);
                page.OnNavigatedTo(navigated);
                Navigated?.Invoke(this, navigated);
            });
            return true;
        }

        /// <summary>
        /// Navigates to the page that is shown again, as the phone does when a chooser returns.
        /// </summary>
        internal void Return()
        {
            var page = (PhoneApplicationPage)Content;
            page.OnNavigatedTo(new NavigationEventArgs(page, CurrentSource));
        }

        /// <summary>
        /// Presses the phone's Back key.
        /// </summary>
        public void PressBack()
        {
            Application.Run(() => ((PhoneApplicationPage)Content).OnBackKeyPress(new CancelEventArgs()));
        }
    }

    public class PhoneApplicationPage : ContentControl
    {
        public NavigationContext NavigationContext { get; internal set; }

        public ApplicationBar ApplicationBar { get; set; }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected internal virtual void OnBackKeyPress(CancelEventArgs e)
        {
        }
    }

    public class Pivot : FrameworkElement
    {
        public string Title { get; set; }

        public List<PivotItem> Items { get; } = new List<PivotItem>();
    }

    public class PivotItem : ContentControl
    {
        public string Header { get; set; }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode
    {
        Enabled,
        Disabled
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;

        public event EventHandler<ClosingEventArgs> Closing;

        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;
    }

    public class ApplicationBar
    {
        public List<ApplicationBarIconButton> Buttons { get; } = new List<ApplicationBarIconButton>();

        public List<ApplicationBarMenuItem> MenuItems { get; } = new List<ApplicationBarMenuItem>();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }

        public event EventHandler Click;

        /// <summary>
        /// Taps the item.
        /// </summary>
        public void Tap()
        {
            Application.Run(() => Click?.Invoke(this, EventArgs.Empty));
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public Uri IconUri { get; set; }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class PhotoResult : EventArgs
    {
        public Stream ChosenPhoto { get; internal set; }

        public string OriginalFileName { get; internal set; }

        public Exception Error { get; internal set; }
    }

    public class PhotoChooserTask
    {
        // The tasks created since the app was last tombstoned.
        private static readonly List<PhotoChooserTask> Created = new List<PhotoChooserTask>();

        public PhotoChooserTask()
        {
            Created.Add(this);
        }

        public bool ShowCamera { get; set; }

        public event EventHandler<PhotoResult> Completed;

        /// <summary>
        /// The photo chooser: reads a picture's path from standard input, where an empty line
        /// cancels, then returns to the page and raises Completed. A line "tombstone" before the
        /// path ends the app while the chooser is open: the page is built anew on return, and
        /// Completed is raised on the tasks created since, as the phone does.
        /// </summary>
        public void Show()
        {
            Console.WriteLine("Photo chooser: a picture's path, or an empty line to cancel (\"tombstone\" first ends the app meanwhile):");
            string path = Console.ReadLine();
            bool tombstoned = path == "tombstone";
            if (tombstoned)
            {
                path = Console.ReadLine();
            }
            var result = new PhotoResult();
            if (!string.IsNullOrEmpty(path))
            {
                try
                {
                    result.ChosenPhoto = File.OpenRead(path);
                    result.OriginalFileName = path;
                }
                catch (Exception exception)
                {
                    result.Error = exception;
                }
            }
            var frame = (Microsoft.Phone.Controls.PhoneApplicationFrame)Application.Current.RootVisual;
            if (!tombstoned)
            {
                frame.Return();
                Application.Run(() => Completed?.Invoke(this, result));
                return;
            }
            Created.Clear();
            frame.Navigate(frame.CurrentSource);
            Created.ForEach(task => Application.Run(() => task.Completed?.Invoke(task, result)));
        }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public class MediaLibrary : IDisposable
    {
        private readonly List<Stream> images = new List<Stream>();

        /// <summary>
        /// The picture whose file the token names.
        /// </summary>
        public Picture GetPictureFromToken(string token)
        {
            return new Picture(token, images);
        }

        /// <summary>
        /// Ends the pictures that the library gave out.
        /// </summary>
        public void Dispose()
        {
            images.ForEach(image => image.Dispose());
        }
    }

    public class Picture
    {
        private readonly string path;
        private readonly List<Stream> images;

        internal Picture(string path, List<Stream> images)
        {
            this.path = path;
            this.images = images;
        }

        public string Name => Path.GetFileName(path);

        public Stream GetImage()
        {
            Stream image = File.OpenRead(path);
            images.Add(image);
            return image;
        }
    }
}
