// Stand-in for Acr.UserDialogs (not served by NuGet): an alert is shown through the current page's DisplayAlert.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public class AlertConfig
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public string OkText { get; set; } = "Ok";

        public AlertConfig SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public AlertConfig SetMessage(string message)
        {
            Message = message;
            return this;
        }

        public AlertConfig SetOkText(string okText)
        {
            OkText = okText;
            return this;
        }
    }

    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        public Task AlertAsync(AlertConfig config)
        {
            // Unlike the library's native dialog, this needs Application.Current.MainPage to be
            // set, and it throws when there is none.
            return Application.Current.MainPage.DisplayAlert(config.Title, config.Message, config.OkText);
        }
    }
}
