using System;
using System.Threading.Tasks;

namespace Valsavan
{
    public partial class VideoRenderer
    {
        /// <summary>
        /// Gives the native view the element's source, a URL as a URI and anything else as a path. A
        /// source that the native view takes leaves the state Prepared and AutoPlay is applied then; an
        /// empty source or one that it rejects leaves Failed.
        /// </summary>
        private static Task ApplySource(VideoView videoView, Android.Widget.VideoView nativeView)
        {
            if (string.IsNullOrWhiteSpace(videoView.Source))
            {
                videoView.SetVideoState(VideoStateType.Failed);
                return Task.CompletedTask;
            }

            try
            {
                if (Uri.TryCreate(videoView.Source, UriKind.Absolute, out var uri) && !uri.IsFile)
                {
                    nativeView.SetVideoURI(Android.Net.Uri.Parse(videoView.Source));
                }
                else
                {
                    nativeView.SetVideoPath(videoView.Source);
                }
                videoView.SetVideoState(VideoStateType.Prepared);
            }
            catch
            {
                videoView.SetVideoState(VideoStateType.Failed);
                return Task.CompletedTask;
            }

            ApplyAutoPlay(videoView, nativeView);
            return Task.CompletedTask;
        }
    }
}
