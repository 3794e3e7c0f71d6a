/*
 * Shows the lessons for one SKU. The constructor turns the busy indicator on and starts loading.
 * Loading sends a request with the SKU and the stored user's email and password through
 * DataHandler. It then adds one ViewLessonContainer per entry of ClassGlobal.Lessons between two
 * empty 70-unit spacer labels, puts the stack into the scroll view, and turns the indicator off.
 */
using System;

using Xamarin.Forms;

namespace norriTo
{	
    public partial class PageLessonOverview : ContentPage
    {
        // Private Objects
        ClassUtils _utils = new ClassUtils();
        Xamarin.Forms.StackLayout   _layoutStack1 = new Xamarin.Forms.StackLayout();
        private string _skuId = "";

        /// <summary>
        /// Lesson overview page.
        /// </summary>
        public PageLessonOverview(string skuId="")
        {
            InitializeComponent();
            IsBusy(true);
            _skuId = skuId;
            // LoadLessons is async void, so the constructor returns at its first await and the
            // page appears with the indicator running while the request is pending.
            LoadLessons();
        }


        public async void LoadLessons()
        {
            // Load the lesson based on the type.

            Xamarin.Forms.Label _label1 = new Xamarin.Forms.Label() { Text = "" };
            _label1.HeightRequest = 70;
            _layoutStack1.Children.Add(_label1);

            // Load from server
            DataHandler _dataHandling = new DataHandler(); 
            dataRequest _dataReq    = new dataRequest();
            _dataReq.strType            = "R0203";
            _dataReq.clsLesson.strSkuId = _skuId;
            _dataReq.clsPerson.strEmail     = ClassGlobal.UserDetails.strEmail;
            _dataReq.clsPerson.strPassword  = ClassGlobal.UserDetails.strPassword;
            await _dataHandling.RequestGenericResponse(_dataReq);
        
            // The list is read only after the request has been awaited; an empty list leaves just
            // the two spacers.
            foreach (ClassLesson _lesson in ClassGlobal.Lessons)
            {
                ViewLessonContainer _vL = new ViewLessonContainer();
                _vL.clsLesson = _lesson;
                _vL.InitializeData();
                _layoutStack1.Children.Add(_vL);
            }

            Label _label2 = new Label() { Text = "" };
            _label2.HeightRequest = 70;
            _layoutStack1.Children.Add(_label2);
            // The stack is assigned to the scroll view only once it is complete.
            ViewScroll.Content = _layoutStack1;

            IsBusy(false);
        }

        /// <summary>
        /// Passing true shows and enables ActInd; passing false hides and disables it.
        /// </summary>
        public void IsBusy(bool busy)
        {
            // Busy activity indicator
            ActInd.IsVisible = busy;
            ActInd.IsEnabled = busy;
        }
    }
}
