/*
 * Drives a single record/play image button through a small state machine of three flags: idle,
 * then recording, then recorded, after which taps toggle playback. Recording, playback, the file
 * path and the upload all go through the platform IAudioRecorder service, and the recorder reports
 * the natural end of playback through an event. InitializeData must run after clsLesson is
 * assigned, because it copies the lesson into the shared request and subscribes to that event.
 * Upload_Clicked sends the recorded file and then stores the request, carrying the editor text,
 * through DataHandler.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.DeviceInfo;

using norriTo.Resx;


namespace norriTo
{
  public partial class PageRecording : ContentPage
  {
    //------------------------------------------------
    ClassUtils _utils = new ClassUtils();
    DataHandler _dh = new DataHandler();
    /// <summary>
    /// The one request object shared by the recorder and storage; it carries the lesson, the user
    /// and the audio recording details.
    /// </summary>
    dataRequest _req = new dataRequest();
    /// <summary>
    /// Must be set before InitializeData, which copies its short description and the lesson itself
    /// into the request.
    /// </summary>
    public ClassLesson clsLesson = new ClassLesson();
    private bool _boolRecordingInProgress = false;
    /// <summary>
    /// Once true it is never cleared in this page, so a second recording cannot be made; later taps
    /// only start or stop playback.
    /// </summary>
    private bool _boolRecordingDone = false;
    private bool _boolPlayInProgress = false;
    //------------------------------------------------
    public PageRecording()
    {
      InitializeComponent();
    }
    //------------------------------------------------
    public void
    InitializeData()
    {
      lblLessonName.Text = clsLesson.strDescShort;
      //--------------------------------------------
      btnUpload.IsEnabled = false;
      // With all flags false this shows the grey record image.
      SetRecordingAndPlayButtonImage();
      //--------------------------------------------
      _req.clsLesson = clsLesson;
      // The person comes from the global user details at the time InitializeData runs.
      _req.clsPerson = ClassGlobal.UserDetails;
      //--------------------------------------------
      DependencyService.Get<IAudioRecorder>().PlaybackIsOver
          += OnPlaybackIsOver;
      
      txtEditor.BackgroundColor = ClassGlobal.colorEditorInput;
      txtEditor.Text = AppResources.Recording_txtEditor;
    }
    //------------------------------------------------
    void
    OnPlaybackIsOver(object sender, bool e)
    {
      _utils.HandleLogMsg("PageRecording:OnPlaybackIsOver..."
                          + clsLesson.intOrder.ToString(),
                          enuErrMsgType.Info);
      // Clearing the flag when playback ends by itself makes the next tap start playing again
      // instead of issuing a stop.
      _boolPlayInProgress = false;
      SetRecordingAndPlayButtonImage(); 
    }
    //------------------------------------------------
    public void
    SetRecordingAndPlayButtonImage()
    {

      // Image choice: not done and not recording gives grey record, recording gives red, done and
      // idle gives green play, done and playing gives green pause.
      if (_boolRecordingDone == false)
      {
        //----------------------------------------------
        if (_boolRecordingInProgress == false)
          imgButtonRecording.Source =
            ImageSource.FromFile("btn_record_round_grey.png");
        //----------------------------------------------
        if (_boolRecordingInProgress == true)
          imgButtonRecording.Source =
            ImageSource.FromFile("btn_record_round_red.png");
      }
      //------------------------------------------------
      if (_boolRecordingDone == true)
      {
        //----------------------------------------------
        if (_boolPlayInProgress == false)
          imgButtonRecording.Source =
            ImageSource.FromFile("btn_play_round_green.png");
        //----------------------------------------------
        if (_boolPlayInProgress == true)
          imgButtonRecording.Source =
            ImageSource.FromFile("btn_pause_round_green.png");
      }
    }
    //---------------------------------------------
    void 
    OnTapRecordImage(object sender, EventArgs e)
    {
      _utils.HandleLogMsg("OnTapRecordImage tapped..." + clsLesson.intOrder.ToString(), enuErrMsgType.Info);
      // current state: no recording has been made yet.
      if (_boolRecordingDone == false)
      {
        _utils.HandleLogMsg("OnTapRecordImage tapped. No recording was done until now.", enuErrMsgType.Info);
        //--------------------------------------------
        if (_boolRecordingInProgress == false)
        {
          // toggle state
          _boolRecordingInProgress = !_boolRecordingInProgress;

          SetRecordingAndPlayButtonImage();
          // A fresh GUID is set before RecorderInitialize so the recorder sees the new uid;
          // passing by ref lets it replace _req.
          _req.clsAudioRecording.strRecUid = Guid.NewGuid().ToString();
          DependencyService.Get<IAudioRecorder>().RecorderInitialize(ref _req);
          _utils.HandleLogMsg("OnTapRecordImage tapped. Start recording." + clsLesson.intOrder.ToString(), enuErrMsgType.Info);
          // Upload stays off while recording, so a half-written file cannot be sent.
          btnUpload.IsEnabled = false;
          DependencyService.Get<IAudioRecorder>().RecordingStart();

          return;
        }
        else
        {
          _utils.HandleLogMsg("OnTapRecordImage tapped. Stop recording." + clsLesson.intOrder.ToString(), enuErrMsgType.Info);
          // toggle state
          _boolRecordingInProgress = !_boolRecordingInProgress;
          // Setting this routes every later tap into the playback branch.
          _boolRecordingDone = true;
          //-------------------------
          DependencyService.Get<IAudioRecorder>().RecordingStop();
          //-------------------------
          SetRecordingAndPlayButtonImage();
          //-------------------------
          btnUpload.IsEnabled = true;
        }
      }
      else
      {
        _utils.HandleLogMsg("OnTapRecordImage tapped. Recording was allready done.", enuErrMsgType.Info);
        //--------------------------------------------
        if (_boolPlayInProgress == false)
        {
          _utils.HandleLogMsg("OnTapRecordImage tapped. Start playing." + clsLesson.intOrder.ToString(), enuErrMsgType.Info);
          // toggle state
          _boolPlayInProgress = !_boolPlayInProgress;
          //-------------------------
          SetRecordingAndPlayButtonImage();
          // The flag and image switch before PlayStart, so OnPlaybackIsOver can later reset them.
          DependencyService.Get<IAudioRecorder>().PlayStart();
        }
        else
        {
          _utils.HandleLogMsg("OnTapRecordImage tapped. Stop playing." + clsLesson.intOrder.ToString(), enuErrMsgType.Info);
          // toggle state
          _boolPlayInProgress = !_boolPlayInProgress;
          //-------------------------
          SetRecordingAndPlayButtonImage();
          DependencyService.Get<IAudioRecorder>().PlayStop();
        }
      }
    }
    //------------------------------------------------
    void
    Handle_Completed(object sender, EventArgs e)
    {
      _utils.HandleLogMsg("Handle_Completed tapped..." + clsLesson.intOrder.ToString(), enuErrMsgType.Info);
    }
    //------------------------------------------------
    async void
    Upload_Clicked(object sender, EventArgs e)
    {
      _utils.HandleLogMsg("Upload_Clicked tapped..." + clsLesson.intOrder.ToString(), enuErrMsgType.Info);

      // The indicator and the disabled button keep a second upload from starting while the awaits
      // run.
      IsBusy(true);
      btnUpload.IsEnabled = false;

      // 1. get local file
      var filepath = DependencyService.Get<IAudioRecorder>().GetFilePath();

      // 2. upload file to server
      _req.clsAudioRecording.strRemark = txtEditor.Text;
      // The remark is copied from the editor first, and the store call below runs only after this
      // upload finishes.
      await DependencyService.Get<IAudioRecorder>().UploadFileToServer(filepath);

      // 3. store 
      await _dh.StoreAudioRecording(_req);

      _utils.HandleLogMsg("Upload_Clicked is done...", enuErrMsgType.Info);
      IsBusy(false);

    }
    //------------------------------------------------
    public void
    IsBusy(bool busy)
    {
      // Visibility and enabled state are always set together from the same flag.
      ActInd.IsVisible = busy;
      ActInd.IsEnabled = busy;
    }
  } // class
} // ns
