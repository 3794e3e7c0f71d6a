/*
 * Reacts when a native media player finishes playback by rewinding it to the start and reporting
 * the result on the shared element. A looping element restarts playback and becomes Playing, any
 * other becomes Stopped, and an exception from these calls sets Failed.
 */
using System;
using Android.Media;
using Android.Widget;

namespace Valsavan
{
    public class VideoCompletion : Java.Lang.Object, MediaPlayer.IOnCompletionListener
    {
        private readonly VideoView VideoView;

        public VideoCompletion(VideoView videoView)
        {
            this.VideoView = videoView;
        }

        public void OnCompletion(MediaPlayer mediaPlayer)
        {
            try
            {
                mediaPlayer.Pause();
                mediaPlayer.SeekTo(0);

                // Because the player is paused and rewound first, a loop restart begins at
                // position zero and a stopped player replays from the start.
                if (this.VideoView.LoopPlay)
                {
                    try
                    {
                        mediaPlayer.Start();
                        this.VideoView.SetVideoState(VideoStateType.Playing);
                    }
                    catch
                    {
                        this.VideoView.SetVideoState(VideoStateType.Failed);
                    }
                }
                else
                {
                    this.VideoView.SetVideoState(VideoStateType.Stopped);
                }
            }
            catch
            {
                this.VideoView.SetVideoState(VideoStateType.Failed);
            }
        }
    }
}
