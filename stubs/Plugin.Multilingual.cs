// Stands in for Plugin.Multilingual: holds the culture the app translates with; setting it also sets the
// current thread's culture, as the plugin does on the phone.
using System.Globalization;

namespace Plugin.Multilingual
{
    public interface IMultilingual
    {
        CultureInfo CurrentCultureInfo { get; set; }
    }

    public static class CrossMultilingual
    {
        public static IMultilingual Current { get; } = new Multilingual();

        sealed class Multilingual : IMultilingual
        {
            CultureInfo _current = CultureInfo.CurrentUICulture;

            public CultureInfo CurrentCultureInfo
            {
                get => _current;
                set => CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = _current = value;
            }
        }
    }
}
