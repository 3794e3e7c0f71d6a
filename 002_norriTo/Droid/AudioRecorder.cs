using System;
using System.IO;
using System.Threading.Tasks;
using Android.Media;
using PCLStorage;
using Xamarin.Forms;

[assembly: Dependency(typeof(norriTo.Droid.AudioRecorder))]
namespace norriTo.Droid
{
    /// <summary>
    /// Records into a file of the app's local folder named after the recording's uid, plays it back and
    /// uploads it with that uid.
    /// </summary>
    public class AudioRecorder : IAudioRecorder
    {
        MediaRecorder _recorder;
        MediaPlayer _player;
        string _strFilePath = "";
        string _strRecUid = "";

        public event EventHandler<bool> PlaybackIsOver;

        public void RecorderInitialize(ref dataRequest req)
        {
            _strRecUid = req.clsAudioRecording.strRecUid;
            _strFilePath = Path.Combine(FileSystem.Current.LocalStorage.Path, _strRecUid + ".wav");
            req.clsAudioRecording.strFilename = _strFilePath;
        }

        public void PlayerInitialize()
        {
            _player?.Release();
            _player = new MediaPlayer();
            _player.Completion += (sender, e) => PlaybackIsOver?.Invoke(this, true);
        }

        public bool RecordingStart()
        {
            _recorder = new MediaRecorder();
            _recorder.SetAudioSource(AudioSource.Mic);
            _recorder.SetOutputFormat(OutputFormat.Default);
            _recorder.SetAudioEncoder(AudioEncoder.Default);
            _recorder.SetOutputFile(_strFilePath);
            _recorder.Prepare();
            _recorder.Start();
            return true;
        }

        public bool RecordingStop()
        {
            _recorder.Stop();
            _recorder.Release();
            return true;
        }

        public bool PlayStart()
        {
            PlayerInitialize();
            _player.SetDataSource(_strFilePath);
            _player.Prepare();
            _player.Start();
            return true;
        }

        public bool PlayStop()
        {
            _player?.Stop();
            return true;
        }

        public string GetFilePath()
        {
            return _strFilePath;
        }

        public string GetFileName()
        {
            return Path.GetFileName(_strFilePath);
        }

        public void SetFilePathAndName(string strFilename)
        {
            _strFilePath = strFilename;
        }

        public byte[] GetFileContent(string strFilename)
        {
            return File.ReadAllBytes(strFilename);
        }

        public async Task<bool> UploadFileToServer(string strFilename)
        {
            using (var stream = new MemoryStream(GetFileContent(strFilename)))
            {
                return await new ClassUpload().UploadFileToServer(ClassGlobal.ServerInfo.GetCompleteHttpPath() + ClassGlobal.ServerInfo.strScriptUpload, GetFileName(), _strRecUid, stream);
            }
        }
    }
}
