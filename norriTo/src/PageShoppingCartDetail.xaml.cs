/*
 * Shows one subscription product: price, descriptions, rating, trainer and flag, with the buy
 * button styled from the purchase record of the same SKU. The constructor stores the product,
 * builds the XAML controls and then fills them, so the field must be set before InitializeData
 * runs. Tapping buy starts a store purchase only when no valid purchase exists and the user has a
 * trainer uid.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace norriTo {
	public partial class PageShoppingCartDetail : ContentPage {
		public ClassInAppPurchase _clsInAppPurchase = new ClassInAppPurchase();
		/// <summary>
		/// Starts as an empty record, so a product that was never bought shows the buy state. The
		/// first entry in ClassGlobal.PurchasedItem with the same SKU replaces it.
		/// </summary>
		ClassPurchasedItem _clsPurchasedItem = new ClassPurchasedItem();

		//***********************************
		public PageShoppingCartDetail(ClassInAppPurchase clsInAppPurchase) {
			_clsInAppPurchase = clsInAppPurchase;

			InitializeComponent ();
			InitializeData();
		}
		//***********************************
		public void InitializeData(){

			// A strCurrency longer than one character means a localized price was loaded into it.
			if (_clsInAppPurchase.strCurrency.Length>1) {
				lblBuyItem.Text = _clsInAppPurchase.strCurrency;
			} else {
				lblBuyItem.Text = lblBuyItem.Text.ToUpper();
			}

			lblDescShort.Text = _clsInAppPurchase.strDescShort;
			lblDescLong.Text = _clsInAppPurchase.strDescLong;

			viewRating.SetObjectUID(_clsInAppPurchase.strUid);
			viewRating.SetRating(_clsInAppPurchase.intRating);

			foreach(ClassPurchasedItem o in ClassGlobal.PurchasedItem) {
				if (o.strSku.Equals(_clsInAppPurchase.strSku)) {
					_clsPurchasedItem = o;
					break;
				}
			}

			// A valid purchase gets the confirmed button image, the valid-until date and white
			// text. Otherwise the page shows the shopping image and the price in a green tone.
			if (_clsPurchasedItem.boolPurchaseWasValid) {
				imgBuyItem.Source = ImageSource.FromFile("btn_border_green_ok.png");
				lblValidUntilDate.Text = _clsPurchasedItem.dateValidUntil.ToString();
				lblBuyItem.TextColor = Color.White;
				lblBuyItem.Text = "         " + _clsInAppPurchase.strCurrency;
				imgPreview.Source = ImageSource.FromFile("btn_info.png");
			} else {
				imgBuyItem.Source = ImageSource.FromFile("btn_border_green.png");
				lblBuyItem.TextColor= Color.FromHex("9ac8bc");
				lblBuyItem.Text = "         " + _clsInAppPurchase.strCurrency;
				imgPreview.Source = ImageSource.FromFile("btn_shopping.png");
			}
			// The image name comes from the lowercased language code; for example, "DE" gives
			// flag_de.png.
			imgFlag.Source = ImageSource.FromFile("flag_"+ _clsInAppPurchase.strLanguage.ToLower() + ".png");
			lblLessonCreatorName.Text = _clsInAppPurchase.strTrainerNameF + " " + _clsInAppPurchase.strTrainerName;
		}
		//***********************************
		public async void OnTapBuyItem(object sender ,EventArgs e){
			// An already valid purchase is never bought again from this page.
			if (_clsPurchasedItem.boolPurchaseWasValid) {
				return;
			}

			ClassInAppPurchaseUtils _iap = new ClassInAppPurchaseUtils ();

			// Without a trainer uid the user only sees an alert, and no store purchase starts.
			if (string.IsNullOrEmpty(ClassGlobal.UserDetails.strTrainerUid))
			{
				var progressConfig = new Acr.UserDialogs.AlertConfig ();

				progressConfig.SetTitle(Resx.AppResources.Alert_Info);
				progressConfig.SetOkText(Resx.AppResources.Alert_Ok);
				progressConfig.SetMessage (Resx.AppResources.Alert_OnlyWithSlt);

				await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(progressConfig);
				return;
			}


			//. Abo kaufen und an Datenbank melden
			var response = await _iap.PlaceInAppPurchase (_clsInAppPurchase);

			// This request is sent whatever PlaceInAppPurchase returned.
			DataHandler data = new DataHandler ();

			dataRequest request = new dataRequest ();
			request.strType = "R1002";
			var result = await data.RequestGenericResponse (request);
		}

	}
}
