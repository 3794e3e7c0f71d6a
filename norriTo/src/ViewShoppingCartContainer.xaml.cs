/*
 * Shows one purchase offer as a card with its short description, insert date and buy label.
 * Tapping the card swaps the app's main page for its detail page. Tapping buy hands the offer to
 * ClassInAppPurchaseUtils.PlaceInAppPurchase.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PCLStorage;
using Plugin.InAppBilling;
using System.Net.Http;
using Acr.UserDialogs;

namespace norriTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewShoppingCartContainer : ContentView
    {
        private ClassInAppPurchase _clsInAppPurchase = new ClassInAppPurchase();

        public ViewShoppingCartContainer(ClassInAppPurchase clsInAppPurchase)
        {
            // Stored before InitializeComponent; the label setup and InitializeData below read it.
            _clsInAppPurchase = clsInAppPurchase;

            InitializeComponent();

            // A currency of one character or less, such as "€", leaves the label's own text in
            // upper case instead.
            if (_clsInAppPurchase.strCurrency.Length > 1)
            {
                lblBuyItem.Text = _clsInAppPurchase.strCurrency;
            }
            else
            {
                lblBuyItem.Text = lblBuyItem.Text.ToUpper();
            }
            InitializeData();
        }

        public void InitializeData()
        {
            lblPackageName.Text = _clsInAppPurchase.strDescShort;
            // DateTime.ToString uses the current culture; an unset date shows 1 January 1900.
            lblInsertDate.Text = _clsInAppPurchase.dateInsertDate.ToString();
        }

        public async void OnTapShowDetail(object sender, EventArgs e)
        {
            // Replaces the whole main page instead of pushing onto a navigation stack.
            Application.Current.MainPage = new PageShoppingCartDetail(_clsInAppPurchase);
        }

        public async void OnTapBuyItem(object sender, EventArgs e)
        {
            var util = new ClassInAppPurchaseUtils();
            bool result = await util.PlaceInAppPurchase(_clsInAppPurchase);
        }

        public void ShowMsg(string strMessage)
        {
            AlertConfig ac = new AlertConfig();
            ac.SetTitle(norriTo.Resx.AppResources.Alert_Info);
            ac.SetOkText(norriTo.Resx.AppResources.Alert_Ok);
            ac.SetMessage(strMessage);
            // Not awaited, so ShowMsg returns while the alert is still open.
            UserDialogs.Instance.AlertAsync(ac);
        }
    }
}
