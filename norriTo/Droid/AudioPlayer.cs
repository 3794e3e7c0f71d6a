/*
 * Wraps one MediaPlayer that is rebuilt for every playback. PlayStart releases the previous
 * player, creates a fresh one, loads the path last given to SetFilePathAndName and plays it. When
 * the player completes, it raises PlaybackIsOver(true).
 */
using System;
using System.IO;
using Android.Media;
using Xamarin.Forms;

[assembly: Dependency(typeof(norriTo.Droid.AudioPlayer))]
namespace norriTo.Droid
{
    /// <summary>
    /// Plays a file or URL through the platform's MediaPlayer; PlaybackIsOver comes at its end.
    /// </summary>
    public class AudioPlayer : IAudioPlayer
    {
        MediaPlayer _player;
        string _strFilePath = "";

        public event EventHandler<bool> PlaybackIsOver;

        public void PlayerInitialize()
        {
            _player?.Release();
            _player = new MediaPlayer();
            // The event's sender is this AudioPlayer, not the MediaPlayer, and its value is always
            // true.
            _player.Completion += (sender, e) => PlaybackIsOver?.Invoke(this, true);
        }

        public bool PlayStart()
        {
            PlayerInitialize();
            // An empty path, the initial value, fails here. Prepare is the blocking variant, so
            // PlayStart returns only once the source is ready. Failures surface as exceptions,
            // since the result is always true.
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
    }
}
