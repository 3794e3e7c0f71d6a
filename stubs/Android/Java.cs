// Stand-in for Android's Java runtime (Java.Lang, Java.Util): only what the project's code calls.
using System.Globalization;

namespace Java.Lang
{
    public class Object
    {
    }
}

namespace Java.Util
{
    public class Locale
    {
        private readonly string name;

        private Locale(string name)
        {
            this.name = name;
        }

        /// <summary>The device's locale, taken from this machine once (en_US where it has none).</summary>
        public static Locale Default { get; } = new Locale(CultureInfo.CurrentCulture.Name == "" ? "en_US" : CultureInfo.CurrentCulture.Name.Replace("-", "_"));

        public override string ToString()
        {
            return name;
        }
    }
}
