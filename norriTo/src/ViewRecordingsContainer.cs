using System;
using Xamarin.Forms;
using System.Net.Http;

namespace norriTo
{
	/// <summary>
	/// Class ViewRecordingsContainer
	/// </summary>
	public partial class ViewRecordingsContainer : ContentView
	{
		/// <summary>
		/// Tracks what the play image shows; it is set true only on a tap and set false by a stop
		/// tap or when the player reports the end of playback.
		/// </summary>
		bool _boolPlayInProgress = false;

		/// <summary>
		/// _clsRecording
		/// </summary>
		public ClassRecording _clsRecording = new ClassRecording();

		/// <summary>
		/// _utils
		/// </summary>
		ClassUtils _utils = new ClassUtils();

		/// <summary>
		/// ViewRecordingsContainer
		/// </summary>
		/// <param name="clsRecording">clsRecording</param>
		public ViewRecordingsContainer(ClassRecording clsRecording)
		{
			//Set model
			_clsRecording = clsRecording;
			//Start initialization
			InitializeComponent();
			//Init data params
			InitializeData();
		}

		/// <summary>
		/// InitializeData
		/// </summary>
		public void InitializeData()
		{
			//Set play button image
			SetPlayButtonImage();

			//Set lesson name
			SetLessonName(_clsRecording.strDescShort);

			//Set recording date
			SetRecordingDate(_clsRecording.strRecordingDate);

			//Set user remark
			SetUserRemark(_clsRecording.strRemark);

			//Set slt comment
			SetSltComment(_clsRecording.strSltComment);

			//Set slt comment is new
			SetSltCommentIsNew(_clsRecording.boolIsNew);

			//Inits, uses the IAudioPlayer (Xamarin depending libraries)
			DependencyService.Get<IAudioPlayer>().PlayerInitialize();
			// The audio player is taken from the DependencyService each time, so every container
			// or page that runs this adds its own handler to the same PlaybackIsOver event, and no
			// handler is ever removed here.
			DependencyService.Get<IAudioPlayer>().PlaybackIsOver += OnPlaybackIsOver;
		}

		/// <summary>
		/// OnPlaybackIsOver
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void OnPlaybackIsOver(object sender, bool e)
		{
			//Handle log
			_utils.HandleLogMsg("ViewRecordingsContainer:OnPlaybackIsOver..." + _clsRecording.strUid, enuErrMsgType.Info);

			//Reset playback bool
			_boolPlayInProgress = false;

			//Update button play title
			SetPlayButtonImage();
		}

		/// <summary>
		/// SetLessonName
		/// </summary>
		/// <param name="strLessonName">string strLessonName</param>
		public void SetLessonName(String strLessonName)
		{   
			//Set name of the view cell
			lblLessonName.Text = strLessonName;
		}

		/// <summary>
		/// SetRecordingDate
		/// </summary>
		/// <param name="strRecordingDate">string strRecordingDate</param>
		public void SetRecordingDate(String strRecordingDate)
		{
			//Set recording date
			lblRecordingDate.Text = strRecordingDate;
		}

		/// <summary>
		/// SetUserRemark
		/// </summary>
		/// <param name="strUserRemark">string strUserRemark</param>
		public void SetUserRemark(String strUserRemark)
		{
			lblUserRemark.Text = strUserRemark;
		}

		/// <summary>
		/// SetSltComment
		/// </summary>
		/// <param name="strSltComment">string strSltComment</param>
		public void SetSltComment(String strSltComment)
		{
			lblSltComment.Text = strSltComment;
		}

		/// <summary>
		/// SetSltCommentIsNew
		/// </summary>
		/// <param name="boolSltCommentIsNew">bool boolSltCommentIsNew</param>
		public void SetSltCommentIsNew(Boolean boolSltCommentIsNew)
		{
			//Show new comment indicator
			if ( boolSltCommentIsNew == true )
			{
				// The indicator only shows for a recording whose boolIsNew flag is true, and
				// ClassRecording starts with that flag set true.
				imgSltCommentIsNew.IsVisible = true;
				// Returning here keeps the hide step below from running for a new comment.
				return;
			}

			//Hide new comment indicator
			imgSltCommentIsNew.IsVisible = false;
		}
		/// <summary>
		/// SetPlayButtonImage
		/// </summary>
		public void SetPlayButtonImage()
		{   
			//Update button play title
			switch (_boolPlayInProgress)
			{
				// Not playing shows the grey play image, so a tap on it starts playback.
				case false: 
					imgPlayback.Source = ImageSource.FromFile("btn_play_round_grey.png");
				break;

				// Playing shows the green pause image, so a tap on it stops playback.
				case true:
					imgPlayback.Source = ImageSource.FromFile("btn_pause_round_green.png");
				break;
			}
		}
				
		/// <summary>
		/// OnTapShowDetail
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">Events</param>
		public void OnTapShowDetail(object sender, EventArgs e)
		{
			//Navigate to the recording details
			Application.Current.MainPage = new PageRecordingDetail(_clsRecording);
		}
				
		/// <summary>
		/// OnTapTogglePlayback
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">Events</param>
		public void OnTapTogglePlayback(object sender, EventArgs e)
		{
			//Handle log
			_utils.HandleLogMsg("OnTapTogglePlayback tapped.", enuErrMsgType.Info);

			//Start playing ...
			if (_boolPlayInProgress == false)
			{
				//Init player with selected recording ...
				//Handle log
				_utils.HandleLogMsg("OnTapTogglePlayback tapped. Initialize URL in the player." + _clsRecording.strUrl, enuErrMsgType.Info);

				//Uses the IAudioPlayer (Xamarin depending libraries)
				DependencyService.Get<IAudioPlayer>().SetFilePathAndName(_clsRecording.strUrl);

				//Handle log
				_utils.HandleLogMsg("OnTapTogglePlayback tapped. Start playing." + _clsRecording.strUid, enuErrMsgType.Info);

				//Set playback bool
				_boolPlayInProgress = !_boolPlayInProgress;


				//Update button play title
				SetPlayButtonImage();


				//Start audio player
				DependencyService.Get<IAudioPlayer>().PlayStart();

				// Returning here keeps the stop branch below from running straight after the
				// start.
				return;
			}

			//Handle log
			_utils.HandleLogMsg("OnTapTogglePlayback tapped. Stop playing." + _clsRecording.strUid, enuErrMsgType.Info);

			//Set playback bool
			_boolPlayInProgress = !_boolPlayInProgress;


			//Update button play title
			SetPlayButtonImage();


			//Stop audio player
			DependencyService.Get<IAudioPlayer>().PlayStop();
		}
	}
}
