// Stand-in for namespaces the app imports and never calls (one empty type each), and Silverlight's value converter interface.
using System;
using System.Globalization;

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}

namespace System.Windows.Ink
{
    public class Stroke
    {
    }
}

namespace System.Windows.Media.Animation
{
    /// <summary>
    /// Silverlight's Storyboard has Begin and Stop; this one has no members.
    /// </summary>
    public class Storyboard
    {
    }
}

namespace System.Windows.Documents
{
    public class Run
    {
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
    }
}

namespace Microsoft.Phone.Data.Linq
{
    public class DatabaseSchemaUpdater
    {
    }
}

namespace Microsoft.Phone.Data.Linq.Mapping
{
    public class IndexAttribute : Attribute
    {
    }
}

namespace FlurryWP7SDK
{
    public static class Api
    {
    }
}
