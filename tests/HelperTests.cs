/*
 * Checks the helpers the pages use, outside of any page flow: the translation markup extension,
 * the busy overlay, the toolbar's page lookup and PlatformCulture's locale parsing. xUnit builds a
 * new instance for every test, so the constructor runs Phone.Start before each one and every test
 * gets an application with its resources and properties.
 */
using Xamarin.Forms;
using Xunit;

namespace norriTo.Tests
{
    /// <summary>The helpers that the pages call.</summary>
    public class HelperTests
    {
        public HelperTests()
        {
            Phone.Start();
        }

        [Fact]
        public void TranslateGivesTheResourceOrTheKey()
        {
            // A known key gives the resource text, an unknown key comes back as it is, and no key
            // at all gives an empty string.
            Assert.Equal("Abbrechen", new TranslateExtension { Text = "Alert.Cancel" }.ProvideValue(null));
            Assert.Equal("No.Such.Key", new TranslateExtension { Text = "No.Such.Key" }.ProvideValue(null));
            Assert.Equal("", new TranslateExtension().ProvideValue(null));
        }

        [Fact]
        public void ProgressDisplayOverlaysTheContentWhileTheBindingContextIsWorking()
        {
            var content = new Label();
            var page = new ContentPage { Content = content };

            // The original content becomes child 0 of a new Grid, and child 1 is the overlay.
            page.AddProgressDisplay();
            var grid = (Grid)page.Content;
            var overlay = grid.Children[1];

            Assert.Same(content, grid.Children[0]);
            // Anonymous objects are enough here, since the overlay only follows an IsWorking
            // property on the binding context.
            page.BindingContext = new { IsWorking = true };
            Assert.True(overlay.IsVisible);
            page.BindingContext = new { IsWorking = false };
            Assert.False(overlay.IsVisible);
        }

        [Fact]
        public void ToolBarFindsThePageAroundIt()
        {
            var toolBar = new ViewToolBar();
            var page = new ContentPage { Content = new StackLayout { Children = { toolBar } } };

            Assert.Same(page, toolBar.FindParentPage());
            // A toolbar outside any page gives null instead of throwing.
            Assert.Null(new ViewToolBar().FindParentPage());
        }

        [Fact]
        public void PlatformCultureSplitsTheLocaleAndTakesTheStoredLanguage()
        {
            var swiss = new PlatformCulture("de_CH");
            // The underscore in "de_CH" becomes a hyphen and the string splits into language and
            // locale; "fr" alone leaves the locale empty.
            Assert.Equal(("de-CH", "de", "CH"), (swiss.PlatformString, swiss.LanguageCode, swiss.LocaleCode));
            Assert.Equal(("fr", ""), (new PlatformCulture("fr").LanguageCode, new PlatformCulture("fr").LocaleCode));

            // A stored piAppLanguage replaces only the language code, keeps the platform's locale
            // and is copied to DeviceInfo.strLanguage.
            Application.Current.Properties["piAppLanguage"] = "nl";
            var stored = new PlatformCulture("de_CH");
            Assert.Equal(("nl", "CH", "nl"), (stored.LanguageCode, stored.LocaleCode, ClassGlobal.DeviceInfo.strLanguage));
            // An empty locale string throws ArgumentException.
            Assert.Throws<ArgumentException>(() => new PlatformCulture(""));
        }
    }
}
