using System.Globalization;
using System.Threading;
using Xamarin.Forms;

[assembly: Dependency(typeof(norriTo.Droid.Localize))]
namespace norriTo.Droid
{
    /// <summary>
    /// The culture of the platform locale, with the language stored as piAppLanguage in its place.
    /// </summary>
    public class Localize : ILocalize
    {
        public void SetLocale(CultureInfo ci)
        {
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }

        public CultureInfo GetCurrentCultureInfo()
        {
            var platformCulture = new PlatformCulture(Java.Util.Locale.Default.ToString());
            try
            {
                return new CultureInfo(platformCulture.LanguageCode + (platformCulture.LocaleCode == "" ? "" : "-" + platformCulture.LocaleCode));
            }
            catch (CultureNotFoundException)
            {
                // A language with a locale .NET doesn't know, such as nl-XY, falls back to the language.
                return new CultureInfo(platformCulture.LanguageCode);
            }
        }
    }
}
