/*
 * Audio contract that adds recording and asynchronous server upload to playback, file path and
 * name access, and the end-of-playback event.
 */
using System;
using System.Threading.Tasks;

namespace norriTo
{
    public interface IAudioRecorder
    {
        event EventHandler<bool> PlaybackIsOver;
        /// <summary>
        /// The request is passed by ref, so an implementation can change or replace the caller's
        /// request.
        /// </summary>
        void RecorderInitialize(ref dataRequest req);
        void PlayerInitialize();
        bool RecordingStart();
        bool RecordingStop();
        bool PlayStart();
        bool PlayStop();
        string GetFilePath();
        string GetFileName();
        void   SetFilePathAndName(string strFilename);
        byte[] GetFileContent(string strFilename);
        Task<bool> UploadFileToServer(string strFilename);
    }
}
