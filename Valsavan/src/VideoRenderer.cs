/*
 * Renders the cross-platform video element on Android as a full-size frame layout that wraps a
 * native video view. For a new element it attaches preparation and completion listeners, applies
 * each element property, loads the source, and gives the element start, pause and stop callbacks
 * that drive the native view and update the video state. Later property changes are routed by name
 * to the matching apply method. When an element is replaced, its listeners, property handler and
 * callbacks are detached first, so the shared native view only reports to the current element.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Media;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Valsavan.VideoView), typeof(Valsavan.VideoRenderer))]
namespace Valsavan
{
    public partial class VideoRenderer : ViewRenderer<VideoView, FrameLayout>
    {
        /// <summary>
        /// Holds the exact delegate subscribed to the current element so it can be unsubscribed
        /// when that element is replaced, because a new lambda would not match it.
        /// </summary>
        private PropertyChangedEventHandler elementPropertyChanged;

        protected override async void OnElementChanged(ElementChangedEventArgs<VideoView> e)
        {
            base.OnElementChanged(e);

            // The native control is built only once; later element changes reuse it and only swap
            // listeners and callbacks.
            if (this.Control == null)
            {
                var nativeVideoViewWrapper = new FrameLayout(this.Context);
                nativeVideoViewWrapper.LayoutParameters = new FrameLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent)
                {
                    Gravity = GravityFlags.Fill
                };

                var nativeVideoView = new Android.Widget.VideoView(this.Context);
                nativeVideoView.LayoutParameters = new FrameLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent)
                {
                    Gravity = GravityFlags.Center
                };

                // Both blocks below find the native view as child 0 of this wrapper, so it has to
                // stay the first child.
                nativeVideoViewWrapper.AddView(nativeVideoView);

                this.SetNativeControl(nativeVideoViewWrapper);
            }

            // Cleanup runs before the new element is wired up, so listeners and callbacks holding
            // the old element no longer touch the shared native view.
            if (e.OldElement != null)
            {
                var element = e.OldElement;
                var nativeVideoView = (Android.Widget.VideoView)this.Control.GetChildAt(0);
                nativeVideoView.SetOnPreparedListener(null);
                nativeVideoView.SetOnCompletionListener(null);
                element.PropertyChanged -= this.elementPropertyChanged;
                element.SetStartAction(null);
                element.SetPauseAction(null);
                element.SetStopAction(null);
            }

            if (e.NewElement != null)
            {
                var videoView = e.NewElement;
                var nativeVideoView = (Android.Widget.VideoView)this.Control.GetChildAt(0);
                var videoPreparation = new VideoPreparation(videoView);

                nativeVideoView.SetOnPreparedListener(videoPreparation);

                var videoCompletion = new VideoCompletion(videoView);

                nativeVideoView.SetOnCompletionListener(videoCompletion);

                // Each new element starts from Initialized, so the ApplyAutoPlay call just below
                // only starts playback if the state has become Prepared or Stopped by then.
                videoView.SetVideoState(VideoStateType.Initialized);

                ApplyAutoPlay(videoView, nativeVideoView);
                ApplyFullScreen(videoView, nativeVideoView);
                ApplyLoopPlay(videoView, videoPreparation);
                ApplyMuted(videoView, videoPreparation);
                ApplyShowController(videoView, nativeVideoView);
                // Volume is applied after the source because it needs the prepared MediaPlayer.
                // Before preparation SetVolume does nothing; VideoPreparation applies it then.
                await ApplySource(videoView, nativeVideoView);
                ApplyVolume(videoView, videoPreparation);

                // Start calls the native Start and marks Playing whatever the current state is; an
                // exception marks Failed.
                videoView.SetStartAction(() =>
                {
                    try
                    {
                        nativeVideoView.Start();
                        videoView.SetVideoState(VideoStateType.Playing);
                    }
                    catch
                    {
                        videoView.SetVideoState(VideoStateType.Failed);
                    }
                });

                // Pause works as a toggle: Playing pauses, Paused resumes, and any other state is
                // left as it is.
                videoView.SetPauseAction(() =>
                {
                    try
                    {
                        if (videoView.VideoState == VideoStateType.Playing)
                        {
                            nativeVideoView.Pause();
                            videoView.SetVideoState(VideoStateType.Paused);
                        }
                        else if (videoView.VideoState == VideoStateType.Paused)
                        {
                            nativeVideoView.Start();
                            videoView.SetVideoState(VideoStateType.Playing);
                        }
                    }
                    catch
                    {
                        videoView.SetVideoState(VideoStateType.Failed);
                    }
                });

                // Stop matches the non-looping completion path: pause, then rewind to zero, so the
                // next start plays from the beginning.
                videoView.SetStopAction(() =>
                {
                    try
                    {
                        nativeVideoView.Pause();
                        nativeVideoView.SeekTo(0);
                        videoView.SetVideoState(VideoStateType.Stopped);
                    }
                    catch
                    {
                        videoView.SetVideoState(VideoStateType.Failed);
                    }
                });

                // Property names are matched as literal strings, and a name not listed here is
                // ignored.
                this.elementPropertyChanged = async (sender, eventArgs) =>
                {
                    switch (eventArgs.PropertyName)
                    {
                        case "AutoPlay":
                            ApplyAutoPlay(videoView, nativeVideoView);
                            break;
                        case "FullScreen":
                            ApplyFullScreen(videoView, nativeVideoView);
                            break;
                        case "LoopPlay":
                            ApplyLoopPlay(videoView, videoPreparation);
                            break;
                        case "Muted":
                            ApplyMuted(videoView, videoPreparation);
                            break;
                        case "ShowController":
                            ApplyShowController(videoView, nativeVideoView);
                            break;
                        case "Source":
                            // The handler hands control back to its caller at this await, so
                            // further property changes can be handled while the source is still
                            // loading.
                            await ApplySource(videoView, nativeVideoView);
                            break;
                        case "Volume":
                            ApplyVolume(videoView, videoPreparation);
                            break;
                    }
                };
                videoView.PropertyChanged += this.elementPropertyChanged;
            }
        }

        private static void ApplyAutoPlay(VideoView videoView, Android.Widget.VideoView nativeView)
        {
            // Playback starts only when AutoPlay is true and the state is Prepared or Stopped; in
            // any other state this does nothing, and a failed start marks Failed.
            if (videoView.AutoPlay && (videoView.VideoState == VideoStateType.Prepared || videoView.VideoState == VideoStateType.Stopped))
            {
                try
                {
                    nativeView.Start();
                    videoView.SetVideoState(VideoStateType.Playing);
                }
                catch
                {
                    videoView.SetVideoState(VideoStateType.Failed);
                }
            }
        }
        private static void ApplyFullScreen(VideoView videoView, Android.Widget.VideoView nativeView)
        {
            // FitsSystemWindows is set to the inverse of FullScreen, so in full screen the view
            // does not inset itself for system bars.
            nativeView.SetFitsSystemWindows(!videoView.FullScreen);
        }
        private static void ApplyLoopPlay(VideoView videoView, VideoPreparation videoPreparation)
        {
        }
        /// <summary>
        /// Muted and Volume both go through SetVolume because the muted flag overrides the volume
        /// value.
        /// </summary>
        private static void ApplyMuted(VideoView videoView, VideoPreparation videoPreparation)
        {
            SetVolume(videoView, videoPreparation);
        }
        private static void ApplyShowController(VideoView videoView, Android.Widget.VideoView nativeView)
        {
            try
            {
                // Each time ShowController is true a new MediaController is created and attached;
                // false passes null to remove it, and exceptions are ignored.
                if (videoView.ShowController)
                {
                    nativeView.SetMediaController(new MediaController(nativeView.Context));
                }
                else
                {
                    nativeView.SetMediaController(null);
                }
            }
            catch { }
        }
        private static void ApplyVolume(VideoView videoView, VideoPreparation videoPreparation)
        {
            SetVolume(videoView, videoPreparation);
        }

        /// <summary>
        /// Internal so that VideoPreparation can call it as soon as the player is prepared, and
        /// used by the muted and volume paths too.
        /// </summary>
        internal static void SetVolume(VideoView videoView, VideoPreparation videoPreparation)
        {
            var mediaPlayer = videoPreparation.MediaPlayer;

            // No player means preparation has not run yet, so the call does nothing.
            if (mediaPlayer != null)
            {
                float volume;

                if (videoView.Muted)
                {
                    volume = 0.0f;
                }
                else
                {
                    // The element volume is converted to float and kept within 0 to 1, for example
                    // 1.5 gives 1.0 and -0.2 gives 0.0.
                    volume = Clamp(Convert.ToSingle(videoView.Volume), 0.0f, 1.0f);
                }

                try
                {
                    // The same level is sent to both the left and right channels; an exception
                    // from the player is ignored.
                    mediaPlayer.SetVolume(volume, volume);
                }
                catch { }
            }
        }

        /// <summary>
        /// Compares with CompareTo: a value below minimum returns minimum, a value above maximum
        /// returns maximum, and anything else is returned as is, so Clamp(0.4f, 0f, 1f) returns
        /// 0.4f.
        /// </summary>
        private static T Clamp<T>(T value, T minimum, T maximum)
            where T : IComparable<T>
        {
            if (value.CompareTo(minimum) < 0)
            {
                return minimum;
            }
            if (value.CompareTo(maximum) > 0)
            {
                return maximum;
            }

            return value;
        }
    }
}
