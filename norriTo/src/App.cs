using norriTo.Resx;
using Xamarin.Forms;

namespace norriTo
{
    /// <summary>
    /// The app: texts in the culture the platform gives through ILocalize, starting at the login page.
    /// </summary>
    public class App : Application
    {
        public App()
        {
            if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
            {
                var ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
                AppResources.Culture = ci;
                DependencyService.Get<ILocalize>().SetLocale(ci);
            }

            MainPage = new PageLogin();
        }
    }
}
