/*
 * Serves as a XAML markup extension that looks up its Text as a key in the embedded resources
 * named by ResourceId. It returns the translation, or the key itself when no entry exists. On iOS
 * and Android the culture comes once per instance from the ILocalize service. On other platforms
 * the culture stays null, so ResourceManager uses the current UI culture.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace norriTo
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        // Markup extension to get localized texts from the resources.
        readonly CultureInfo ci;
        const string ResourceId = "norriTo.Resx.AppResources";

        public TranslateExtension()
        {
            if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
            {
                ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
            }
        }

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // A missing key yields an empty string rather than null.
            if (Text == null)
                return "";

            ResourceManager _resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
            string _translation = _resmgr.GetString(Text, ci);

            if (_translation == null)
                _translation = Text;

            return _translation;
        }
    }
}
