/*
 * Builds a page that lists purchasable lesson packages. The constructor adds a spacer and starts
 * the load without awaiting it. The load sends a request of type R1000 and then reads the shared
 * ClassGlobal.InAppPurchase list. If that list is empty, the page shows a gray centered notice.
 * Otherwise it asks for product information for every SKU and then appends a
 * ViewLessonPackageContainer for each active entry.
 */
using System;

using Xamarin.Forms;

using Acr.UserDialogs;
using Xamarin.Forms.Xaml;
using Plugin.DeviceInfo;
using PCLStorage;

using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;

namespace norriTo
{
    public partial class PageLessonPackageOverview : ContentPage
    {
        ClassUtils  _utils = new ClassUtils();
        DataHandler _dh = new DataHandler();
        /// <summary>
        /// The page keeps one request object and sets its type code before sending it.
        /// </summary>
        dataRequest _req = new dataRequest();
        dataResult  _res = new dataResult();

        public PageLessonPackageOverview()
        {
            InitializeComponent();
            IsBusy(true);
            Label lblLine = new Label();
            lblLine.Text    = "";
            // This 50-unit spacer is added before any package views, so it always stays at the top
            // of the stack.
            lblLine.HeightRequest = 50;

            LayoutStack1.Children.Add(lblLine);
            // This call is not awaited, so the constructor carries on once the load reaches its
            // first await, and the packages are appended later.
            LoadInAppPurchaseForMandantFromServer();

            IsBusy(false);
        }

        public async void LoadInAppPurchaseForMandantFromServer()
        {
            IsBusy(true);

            _req.strType = "R1000"; // get all InAppPurchases
            await _dh.RequestGenericResponse(_req);

            if (ClassGlobal.InAppPurchase.Count == 0)
            {
                Label lblInfo = new Label();
                lblInfo.Text = Resx.AppResources.PageAssessmentOverview_lblNoAssessment;
                lblInfo.HorizontalOptions = LayoutOptions.CenterAndExpand;
                lblInfo.HorizontalTextAlignment = TextAlignment.Center;
                lblInfo.TextColor = Color.Gray;
                LayoutStack1.Children.Add(lblInfo);
            }
            else
            {
                ClassInAppPurchaseUtils InAppPurchaseUtils = new ClassInAppPurchaseUtils();

                // The SKUs are copied in list order, one per entry, including inactive ones, so
                // the lookup covers the whole list.
                string[] Skus = new string[ClassGlobal.InAppPurchase.Count];
                for (int i = 0; i < ClassGlobal.InAppPurchase.Count; i++)
                {
                    Skus[i] = ClassGlobal.InAppPurchase[i].strSku.ToString();
                }

                await InAppPurchaseUtils.GetProducIntormation(Skus);

                foreach (ClassInAppPurchase item in ClassGlobal.InAppPurchase)
                {
                    // Only active entries get a container, although inactive ones were still
                    // included in the lookup above.
                    if (item.boolIsActive)
                    {
                        ViewLessonPackageContainer PackageContainer = new ViewLessonPackageContainer(item);
                        LayoutStack1.Children.Add(PackageContainer);
                    }
                }
            }
            IsBusy(false);
        }

        /// <summary>
        /// The indicator's visibility and enabled state always follow the same flag.
        /// </summary>
        public void IsBusy(bool busy)
        {
            ActInd.IsVisible = busy;
            ActInd.IsEnabled = busy;
        }
    }

}
