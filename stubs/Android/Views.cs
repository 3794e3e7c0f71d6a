// Stand-in for Android's views and widgets (Android.Views, Android.Widget): only what the project's code calls.
using System.Collections.Generic;
using Android.Content;
using Android.Media;

namespace Android.Views
{
    public enum GravityFlags
    {
        Center = 17,
        Fill = 119
    }

    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public bool FitsSystemWindows { get; private set; }

        public void SetFitsSystemWindows(bool fitSystemWindows)
        {
            FitsSystemWindows = fitSystemWindows;
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        /// <summary>
        /// No parent is set or checked here, whereas Android throws when the child already has a
        /// parent.
        /// </summary>
        public void AddView(View child)
        {
            children.Add(child);
        }

        public View GetChildAt(int index)
        {
            // A negative index throws here, whereas Android returns null for any index outside the
            // children.
            return index < children.Count ? children[index] : null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; }

            public int Height { get; }
        }
    }
}

namespace Android.Widget
{
    public class FrameLayout : Android.Views.ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public new class LayoutParams : Android.Views.ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public Android.Views.GravityFlags Gravity { get; set; }
        }
    }

    public class MediaController : FrameLayout
    {
        public MediaController(Context context) : base(context)
        {
        }
    }

    /// <summary>Plays its source on the device's MediaPlayer, prepared as soon as the source is set.</summary>
    public class VideoView : Android.Views.View
    {
        private MediaPlayer.IOnPreparedListener preparedListener;
        private MediaPlayer.IOnCompletionListener completionListener;

        public VideoView(Context context) : base(context)
        {
        }

        /// <summary>The device's player of the current source, so a caller can read its state.</summary>
        public MediaPlayer Player { get; private set; }

        public MediaController MediaController { get; private set; }

        public void SetOnPreparedListener(MediaPlayer.IOnPreparedListener listener)
        {
            preparedListener = listener;
        }

        public void SetOnCompletionListener(MediaPlayer.IOnCompletionListener listener)
        {
            completionListener = listener;
        }

        public void SetMediaController(MediaController controller)
        {
            MediaController = controller;
        }

        /// <summary>A source the device cannot open throws, as the platform reports an error.</summary>
        public void SetVideoPath(string path)
        {
            Player?.Release();
            var player = new MediaPlayer();
            player.SetDataSource(path);
            // The player is prepared at once and the prepared listener runs before this returns.
            // Android's VideoView prepares asynchronously once its surface exists, and it reports
            // a source it cannot open to its error listener instead of throwing.
            player.Prepare();
            player.Completion += (sender, e) => completionListener?.OnCompletion(player);
            Player = player;
            preparedListener?.OnPrepared(player);
        }

        public void SetVideoURI(Android.Net.Uri uri)
        {
            SetVideoPath(uri.ToString());
        }

        public void Start()
        {
            Player?.Start();
        }

        public void Pause()
        {
            Player?.Pause();
        }

        public void SeekTo(int msec)
        {
            Player?.SeekTo(msec);
        }
    }
}
