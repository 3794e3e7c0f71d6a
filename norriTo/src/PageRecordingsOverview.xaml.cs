/*
 * Shows the recordings of one lesson. The constructor stores the lesson, shows the busy indicator
 * and starts loading without awaiting it. Loading sends request R0311 with the stored login and
 * the lesson uid, then builds a ViewRecordingsContainer for each entry in ClassGlobal.Recordings
 * between two 70-unit spacers. Finally it sets the finished stack as the scroll view's content and
 * hides the indicator.
 */
using System;
using Xamarin.Forms;
using norriTo.Resx;
namespace norriTo
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generated code.")]
	public partial class PageRecordingsOverview : ContentPage
	{
        ClassUtils _utils = new ClassUtils();
        /// <summary>
        /// Built off-screen and attached to ViewScroll only after all rows are added, replacing the
        /// scroll view's previous content.
        /// </summary>
        StackLayout _layoutStack1 = new StackLayout();
        ClassLesson _clsLesson = new ClassLesson();
		public PageRecordingsOverview (ClassLesson clsLesson)
		{
            _clsLesson = clsLesson;
			InitializeComponent ();
            IsBusy(true);
            LoadRecordings();
		}

        public async void LoadRecordings()
        {
            var _fieldEmpty = new Label()
            {
                Text = "",
                HeightRequest = 70
            };
            _layoutStack1.Children.Add(_fieldEmpty);

            DataHandler _dh = new DataHandler();
            dataRequest _req = new dataRequest();

            _req.strType = "R0311";
            _req.clsPerson.strEmail = ClassGlobal.UserDetails.strEmail;
            _req.clsPerson.strPassword = ClassGlobal.UserDetails.strPassword;
            _req.clsLesson.strUid = _clsLesson.strUid;
            await _dh.RequestGenericResponse(_req);

            foreach (ClassRecording clsRecording in ClassGlobal.Recordings)
            {
                ViewRecordingsContainer _recordingsContainer = new ViewRecordingsContainer(clsRecording);
                // InitializeData runs before the container is added, so each row is already filled
                // when it joins the stack.
                _recordingsContainer.InitializeData();
                _layoutStack1.Children.Add(_recordingsContainer);
            }

            var _fieldEmptyButton = new Label()
            {
                Text = "",
                HeightRequest = 70
            };
            _layoutStack1.Children.Add(_fieldEmptyButton);

            ViewScroll.Content = _layoutStack1;
            IsBusy(false);
        }
        public void IsBusy(bool busy)
        {
            ActInd.IsVisible = busy;
            ActInd.IsEnabled = busy;
        }
    }
}
