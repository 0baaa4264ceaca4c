// Stands in for the phone's host: starts the app as from the Start screen, or with a picture as
// the Photos viewer's "apps..." menu does, then taps, presses Back and prints the screen as told
// by the lines of standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using PictureInformationViewer;

namespace PhoneHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            XElement manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "WMAppManifest.xml")).Root;
            string page = "/" + (string)manifest.Descendants("DefaultTask").Single().Attribute("NavigationPage");
            if (args.Length > 0)
            {
                if (!manifest.Descendants("Extension").Any(e => (string)e.Attribute("ExtensionName") == "Photos_Extra_Viewer"))
                {
                    Console.WriteLine("The manifest registers no Photos_Extra_Viewer extension: the Photos viewer can't open the app.");
                    return 1;
                }
                // Passes the file's full path as the token, whereas the phone's Photos viewer
                // passes an opaque token that MediaLibrary.GetPictureFromToken resolves to a
                // picture.
                page += "?token=" + Uri.EscapeDataString(Path.GetFullPath(args[0]));
            }
            var app = new App();
            try
            {
                app.RootFrame.Navigate(new Uri(page, UriKind.Relative));
                Print(app.RootFrame);
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string command = line.Trim();
                    ApplicationBarMenuItem item = AppBar(app.RootFrame).FirstOrDefault(i => i.Text == command);
                    if (command == "back")
                    {
                        app.RootFrame.PressBack();
                    }
                    else if (item != null)
                    {
                        item.Tap();
                    }
                    else
                    {
                        Console.WriteLine("No such button or menu item: " + line);
                    }
                    Print(app.RootFrame);
                }
                Console.WriteLine("The app is closed.");
            }
            catch (Exception exception)
            {
                Console.WriteLine("The app has ended (" + exception.GetType().Name + ").");
            }
            return 0;
        }

        // The app bar's buttons, then its menu items.
        private static IEnumerable<ApplicationBarMenuItem> AppBar(PhoneApplicationFrame frame)
        {
            ApplicationBar bar = ((PhoneApplicationPage)frame.Content).ApplicationBar;
            return bar.Buttons.Concat(bar.MenuItems);
        }

        private static void Print(object element)
        {
            switch (element)
            {
                case PhoneApplicationFrame frame:
                    Console.WriteLine("----");
                    Print(frame.Content);
                    Console.WriteLine("App bar: " + string.Join(", ", AppBar(frame).Select(i => i.Text)) + ", back");
                    break;
                case Pivot pivot:
                    Console.WriteLine(pivot.Title);
                    pivot.Items.ForEach(Print);
                    break;
                case PivotItem item:
                    Console.WriteLine("[" + item.Header + "]");
                    Print(item.Content);
                    break;
                case ContentControl control:
                    Print(control.Content);
                    break;
                case Image image:
                    Console.WriteLine(image.Source is BitmapImage bitmap ? "Picture: " + bitmap.Bytes.Length + " bytes" : "Picture: none");
                    break;
                case StackPanel row when row.Orientation == Orientation.Horizontal:
                    Console.WriteLine(string.Concat(row.Children.OfType<TextBlock>().Select(t => t.Text)));
                    break;
                case Panel panel:
                    panel.Children.ForEach(Print);
                    break;
            }
        }
    }
}
