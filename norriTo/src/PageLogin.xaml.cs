/*
 * The page fills its entries from Application.Current.Properties when it is built. Login_Clicked
 * then sets ClassGlobal.UserDetails and sends R0010; only if the server reports a login does it
 * keep the returned person, store the credentials, fetch R0902 and R1002 and verify purchases. It
 * registers the device if no uid is stored yet, saves the properties and replaces MainPage. A
 * failed login stops before anything is stored.
 */
using System;
using norriTo.Resx;
using Xamarin.Forms;

namespace norriTo
{
    /// <summary>
    /// Logs the user in with the remembered or typed credentials, loads the user's data and opens the
    /// lesson packages.
    /// </summary>
    public partial class PageLogin : ContentPage
    {
        DataHandler _dh = new DataHandler();

        public PageLogin()
        {
            InitializeComponent();

            // REMEMBERED CREDENTIALS
            if (Application.Current.Properties.ContainsKey("entEmail"))
            {
                // The as cast gives null when the stored value is not a string, which leaves the
                // entry empty.
                entEmail.Text = Application.Current.Properties["entEmail"] as string;
            }
            if (Application.Current.Properties.ContainsKey("entPassword"))
            {
                entPassword.Text = Application.Current.Properties["entPassword"] as string;
            }
        }

        /// <summary>
        /// Because this is async void, an exception from any request is not returned to the caller;
        /// it is raised on the synchronization context instead.
        /// </summary>
        public async void Login_Clicked(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(entEmail.Text) || String.IsNullOrEmpty(entPassword.Text))
            {
                await LoginGoneWrong(AppResources.Alert_CreateAccount);
                return;
            }

            // Every transaction sends the credentials of ClassGlobal.UserDetails.
            ClassGlobal.UserDetails = new ClassPerson { strEmail = entEmail.Text, strPassword = entPassword.Text };
            dataResult res = await _dh.RequestGenericResponse(new dataRequest { strType = "R0010" });
            // The server's own error text is shown in the alert.
            if (!res.boolLoggedIn)
            {
                await LoginGoneWrong(res.strErrDesc);
                return;
            }
            // The returned person replaces UserDetails, so the typed email and password are copied
            // onto it, and later transactions keep sending the credentials that just worked.
            res.clsPerson.strEmail = entEmail.Text;
            res.clsPerson.strPassword = entPassword.Text;
            ClassGlobal.UserDetails = res.clsPerson;

            // The credentials are stored only after a successful login, and written to storage by
            // the SavePropertiesAsync call below.
            Application.Current.Properties["entEmail"] = entEmail.Text;
            Application.Current.Properties["entPassword"] = entPassword.Text;

            // USER DATA
            await _dh.RequestGenericResponse(new dataRequest { strType = "R0902" });
            await _dh.RequestGenericResponse(new dataRequest { strType = "R1002" });
            await new ClassInAppPurchaseUtils().VerifyAllPurchaseStatus();

            // The device is registered once; the property keeps its uid.
            string strDeviceUid = Application.Current.Properties.ContainsKey("DeviceRegistered") ? Application.Current.Properties["DeviceRegistered"] as string : "";
            ClassGlobal.boolDeviceRegistered = !String.IsNullOrEmpty(strDeviceUid);
            // Until registration succeeds, each login makes a new Guid. The uid is stored only
            // when the server answers A0020, and from then on the same uid is reused.
            ClassGlobal.DeviceInfo.strDeviceUID = ClassGlobal.boolDeviceRegistered ? strDeviceUid : Guid.NewGuid().ToString();
            if (!ClassGlobal.boolDeviceRegistered)
            {
                dataResult resDevice = await _dh.RequestGenericResponse(new dataRequest { strType = "R0020", clsDevice = ClassGlobal.DeviceInfo });
                if (resDevice.strType == "A0020")
                {
                    ClassGlobal.boolDeviceRegistered = true;
                    Application.Current.Properties["DeviceRegistered"] = ClassGlobal.DeviceInfo.strDeviceUID;
                }
            }
            // Saves the credentials and device uid now, rather than waiting for the app to go to
            // sleep.
            await Application.Current.SavePropertiesAsync();

            // Replacing MainPage leaves no page to go back to, so the login page cannot be reached
            // by back navigation.
            Application.Current.MainPage = new PageLessonPackageOverview();
        }

        public void CreateAccount_Clicked(object sender, EventArgs e)
        {
            // Passes an empty string when no email has been typed, so the next page never gets a
            // null email.
            Application.Current.MainPage = new PageCreateAccount(new ClassPerson { strEmail = entEmail.Text ?? "" });
        }

        /// <summary>
        /// Marks both credential fields and tells the user why.
        /// </summary>
        async System.Threading.Tasks.Task LoginGoneWrong(string strMessage)
        {
            entEmail.BackgroundColor = ClassGlobal.colorWrongInput;
            entPassword.BackgroundColor = ClassGlobal.colorWrongInput;

            await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(new Acr.UserDialogs.AlertConfig()
                .SetTitle(AppResources.Alert_Info)
                .SetOkText(AppResources.Alert_Ok)
                .SetMessage(strMessage));
        }
    }
}
