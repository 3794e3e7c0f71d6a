/*
 * Builds the shop overview. The constructor adds a top spacer and starts the load. The load sends
 * an "R1000" request with the stored user credentials, then reads ClassGlobal.InAppPurchase. An
 * empty list gets a gray notice. Otherwise all SKUs go to a product lookup, and a
 * ViewShoppingCartContainer is added for each active entry.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Acr.UserDialogs;
using Plugin.DeviceInfo;

namespace norriTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageShoppingCartOverview : ContentPage
    {
        private ClassUtils _utils = new ClassUtils();
        private DataHandler _dh = new DataHandler();
        private dataRequest _req = new dataRequest();
        private dataResult _res = new dataResult();

        public PageShoppingCartOverview()
        {
            InitializeComponent();
            IsBusy(true);

            // A blank 50-unit label placed first in the stack, so it sits above the notice or the
            // item containers.
            Label lblEmpty = new Label();
            lblEmpty.Text = "";
            lblEmpty.HeightRequest = 50;
            this.LayoutStack1.Children.Add(lblEmpty);

            // Not awaited. Control comes back at the load's first await, so the IsBusy(false)
            // below runs before loading finishes, and the load turns the indicator off again
            // itself when it ends.
            LoadInAppPurchaseForMandantFromServer();

            IsBusy(false);
        }

        public async void LoadInAppPurchaseForMandantFromServer()
        {
            IsBusy(true);

            _req.strType = "R1000";
            _req.clsPerson.strEmail = ClassGlobal.UserDetails.strEmail;
            _req.clsPerson.strPassword = ClassGlobal.UserDetails.strPassword;

            await _dh.RequestGenericResponse(_req);

            // The list is read after the request completes, so this branch depends on what that
            // call left in ClassGlobal.InAppPurchase.
            if (ClassGlobal.InAppPurchase.Count == 0)
            {
                Label lblEmptyText = new Label();
                // The empty notice reuses the assessment overview's resource string.
                lblEmptyText.Text = norriTo.Resx.AppResources.PageAssessmentOverview_lblNoAssessment;
                lblEmptyText.HorizontalOptions = LayoutOptions.CenterAndExpand;
                lblEmptyText.HorizontalTextAlignment = TextAlignment.Center;
                lblEmptyText.TextColor = Color.Gray;
                this.LayoutStack1.Children.Add(lblEmptyText);
            }
            else
            {
                var tools = new ClassInAppPurchaseUtils();

                // One slot per entry, in list order, inactive entries included.
                string[] skus = new string[ClassGlobal.InAppPurchase.Count];

                for (int i = 0; i < ClassGlobal.InAppPurchase.Count; i++)
                {
                    skus[i] = ClassGlobal.InAppPurchase[i].strSku.ToString();
                }
                // Awaited, so the product lookup finishes before any container is built.
                await tools.GetProducIntormation(skus);

                foreach (ClassInAppPurchase clsInAppPurchase in ClassGlobal.InAppPurchase)
                {
                    if (clsInAppPurchase.boolIsActive )
                    {
                        var viewShoppingCart = new ViewShoppingCartContainer(clsInAppPurchase);
                        this.LayoutStack1.Children.Add(viewShoppingCart);
                    }
                }
            }
            IsBusy(false);
        }

        public void IsBusy(bool busy)
        {
            ActInd.IsVisible = busy;
            ActInd.IsEnabled = busy;
        }
    }
}
