using Android.OS;
using Xamarin.Forms;

namespace norriTo.Droid
{
    /// <summary>
    /// The launcher activity: starts Xamarin.Forms and shows the app.
    /// </summary>
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsApplicationActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Forms.Init(this, bundle);
            LoadApplication(new App());
        }
    }
}
