/*
 * Contract for reading the current culture and switching the app's locale.
 */
using System.Globalization;

namespace norriTo
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
        void SetLocale(CultureInfo ci);
    }
}
