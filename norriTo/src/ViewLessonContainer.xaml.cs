/*
 * Shows one lesson as a tappable row and routes taps to the lesson's detail, video, recording,
 * recordings overview and chat pages by replacing Application.Current.MainPage. clsLesson must be
 * assigned before InitializeData fills the view and before any tap arrives. Most handlers return
 * early while the lesson is locked, and several also require a trainer uid in
 * ClassGlobal.UserDetails. The stopwatch tap starts or ends the shared ClassGlobal.Exercise, which
 * belongs to one lesson at a time, so every container compares its own uid against it to decide
 * its stopwatch icon.
 */
using System;
using Xamarin.Forms;
using Acr.UserDialogs;
using norriTo.Resx;

namespace norriTo
{
	public partial class ViewLessonContainer : ContentView
	{
		ClassUtils _utils = new ClassUtils();
		ClassInAppPurchaseUtils _iapu = new ClassInAppPurchaseUtils();

		/// <summary>
		/// Replaced by the caller; the default instance is locked, so taps do nothing until real
		/// data is set.
		/// </summary>
		public ClassLesson clsLesson = new ClassLesson();

		public ViewLessonContainer()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Copies the lesson's fields into the view controls and then picks the stopwatch icon from
		/// the shared exercise state.
		/// </summary>
		public async void InitializeData()
		{
			imgPreview.Source = clsLesson.imgPreview.Source;
			lblLessonName.Text = clsLesson.strDescShort;
            lblLastDoneDate.Text = clsLesson.strLastDone;

            // lesson detail image depending on purchase status
            imgLessonDetail.Source = ImageSource.FromFile("shoppingcart_black_35x35.png");
            foreach (ClassPurchasedItem p in ClassGlobal.PurchasedItem)
            {
                if (p.strSku.ToString().Equals(clsLesson.strSkuId))
                {
                    if (p.boolPurchaseWasValid)
                    {
                        imgLessonDetail.Source = ImageSource.FromFile("info64.png");
                    }
                    else
                    {
                        imgLessonDetail.Source = ImageSource.FromFile("shoppingcart_black_35x35.png");
                    }
                }
            }
            imgLessonDetail.Source = ImageSource.FromFile("info64.png");

            // The active and locked indicators are always shown or hidden together, following the
            // lock flag.
            if (clsLesson.boolIsLocked == false)
			{
				isActive.IsVisible = false;
				isLocked.IsVisible = false;
			}
			else
			{
				isActive.IsVisible = true;
				isLocked.IsVisible = true;
			}

            // Ratings 0 to 5 map to their own images; any other value, negative or above 5, falls
            // back to the zero image.
            switch (clsLesson.intRating)
            {
                case 0:
                    imgRating.Source = ImageSource.FromFile("rating_zero.png");
                    break;
                case 1:
                    imgRating.Source = ImageSource.FromFile("rating_one.png");
                    break;
                case 2:
                    imgRating.Source = ImageSource.FromFile("rating_two.png");
                    break;
                case 3:
                    imgRating.Source = ImageSource.FromFile("rating_three.png");
                    break;
                case 4:
                    imgRating.Source = ImageSource.FromFile("rating_four.png");
                    break;
                case 5:
                    imgRating.Source = ImageSource.FromFile("rating_five.png");
                    break;
                default:
                    imgRating.Source = ImageSource.FromFile("rating_zero.png");
                    break;
            }

			// The red playlist icon marks a lesson with a new comment; otherwise the black one is
			// used.
			if (clsLesson.boolHasNewComment == false)
			{
				imgRecordingsOverview.Source = ImageSource.FromFile("play_list_black_60.png");
			}
			else
			{
				imgRecordingsOverview.Source = ImageSource.FromFile("play_list_red_60.png");
			}

			DisplayExerciseButton();
		}

        /// <summary>
        /// Locked lessons ignore the tap; otherwise the detail page replaces the whole main page
        /// instead of being pushed onto a stack.
        /// </summary>
        public void OnTapDetailImage(object sender, EventArgs args)
        {
			if (clsLesson.boolIsLocked)
			{
				return;
			}

            _utils.HandleLogMsg("OnTapDetailImage Touched Start..." + clsLesson.intOrder.ToString(), enuErrMsgType.Info);
            PageLessonDetail pageLesson = new PageLessonDetail(clsLesson);
            Application.Current.MainPage = pageLesson;
            _utils.HandleLogMsg("OnTapDetailImage Touched End..." + clsLesson.intOrder.ToString(), enuErrMsgType.Info);
        }

		public async void OnTapPlayVideoImage(object sender, EventArgs args)
		{
			if (clsLesson.boolIsLocked)
			{
				return;
			}
			
			_utils.HandleLogMsg("OnTapPlayVideoImage Touched Start..." + clsLesson.intOrder.ToString(), enuErrMsgType.Info);

            Application.Current.MainPage = new PageVideoPlayback(clsLesson);

            _utils.HandleLogMsg("OnTapPlayVideoImage Touched End..." + clsLesson.intOrder.ToString(), enuErrMsgType.Info);
        }

		public void OnTapMicrophoneImage(object sender, EventArgs args)
		{
			if (clsLesson.boolIsLocked)
			{
				return;
			}

			// Users without a trainer uid get an info alert instead of the recording page; the
			// alert is not awaited, so the handler returns at once.
			if(String.IsNullOrEmpty(ClassGlobal.UserDetails.strTrainerUid))
			{
				UserDialogs.Instance.AlertAsync(new AlertConfig()
					.SetTitle(AppResources.Alert_Info)
					.SetOkText(AppResources.Alert_Ok)
					.SetMessage(AppResources.Alert_OnlyWithSlt));
				return;
			}

			_utils.HandleLogMsg ("OnTapMicrophoneImage Touched Start..." + clsLesson.intOrder.ToString(), enuErrMsgType.Info);

			// The lesson is assigned before the page becomes the main page, and InitializeData
			// runs only after that, so it can use the lesson.
			PageRecording page = new PageRecording ();
			page.clsLesson = clsLesson;

			Application.Current.MainPage = page;
			page.InitializeData ();

			_utils.HandleLogMsg ("OnTapMicrophoneImage Touched End..." + clsLesson.intOrder.ToString(), enuErrMsgType.Info);
		}

        public void OnTapRecordingsImage(object sender, EventArgs args)
        {
			if (clsLesson.boolIsLocked)
			{
				return;
			}

			if (String.IsNullOrEmpty(ClassGlobal.UserDetails.strTrainerUid))
			{
				UserDialogs.Instance.AlertAsync(new AlertConfig()
					.SetTitle(AppResources.Alert_Info)
					.SetOkText(AppResources.Alert_Ok)
					.SetMessage(AppResources.Alert_OnlyWithSlt));
				return;
			}
			
			_utils.HandleLogMsg("OnTapRecordingsImage Touched Start..." + clsLesson.intOrder.ToString(), enuErrMsgType.Info);

            PageRecordingsOverview page = new PageRecordingsOverview(clsLesson);

            Application.Current.MainPage = page;

            _utils.HandleLogMsg("OnTapRecordingsImage Touched End..." + clsLesson.intOrder.ToString(), enuErrMsgType.Info);
        }

		/// <summary>
		/// Acts as a start/stop toggle for the exercise of this lesson. With no exercise in
		/// progress a new one is created for this lesson and the first homework; if the one in
		/// progress belongs to this lesson it is closed and sent; if it belongs to another lesson
		/// nothing changes.
		/// </summary>
		public async void OnTapStopwatchImage(object sender, EventArgs args)
		{
			if (clsLesson.boolIsLocked)
			{
				return;
			}
			
			// only for users with a trainer
			if (String.IsNullOrEmpty(ClassGlobal.UserDetails.strTrainerUid))
			{
				UserDialogs.Instance.AlertAsync(new AlertConfig()
					.SetTitle(AppResources.Alert_Info)
					.SetOkText(AppResources.Alert_Ok)
					.SetMessage(AppResources.Alert_OnlyWithSlt));
				return;
			}

			// check if there is a homework
			if (ClassGlobal.Homework.Count == 0) 
			{
				UserDialogs.Instance.AlertAsync(new AlertConfig()
					.SetTitle(AppResources.Alert_Info)
					.SetOkText(AppResources.Alert_Ok)
					.SetMessage(AppResources.Alert_NoHomework));
				return;
			}

			_utils.HandleLogMsg("OnTapStopwatchImage Touched Start..." + clsLesson.intOrder.ToString(), enuErrMsgType.Info);

			// Starting replaces the shared exercise with a new one under a fresh Guid uid, linked
			// to this lesson.
			if (ClassGlobal.Exercise.boolInProgress == false) 
			{
				// exercise starts
				ClassGlobal.Exercise = new ClassExercise ();
				ClassGlobal.Exercise.strUid = Guid.NewGuid().ToString();
				ClassGlobal.Exercise.strLessonUid = clsLesson.strUid;
				// HomeworkUid currently hard coded to the first entry
				ClassGlobal.Exercise.strHomeworkUid = ClassGlobal.Homework [0].strUid;
			} 
			else if (ClassGlobal.Exercise.strLessonUid.Equals(clsLesson.strUid)) 
			{
				// exercise ends
				ClassGlobal.Exercise.dateTo = DateTime.Now;

				// The finished exercise, including its end time, is sent in a request of type
				// R0932 and awaited before the homework counter is raised.
				DataHandler dataHandler = new DataHandler ();
				dataRequest request = new dataRequest ();
				request.strType = "R0932";
				request.clsExercise = ClassGlobal.Exercise;

				await dataHandler.RequestGenericResponse (request);

				// increase counter on HW, too
				ClassGlobal.Homework [0].intNumOfEx++;

			} 
			else 
			{
				// Another lesson's exercise is running, so neither its flag nor the icon is
				// touched.
				return;
			}

			// toggle flag of exercise
			ClassGlobal.Exercise.boolInProgress = !ClassGlobal.Exercise.boolInProgress;

			// display button
			DisplayExerciseButton ();

			_utils.HandleLogMsg("OnTapStopwatchImage Touched End..." + clsLesson.intOrder.ToString(), enuErrMsgType.Info);
		}

		/// <summary>
		/// Unlike the other handlers, the chat opens even for a locked lesson; only the trainer uid
		/// is required.
		/// </summary>
		public void OnTapChatImage (object sender, EventArgs e)
		{
			if(String.IsNullOrEmpty(ClassGlobal.UserDetails.strTrainerUid))
			{
				UserDialogs.Instance.AlertAsync(new AlertConfig()
					.SetTitle(AppResources.Alert_Info)
					.SetOkText(AppResources.Alert_Ok)
					.SetMessage(AppResources.Alert_OnlyWithSlt));
				return;
			}

			// A trainer gets the session list for this lesson, while a trainee chats directly with
			// the trainer stored in the user details.
			if (ClassGlobal.UserDetails.boolIsTrainer) 
			{
				Application.Current.MainPage = new PageChatSessions (clsLesson.strDescShort);
			} 
			else 
			{
				Application.Current.MainPage = new PageChat (ClassGlobal.UserDetails.strTrainerUid, clsLesson.strDescShort);
			}
		}

		/// <summary>
		/// The started icon appears only in the container whose lesson owns the running exercise;
		/// every other container shows the idle icon, even while an exercise is running elsewhere.
		/// </summary>
		public void DisplayExerciseButton ()
		{
			// if there is an ongoing exercise for this lesson show different icon
			if (ClassGlobal.Exercise.boolInProgress && ClassGlobal.Exercise.strLessonUid.Equals(clsLesson.strUid)) 
			{
				imgStopwatch.Source = ImageSource.FromFile ("stopwatch_started_60x60.png");
			}
			else
			{
				imgStopwatch.Source = ImageSource.FromFile ("stopwatch_60x60.png");
			}
		}
	}
}
