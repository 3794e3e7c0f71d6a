/*
 * Audio playback contract covering start and stop, file path and name access, raw file bytes, and
 * an end-of-playback event.
 */
using System;

namespace norriTo
{
    public interface IAudioPlayer
    {
        event EventHandler<bool> PlaybackIsOver;
        void PlayerInitialize();
        bool PlayStart();
        bool PlayStop();
        string GetFilePath();
        string GetFileName();
        void SetFilePathAndName(string strFilename);
        byte[] GetFileContent(string strFilename);
    }
}
