/*
 * Splits a platform culture string such as "en_US" into a language code and a locale code. A
 * language stored in the application properties under "piAppLanguage" replaces the platform's
 * language, while the locale always comes from the platform string. The chosen setting, or "auto"
 * when none is stored, is written to ClassGlobal.DeviceInfo.strLanguage before the input is
 * checked.
 */
using System;
using Xamarin.Forms;

namespace norriTo
{
    public class PlatformCulture
    {
        // Split the platform culture into language and locale code.
        public PlatformCulture(string platformCultureString)
        {
            string _language = "auto";

            if (Application.Current.Properties.ContainsKey("piAppLanguage"))
                _language = Application.Current.Properties["piAppLanguage"] as string;
            else
                _language = "auto";

            ClassGlobal.DeviceInfo.strLanguage = _language;

            if (string.IsNullOrEmpty(platformCultureString))
                throw new ArgumentException("Expected culture identifier", "platformCultureString");

            // Underscores become hyphens so both forms split the same way: "en_US" gives
            // PlatformString "en-US".
            PlatformString = platformCultureString.Replace("_", "-");

            // A hyphen counts only after the first character. With "en-US", the setting "auto"
            // gives language "en" and locale "US", while the setting "fr" gives "fr" and "US". For
            // "zh-Hans-CN" the locale is "Hans".
            if (PlatformString.IndexOf("-", StringComparison.Ordinal) > 0)
            {
                string[] _parts = PlatformString.Split('-');
                if (_language == "auto")
                {
                    LanguageCode = _parts[0];
                    LocaleCode = _parts[1];
                    return;
                }
                LanguageCode = _language;
                LocaleCode = _parts[1];
                return;
            }

            // Without a hyphen, the whole string or the stored setting is the language, and the
            // locale is empty.
            if (_language == "auto")
            {
                LanguageCode = PlatformString;
                LocaleCode = "";
                return;
            }
            LanguageCode = _language;
            LocaleCode = "";
        }

        public string PlatformString { get; private set; }

        public string LanguageCode { get; private set; }

        public string LocaleCode { get; private set; }

        public override string ToString()
        {
            return PlatformString;
        }
    }
}
