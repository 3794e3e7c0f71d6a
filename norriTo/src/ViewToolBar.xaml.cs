/*
 * Toolbar view whose click handlers navigate by replacing Application.Current.MainPage with a
 * newly built page. The chat, homework, assessment and shopping cart handlers first check that the
 * shared ClassGlobal.UserDetails has a non-empty strTrainerUid; if it doesn't, they show an info
 * alert and stay on the current page. The handlers read ClassGlobal state directly, so it must be
 * filled in before any button is tapped. FindParentPage walks up the element tree to the enclosing
 * ContentPage.
 */
using System;
using System.Net.Http;
using Xamarin.Forms;
using Plugin.DeviceInfo;
using norriTo.Resx;

namespace norriTo
{
	public partial class ViewToolBar : ContentView
	{
		public int intLevel;

		public ViewToolBar ()
		{
			InitializeComponent ();
		}

		public void Button_LessonOverview(object sender, EventArgs e) {
			Application.Current.MainPage = new PageLessonPackageOverview ();
		}

		public void Button_PatientDetail(object sender, EventArgs e) {
			Application.Current.MainPage = new PagePatientDetail (ClassGlobal.UserDetails);
		}

		public void Button_Chat(object sender, EventArgs e) {
			if (String.IsNullOrEmpty (ClassGlobal.UserDetails.strTrainerUid)) {
				// The alert task is not awaited, so the handler returns at once; the handlers
				// below repeat the same trainer check and message.
				Acr.UserDialogs.UserDialogs.Instance.AlertAsync (new Acr.UserDialogs.AlertConfig ()
					.SetTitle (AppResources.Alert_Info).SetOkText (AppResources.Alert_Ok)
					.SetMessage (AppResources.Alert_OnlyWithSlt));
			} else {
				// Trainers open their list of chat sessions, while other users go straight to a
				// chat with their own trainer's uid.
				if (ClassGlobal.UserDetails.boolIsTrainer) {
					Application.Current.MainPage = new PageChatSessions ("");
				} else {
					Application.Current.MainPage = new PageChat (ClassGlobal.UserDetails.strTrainerUid, "");
				}
			}
		} 

		public void Button_Homework(object sender, EventArgs e) {
			if (String.IsNullOrEmpty (ClassGlobal.UserDetails.strTrainerUid)) {
				Acr.UserDialogs.UserDialogs.Instance.AlertAsync (new Acr.UserDialogs.AlertConfig ()
					.SetTitle (AppResources.Alert_Info).SetOkText (AppResources.Alert_Ok)
					.SetMessage (AppResources.Alert_OnlyWithSlt));
			} else {
				// Only the first entry of ClassGlobal.Homework is opened; an empty list gives a
				// no-homework alert instead of an index error.
				if (ClassGlobal.Homework.Count == 0) {
					Acr.UserDialogs.UserDialogs.Instance.AlertAsync (new Acr.UserDialogs.AlertConfig ()
						.SetTitle (AppResources.Alert_Info).SetOkText (AppResources.Alert_Ok)
						.SetMessage (AppResources.Alert_NoHomework));
				} else {
					Application.Current.MainPage = new PageHomeworkDetail (ClassGlobal.Homework [0]);
				}
			}
		}

		public void Button_AssessmentTest(object sender, EventArgs e) {
			if (String.IsNullOrEmpty (ClassGlobal.UserDetails.strTrainerUid)) {
				Acr.UserDialogs.UserDialogs.Instance.AlertAsync (new Acr.UserDialogs.AlertConfig ()
					.SetTitle (AppResources.Alert_Info).SetOkText (AppResources.Alert_Ok)
					.SetMessage (AppResources.Alert_OnlyWithSlt));
			} else {
				Application.Current.MainPage = new PageAssessmentOverview ();
			}
		}
			
		public void Button_ShoppingCart (object sender, EventArgs e) {
			if (String.IsNullOrEmpty (ClassGlobal.UserDetails.strTrainerUid)) {
				Acr.UserDialogs.UserDialogs.Instance.AlertAsync (new Acr.UserDialogs.AlertConfig ()
					.SetTitle (AppResources.Alert_Info).SetOkText (AppResources.Alert_Ok)
					.SetMessage (AppResources.Alert_OnlyWithSlt));
			} else {
				Application.Current.MainPage = new PageShoppingCartOverview ();
			}	
		}

		public void Button_Settings (object sender, EventArgs e) {
			Application.Current.MainPage = new PageSettings ();
		}

		public void Button_Clicked(object sender, EventArgs e) {
			Application.Current.MainPage = new PageLessonOverview("");
		}

		public async void Button_RequestPostCommand(object sender , EventArgs e) {
		
		}

		public async void Button_RequestImage(object sender, EventArgs e) {
		
		}

		public async void Button_RequestVideo(object sender, EventArgs e) {
		}

		/// <summary>
		/// Recurses through Parent until it finds a ContentPage, returning null if it reaches the
		/// root first. Called with no argument, it starts from this view itself, so for this view
		/// inside a StackLayout inside a page it returns that page after two steps.
		/// </summary>
		public ContentPage FindParentPage(Element el = null) {
			if (el == null) {
				el = this;
			}
			if (el is ContentPage) {
				return (ContentPage)el;
			} else if (el.Parent == null) {
				return null;
			} else {
				return FindParentPage (el.Parent);
			}
		}
	}
}
