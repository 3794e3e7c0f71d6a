/*
 * Shows one lesson package as a tile with a name, the trainer, a language flag and an action icon.
 * The tile switches the app to detail or lesson pages, or starts a purchase. Both constructors end
 * in InitializeData, which reads the package held in the field. It also scans the shared
 * ClassGlobal.PurchasedItem list to choose between the shopping icon and the info icon. The
 * navigation handlers replace Application.Current.MainPage outright instead of pushing a page onto
 * a stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;

using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;

namespace norriTo
{
    public partial class ViewLessonPackageContainer : ContentView
    {
        /// <summary>
        /// The parameterless constructor keeps this default instance, and the other constructor
        /// replaces it with its argument.
        /// </summary>
        ClassInAppPurchase _clsInAppPurchase = new ClassInAppPurchase();

        public ViewLessonPackageContainer() // only for supressing design errors
        {
            InitializeComponent();
            InitializeData();
        }

        public ViewLessonPackageContainer(ClassInAppPurchase clsInAppPurchase)
        {
            // The field is assigned before InitializeData runs, because that method reads it to
            // fill the labels and images.
            _clsInAppPurchase = clsInAppPurchase;
            InitializeComponent();
            InitializeData();
        }

        public void InitializeData()
        {
            lblPackageName.Text = _clsInAppPurchase.strDescShort;
            lblTrainerInfo.Text = _clsInAppPurchase.strTrainerNameF + " " + _clsInAppPurchase.strTrainerName;
            // The file name comes from the lowercased language code, so a language of "DE" gives
            // flag_de.png.
            imgFlag.Source      = ImageSource.FromFile("flag_" + _clsInAppPurchase.strLanguage.ToLower() + ".png");

            // The shopping icon stays in place when no purchased item carries this package's SKU.
            imgCircle.Source = ImageSource.FromFile("btn_shopping.png");
            foreach (ClassPurchasedItem item in ClassGlobal.PurchasedItem)
            {
                // Every purchased item is checked without breaking out of the loop, so if several
                // share the SKU, the last one's validity decides the icon.
                if (item.strSku.ToString().Equals(_clsInAppPurchase.strSku))
                {
                    if (item.boolPurchaseWasValid)
                    {
                        imgCircle.Source = ImageSource.FromFile("btn_info.png");
                    }
                    else
                    {
                        imgCircle.Source = ImageSource.FromFile("btn_shopping.png");
                    }
                }
            }
        }

        /// <summary>
        /// load the description site
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void OnTapShowDetail(object sender, EventArgs e)
        {
            // This replaces the whole main page and hands the full package to the detail page.
            Application.Current.MainPage = new PageShoppingCartDetail(_clsInAppPurchase);
        }

        /// <summary>
        /// load the list of lessons of a package
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void OnTapShowLessons(object sender, EventArgs e)
        {
            // The lesson page receives only the package's SKU.
            Application.Current.MainPage = new PageLessonOverview(_clsInAppPurchase.strSku);
        }
        
        /// <summary>
        /// make an InApppurchase
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void OnTapBuyItem(object sender, EventArgs e)
        {
            ClassInAppPurchaseUtils Utils = new ClassInAppPurchaseUtils();
            bool success = await Utils.PlaceInAppPurchase(_clsInAppPurchase);
        }

        public void ShowMsg(string strMessage)
        {
            AlertConfig Alert = new AlertConfig();
            Alert.SetTitle(Resx.AppResources.Alert_Info);
            Alert.SetOkText(Resx.AppResources.Alert_Ok);
            Alert.SetMessage(strMessage);
            // The alert is not awaited, so the method returns before the user dismisses it.
            UserDialogs.Instance.AlertAsync(Alert);
        }
    }
}
