using System;
using Android.Media;
using Android.Widget;

namespace Valsavan
{
    /// <summary>
    /// Keeps the native MediaPlayer once it is prepared, so that volume can be applied later.
    /// MediaPlayer stays null until OnPrepared runs, which applies the element's volume.
    /// </summary>
    public class VideoPreparation : Java.Lang.Object, MediaPlayer.IOnPreparedListener
    {
        private readonly VideoView VideoView;
        public MediaPlayer MediaPlayer { get; private set; }

        public VideoPreparation(VideoView videoView)
        {
            this.VideoView = videoView;
        }

        public void OnPrepared(MediaPlayer mediaPlayer)
        {
            this.MediaPlayer = mediaPlayer;
            // Looping is copied here only when the player is prepared; later LoopPlay changes are
            // read by VideoCompletion.
            this.MediaPlayer.Looping = this.VideoView.LoopPlay;
            VideoRenderer.SetVolume(this.VideoView, this);
        }
    }
}
