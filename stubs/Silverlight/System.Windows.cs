// Stand-in, desktop build only: the Silverlight types of System.Windows that the compiled files
// name, with only the members that they call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Resources;

namespace System.Windows
{
    public class RoutedEventArgs : EventArgs
    {
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> m_values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp)
        {
            object value;
            return m_values.TryGetValue(dp, out value) ? value : dp.DefaultMetadata.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            // This only stores the value. PropertyMetadata here has no change callback, so nothing
            // runs when a value changes, unlike Silverlight, which calls the property's
            // PropertyChangedCallback.
            m_values[dp] = value;
        }
    }

    public class DependencyProperty
    {
        internal PropertyMetadata DefaultMetadata { get; private set; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            // The name, property type and owner type are ignored, and each call returns a new
            // property that carries only its default value; Silverlight records the property
            // against its owner type.
            return new DependencyProperty { DefaultMetadata = typeMetadata };
        }
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public object DefaultValue { get; private set; }
    }

    public class FrameworkElement : DependencyObject
    {
        public FrameworkElement()
        {
            Name = string.Empty;
        }

        public string Name { get; set; }
        public DependencyObject Parent { get; set; }
        public object DataContext { get; set; }
    }

    public interface IApplicationService
    {
        void StartService(ApplicationServiceContext context);
        void StopService();
    }

    public class ApplicationServiceContext
    {
    }

    public class Application
    {
        /// <summary>
        /// Opens the file at that relative path beside the program.
        /// </summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string path = Path.Combine(AppContext.BaseDirectory, uriResource.OriginalString);
            return new StreamResourceInfo(File.OpenRead(path), null);
        }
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
        /// Writes the caption and text to the console and answers Cancel.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine("{0}: {1}", caption, messageBoxText);
            return MessageBoxResult.Cancel;
        }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream, string contentType)
        {
            // contentType is dropped and there is no ContentType property, unlike Silverlight's
            // StreamResourceInfo.
            Stream = stream;
        }

        public Stream Stream { get; private set; }
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, Globalization.CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, Globalization.CultureInfo culture);
    }
}

namespace System.Windows.Controls
{
    public class ContentControl : FrameworkElement
    {
    }

    public interface INavigate
    {
        bool Navigate(Uri source);
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(Collections.IList removedItems, Collections.IList addedItems)
        {
        }
    }
}

namespace System.Windows.Media
{
    /// <summary>
    /// There is no visual tree here: no element has a visual parent or child.
    /// </summary>
    public static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference)
        {
            return null;
        }

        public static int GetChildrenCount(DependencyObject reference)
        {
            return 0;
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            throw new ArgumentOutOfRangeException("childIndex");
        }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationService
    {
        public bool Navigate(Uri source)
        {
            Console.WriteLine("navigate: {0}", source);
            return true;
        }
    }
}

namespace System.Windows.Ink
{
}

namespace System.Windows.Media.Animation
{
}
