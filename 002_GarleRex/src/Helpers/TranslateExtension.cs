/*
 * XAML markup extension that translates a resource key into text for the culture chosen by the
 * multilingual plugin, using the key itself when no entry exists.
 */
using System;
using System.Reflection;
using System.Resources;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Helpers
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        const string ResourceId = "GarleRex.Resources.AppResources";
        /// <summary>
        /// Lazy, so the resource manager is built only once, on the first lookup.
        /// </summary>
        static readonly Lazy<ResourceManager> resmgr = new Lazy<ResourceManager>(() => new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly));

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // A null key gives an empty string.
            if (Text == null)
            {
                return "";
            }

            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            var translation = resmgr.Value.GetString(Text, ci);

            if (translation == null)
            {
                translation = Text; // fallback to key text
            }

            return translation;
        }
    }
}
