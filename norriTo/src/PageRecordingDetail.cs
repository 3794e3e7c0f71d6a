using System;
using Xamarin.Forms;
using System.Net.Http;

namespace norriTo
{
	/// <summary>
	/// Class PageRecordingDetail
	/// </summary>
	public partial class PageRecordingDetail : ContentPage
	{   
		/// <summary>
		/// _boolPlayInProgress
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
		/// PageRecordingDetail
		/// </summary>
		/// <param name="clsRecording">clsRecording</param>
		public PageRecordingDetail(ClassRecording clsRecording)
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


			//Inits, uses the IAudioPlayer (Xamarin depending libraries)
			DependencyService.Get<IAudioPlayer>().PlayerInitialize();
			// The handler resets the play flag and image when playback ends, so the button goes
			// back to play without a tap.
			DependencyService.Get<IAudioPlayer>().PlaybackIsOver += OnPlaybackIsOver;

			//Update slt comment read
			UpdateSltCommentRead();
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
			// The remark comes straight from the model, and its default there is the empty string.
			lblUserRemark.Text = strUserRemark;
		}

		/// <summary>
		/// SetSltComment
		/// </summary>
		/// <param name="strSltComment">string strSltComment</param>
		public void SetSltComment(String strSltComment)
		{
			// The comment text comes from the model as it stands, even where no comment has been
			// written yet.
			lblSltComment.Text = strSltComment;
		}

		/// <summary>
		/// SetPlayButtonImage
		/// </summary>
		public void SetPlayButtonImage()
		{   
			//Update button play title
			switch (_boolPlayInProgress)
			{
				// Same image choice as in the list container, so a recording looks the same in
				// both views.
				case false: 
					imgPlayback.Source = ImageSource.FromFile("btn_play_round_grey.png");
				break;

				case true:
					imgPlayback.Source = ImageSource.FromFile("btn_pause_round_green.png");
				break;
			}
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

		/// <summary>
		/// UpdateSltCommentRead
		/// </summary>
		public async void UpdateSltCommentRead()
		{   
			//Data handler
			DataHandler dh = new DataHandler();

			//Init
			dataRequest request = new dataRequest();

			//Set type
			request.strType = "R0331";

			//Init clsPerson in request
			request.clsPerson.strEmail = ClassGlobal.UserDetails.strEmail;
			// Every request sends the stored email and password, so the server can check who marks
			// the comment as read.
			request.clsPerson.strPassword = ClassGlobal.UserDetails.strPassword;

			//Init clsRecording in request
			request.clsRecording.strUid = _clsRecording.strUid;

			//Mark slt comment as read via cloud service
			await dh.RequestGenericResponse(request);
		}
	}
}
