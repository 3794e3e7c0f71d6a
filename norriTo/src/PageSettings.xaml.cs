/*
 * Shows the app version and lets the user pick the app language, storing the choice as a code
 * (auto, en, nl, de) under the key piAppLanguage. It also offers a reset that clears stored login
 * data and returns to the login page. The stored code sets the picker's starting index before the
 * change handler is attached, so that first selection is not written back.
 */
using System;
using Xamarin.Forms;
using norriTo.Resx;
using System.Collections.Generic;
namespace norriTo
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generated code.")]
    public partial class PageSettings : ContentPage
	{
		// Set default language here
		string strLanguage = "auto";

		// Constructor
		public PageSettings ()
		{
			InitializeComponent ();
            lblAppVersionNumber.Text = ClassGlobal.strVersion;
            //Look for persisted data
			if (App.Current.Properties.ContainsKey ("piAppLanguage")) {
				// A stored value that is not a string becomes null here, and the switch below then
				// sends it to index 0.
				strLanguage = App.Current.Properties ["piAppLanguage"] as string;
			}

			//Define the Available Languages and their code indicator
			Dictionary<string, string> languageIndicator = new Dictionary<string, string>();
            // Keys are the localized display texts, so two equal texts would make Add throw.
            // Picker positions 0 to 3 follow this Add order, and both switches below map codes to
            // those positions, so all three places must change together.
            languageIndicator.Add(AppResources.PageSettings_piAppLanguageAUTO, "auto");
            languageIndicator.Add(AppResources.PageSettings_piAppLanguageEN, "en");
            languageIndicator.Add(AppResources.PageSettings_piAppLanguageNL, "nl");
            languageIndicator.Add(AppResources.PageSettings_piAppLanguageDE, "de");

			//Fill the picker content
			foreach (string lang in languageIndicator.Keys) {
				piAppLanguage.Items.Add (lang);

			}

			//Determine the currently selected index for the picker, default to the System Default
			switch (strLanguage) {
			case "auto":
				piAppLanguage.SelectedIndex = 0;
				break;
			case "en":
				piAppLanguage.SelectedIndex = 1;
				break;
			case "nl":
				piAppLanguage.SelectedIndex = 2;
                break;
            case "de":
                    piAppLanguage.SelectedIndex = 3;
			break;
                default:
				piAppLanguage.SelectedIndex = 0;
				break;
			}

			//Attach the changed event handler to the Picker

			piAppLanguage.SelectedIndexChanged += (object sender, EventArgs args) =>
			{
                // An index of -1 is reset to 0, which raises this event again and saves auto.
                if (piAppLanguage.SelectedIndex == -1) {
					piAppLanguage.SelectedIndex = 0;
				}
				else {
					string picked = "auto";
					switch (piAppLanguage.SelectedIndex)
					{
					case 0:
							picked = "auto";
						break;
					case 1:
							picked = "en";
						break;
					case 2:
							picked = "nl";
							break;
                        case 3:
                            picked = "de";
                            break;
                        default:
							picked = "auto";
						break;
					}

					App.Current.Properties ["piAppLanguage"] = picked;
					// The save is started but not awaited.
					App.Current.SavePropertiesAsync ();
				}
			};

            IsBusy(false);
		}

        public async void ResetAccount_Clicked(object sender, EventArgs e)
        {
            // Blanks the stored email, password and device flag, then makes PageLogin the new root
            // page.
            App.Current.Properties["entEmail"] = "";
            App.Current.Properties["entPassword"] = "";
            App.Current.Properties["DeviceRegistered"] = "";
            App.Current.SavePropertiesAsync();
            Application.Current.MainPage = new PageLogin();
        }
        public void IsBusy(bool busy)
        {
            ActInd.IsVisible = busy;
            ActInd.IsEnabled = busy;
        }
    }
}
