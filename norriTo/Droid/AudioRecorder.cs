/*
 * Extends AudioPlayer with a MediaRecorder that writes to the player's own file path, so the same
 * file can be recorded, played back with PlayStart and uploaded. RecorderInitialize has to run
 * first, because it fixes the uid and path that recording, playback and upload all use.
 */
using System.IO;
using System.Threading.Tasks;
using Android.Media;
using PCLStorage;
using Xamarin.Forms;

[assembly: Dependency(typeof(norriTo.Droid.AudioRecorder))]
namespace norriTo.Droid
{
    /// <summary>
    /// Records into a file of the app's local folder named after the recording's uid, plays it back as
    /// the AudioPlayer does and uploads it with that uid.
    /// </summary>
    public class AudioRecorder : AudioPlayer, IAudioRecorder
    {
        MediaRecorder _recorder;
        string _strRecUid = "";

        public void RecorderInitialize(ref dataRequest req)
        {
            _strRecUid = req.clsAudioRecording.strRecUid;
            SetFilePathAndName(Path.Combine(FileSystem.Current.LocalStorage.Path, _strRecUid + ".wav"));
            // Writes the full path back into the request so the caller learns where the file
            // lands. For example, uid abc gives abc.wav in the local storage folder.
            req.clsAudioRecording.strFilename = GetFilePath();
        }

        public bool RecordingStart()
        {
            // Each recording gets a new recorder, and RecordingStop is what stops and releases it.
            _recorder = new MediaRecorder();
            _recorder.SetAudioSource(AudioSource.Mic);
            _recorder.SetOutputFormat(OutputFormat.Default);
            _recorder.SetAudioEncoder(AudioEncoder.Default);
            _recorder.SetOutputFile(GetFilePath());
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

        public async Task<bool> UploadFileToServer(string strFilename)
        {
            using (var stream = new MemoryStream(GetFileContent(strFilename)))
            {
                // The bytes come from strFilename, but the name sent is that of the path set by
                // RecorderInitialize, and the uid is sent with it. The URL is the server path
                // followed by the upload script, joined by plain concatenation.
                return await new ClassUpload().UploadFileToServer(ClassGlobal.ServerInfo.GetCompleteHttpPath() + ClassGlobal.ServerInfo.strScriptUpload, GetFileName(), _strRecUid, stream);
            }
        }
    }
}
