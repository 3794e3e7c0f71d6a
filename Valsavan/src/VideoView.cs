/*
 * Declares a view's playback settings as bindable properties, so XAML, styles and bindings can set
 * them and listeners get PropertyChanged. Commands run the other way: the renderer registers
 * delegates, and Start, Pause and Stop call whichever delegate was set last. VideoState is the one
 * value that flows back out; bindings can read it, while writes go only through SetVideoState.
 */
using System;
using Xamarin.Forms;

namespace Valsavan
{
    /// <summary>
    /// A video control. Its platform renderer plays Source, reports VideoState and sets the actions
    /// that Start, Pause and Stop run; until it has set them, these do nothing.
    /// </summary>
    public class VideoView : View
    {
        /// <summary>
        /// Defaults are false for every flag, an empty string for Source and 1.0 for Volume. No
        /// validation callback is given, so Volume accepts any double, negative or above 1, and
        /// Source can be set to null.
        /// </summary>
        public static readonly BindableProperty AutoPlayProperty = BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(VideoView), false);
        public static readonly BindableProperty FullScreenProperty = BindableProperty.Create(nameof(FullScreen), typeof(bool), typeof(VideoView), false);
        public static readonly BindableProperty LoopPlayProperty = BindableProperty.Create(nameof(LoopPlay), typeof(bool), typeof(VideoView), false);
        public static readonly BindableProperty MutedProperty = BindableProperty.Create(nameof(Muted), typeof(bool), typeof(VideoView), false);
        public static readonly BindableProperty ShowControllerProperty = BindableProperty.Create(nameof(ShowController), typeof(bool), typeof(VideoView), false);
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(string), typeof(VideoView), "");
        public static readonly BindableProperty VolumeProperty = BindableProperty.Create(nameof(Volume), typeof(double), typeof(VideoView), 1.0);
        /// <summary>
        /// The key stays private because SetValue with the public VideoStateProperty throws for a
        /// read-only property; holding the key is what lets SetVideoState change the state, which
        /// starts as Initialized.
        /// </summary>
        private static readonly BindablePropertyKey VideoStatePropertyKey = BindableProperty.CreateReadOnly(nameof(VideoState), typeof(VideoStateType), typeof(VideoView), VideoStateType.Initialized);
        public static readonly BindableProperty VideoStateProperty = VideoStatePropertyKey.BindableProperty;

        /// <summary>
        /// Each field is null until its Set method runs. Every later Set call replaces the previous
        /// delegate, and passing null turns that command back into a no-op.
        /// </summary>
        private Action startAction;
        private Action pauseAction;
        private Action stopAction;

        public bool AutoPlay
        {
            get { return (bool)GetValue(AutoPlayProperty); }
            set { SetValue(AutoPlayProperty, value); }
        }

        public bool FullScreen
        {
            get { return (bool)GetValue(FullScreenProperty); }
            set { SetValue(FullScreenProperty, value); }
        }

        public bool LoopPlay
        {
            get { return (bool)GetValue(LoopPlayProperty); }
            set { SetValue(LoopPlayProperty, value); }
        }

        public bool Muted
        {
            get { return (bool)GetValue(MutedProperty); }
            set { SetValue(MutedProperty, value); }
        }

        public bool ShowController
        {
            get { return (bool)GetValue(ShowControllerProperty); }
            set { SetValue(ShowControllerProperty, value); }
        }

        /// <summary>
        /// A file path or a URL.
        /// </summary>
        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public double Volume
        {
            get { return (double)GetValue(VolumeProperty); }
            set { SetValue(VolumeProperty, value); }
        }

        public VideoStateType VideoState
        {
            get { return (VideoStateType)GetValue(VideoStateProperty); }
        }

        /// <summary>
        /// This method is public, so any caller can change the state, not only a renderer.
        /// BindableObject raises PropertyChanged only when the new value differs from the current
        /// one.
        /// </summary>
        public void SetVideoState(VideoStateType videoState)
        {
            this.SetValue(VideoStatePropertyKey, videoState);
        }

        public void SetStartAction(Action action)
        {
            this.startAction = action;
        }

        public void SetPauseAction(Action action)
        {
            this.pauseAction = action;
        }

        public void SetStopAction(Action action)
        {
            this.stopAction = action;
        }

        /// <summary>
        /// The delegate runs synchronously on the caller's thread, so any exception it throws
        /// reaches the caller.
        /// </summary>
        public void Start()
        {
            this.startAction?.Invoke();
        }

        public void Pause()
        {
            this.pauseAction?.Invoke();
        }

        public void Stop()
        {
            this.stopAction?.Invoke();
        }
    }
}
