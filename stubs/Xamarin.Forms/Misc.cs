// Stand-in for Xamarin.Forms (not served by any registry here): [ContentProperty], OnPlatform<T>/On/OnIdiom<T>, and the
// namespaces the project only names in `using` lines, written from the project's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class On
    {
        [TypeConverter(typeof(ListStringTypeConverter))]
        public IList<string> Platform { get; set; }
        public object Value { get; set; }
    }

    [ContentProperty("Platforms")]
    public class OnPlatform<T>
    {
        bool _hasDefault;
        T _default;

        public OnPlatform()
        {
            Platforms = new List<On>();
        }

        public IList<On> Platforms { get; private set; }

        public T Default
        {
            get { return _default; }
            set
            {
                _hasDefault = true;
                _default = value;
            }
        }

        public T iOS
        {
            set { Platforms.Add(new On { Platform = new List<string> { Device.iOS }, Value = value }); }
        }

        public T Android
        {
            set { Platforms.Add(new On { Platform = new List<string> { Device.Android }, Value = value }); }
        }

        public T WinPhone
        {
            set { Platforms.Add(new On { Platform = new List<string> { "WinPhone" }, Value = value }); }
        }

        public static implicit operator T(OnPlatform<T> onPlatform)
        {
            foreach (var on in onPlatform.Platforms)
            {
                if (on.Platform == null || !on.Platform.Contains(Device.RuntimePlatform))
                    continue;
                object converted;
                if (Internals.ValueConversion.TryConvert(on.Value, typeof(T), out converted))
                    return (T)converted;
                return default(T);
            }
            return onPlatform._hasDefault ? onPlatform._default : default(T);
        }
    }

    public class OnIdiom<T>
    {
        public T Phone { get; set; }
        public T Tablet { get; set; }
        public T Desktop { get; set; }
        public T TV { get; set; }
        public T Watch { get; set; }
        public T Default { get; set; }

        public static implicit operator T(OnIdiom<T> onIdiom)
        {
            switch (Device.Idiom)
            {
                case TargetIdiom.Phone:
                    return onIdiom.Phone;
                case TargetIdiom.Tablet:
                    return onIdiom.Tablet;
                case TargetIdiom.Desktop:
                    return onIdiom.Desktop;
                case TargetIdiom.TV:
                    return onIdiom.TV;
                case TargetIdiom.Watch:
                    return onIdiom.Watch;
                default:
                    return onIdiom.Default;
            }
        }
    }
}

// Namespaces the project names only in `using` lines.
namespace Xamarin.Forms.PlatformConfiguration
{
    public sealed class Android
    {
    }

    public sealed class iOS
    {
    }

    public sealed class Tizen
    {
    }
}

namespace Xamarin.Forms.PlatformConfiguration.AndroidSpecific
{
    public enum MixedContentHandling
    {
        AlwaysAllow,
        NeverAllow,
        CompatibilityMode
    }
}

namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    public enum UIStatusBarAnimation
    {
        None,
        Slide,
        Fade
    }
}

namespace Xamarin.Forms.PlatformConfiguration.TizenSpecific
{
    public enum FontWeight
    {
        None,
        Normal,
        Bold
    }
}

namespace Xamarin.Forms.Shapes
{
    public enum FillRule
    {
        EvenOdd,
        Nonzero
    }
}
