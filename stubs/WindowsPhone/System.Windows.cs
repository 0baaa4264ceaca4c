// Stands in for the Windows Phone SDK's System.Windows: the application, its XAML loading, the
// element base classes and the message box. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Threading;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        internal static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

        // The properties that an element's content children are added to, the first that it has.
        private static readonly string[] ContentProperties = { "Children", "Items", "Buttons", "Content" };

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }

        public SilverlightHost Host { get; } = new SilverlightHost();

        public IList ApplicationLifetimeObjects { get; } = new List<object>();

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Builds the elements of the XAML that the app's assembly embeds onto the component.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            // Reads the XAML from the named assembly's embedded resource by splitting at
            // ";component/", in place of Silverlight's XAML parser. Attribute values only pass
            // through type converters, so markup extensions such as bindings are not evaluated
            // here.
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            using (Stream xaml = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]))
            {
                Fill(component, XDocument.Load(xaml).Root, component);
            }
        }

        private static void Fill(object element, XElement markup, object component)
        {
            Type type = element.GetType();
            foreach (XAttribute attribute in markup.Attributes())
            {
                PropertyInfo property = type.GetProperty(attribute.Name.LocalName);
                EventInfo handled = type.GetEvent(attribute.Name.LocalName);
                if (attribute.Name == Xaml + "Name")
                {
                    ((FrameworkElement)component).Names[attribute.Value] = element;
                }
                if (property != null && property.CanWrite)
                {
                    property.SetValue(element, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(attribute.Value));
                }
                else if (handled != null)
                {
                    MethodInfo handler = component.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        ?? throw new InvalidOperationException(component.GetType() + " has no method " + attribute.Value);
                    handled.AddEventHandler(element, Delegate.CreateDelegate(handled.EventHandlerType, component, handler));
                }
            }
            foreach (XElement child in markup.Elements())
            {
                string[] name = child.Name.LocalName.Split('.');
                if (name.Length == 2)
                {
                    foreach (XElement item in child.Elements())
                    {
                        Add(element, type.GetProperty(name[1]), Create(item, component));
                    }
                }
                else
                {
                    Add(element, ContentProperties.Select(type.GetProperty).First(property => property != null), Create(child, component));
                }
            }
        }

        private static object Create(XElement markup, object component)
        {
            string space = markup.Name.NamespaceName;
            space = space.StartsWith("clr-namespace:") ? space.Substring(14).Split(';')[0] : "System.Windows.Controls";
            Type type = typeof(Application).Assembly.GetType(space + "." + markup.Name.LocalName)
                ?? throw new InvalidOperationException("The phone has no element " + markup.Name.LocalName);
            object element = Activator.CreateInstance(type);
            Fill(element, markup, component);
            return element;
        }

        private static void Add(object target, PropertyInfo property, object child)
        {
            if (property.GetValue(target) is IList list)
            {
                list.Add(child);
            }
            else
            {
                property.SetValue(target, child);
            }
        }

        /// <summary>
        /// Runs one of the app's handlers as the phone does: what it throws goes to
        /// UnhandledException, and one left unhandled ends the app by leaving this method.
        /// </summary>
        internal static void Run(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception exception)
            {
                var args = new ApplicationUnhandledExceptionEventArgs(exception);
                Current.UnhandledException?.Invoke(Current, args);
                if (!args.Handled)
                {
                    throw;
                }
            }
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception exceptionObject)
        {
            ExceptionObject = exceptionObject;
        }

        public Exception ExceptionObject { get; }

        public bool Handled { get; set; }
    }

    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public enum MessageBoxButton
    {
        OK,
        OKCancel
    }

    public enum MessageBoxResult
    {
        None,
        OK,
        Cancel
    }

    public static class MessageBox
    {
        /// <summary>
        /// Writes the caption and the text to standard output and answers OK.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            // Prints and answers OK at once, unlike the phone's MessageBox, which shows a dialog
            // and waits for the user; Cancel is never returned here.
            Console.WriteLine("【" + caption + "】" + messageBoxText.Replace("\r\n", Environment.NewLine));
            return MessageBoxResult.OK;
        }
    }

    public class DependencyObject
    {
        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }

    public class UIElement : DependencyObject
    {
    }

    public class FrameworkElement : UIElement
    {
        // The elements that the XAML loaded onto this component named with x:Name.
        internal readonly Dictionary<string, object> Names = new Dictionary<string, object>();

        public string Name { get; set; }

        public object FindName(string name)
        {
            return Names.TryGetValue(name, out object element) ? element : null;
        }
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        /// <summary>
        /// Runs the action at once.
        /// </summary>
        public void BeginInvoke(Action action)
        {
            // Runs the action synchronously on the calling thread, unlike Silverlight's
            // Dispatcher, which queues it to run later on the UI thread.
            action();
        }
    }
}
