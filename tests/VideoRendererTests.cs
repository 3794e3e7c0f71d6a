/*
 * Tests the Android video renderer by attaching VideoView elements through SetElement and checking
 * both the element's VideoState and the underlying MediaPlayer. Each test writes temporary silent
 * clips of a chosen length, then drives the element with Start, Pause, Stop, Volume, Muted,
 * LoopPlay and Source. Some tests sleep or poll because the end of playback arrives
 * asynchronously.
 */
using Valsavan;
using Xamarin.Forms;
using Xunit;

namespace norriTo.Tests
{
    /// <summary>
    /// The video control as the platform joins it: SetElement of VideoRenderer with a VideoView.
    /// </summary>
    public class VideoRendererTests
    {
        public VideoRendererTests()
        {
            // xUnit creates a new instance for every test, so Forms is initialised with the app's
            // activity before each test creates a renderer.
            Forms.Init(new norriTo.Droid.MainActivity(), null);
        }

        /// <summary>A file of silence that the device plays for that long.</summary>
        private static string Video(int milliseconds)
        {
            var path = Path.GetTempFileName();
            File.WriteAllBytes(path, Media.Silence(milliseconds));
            return path;
        }

        private static (VideoView View, VideoRenderer Renderer) Show(VideoView view)
        {
            var renderer = new VideoRenderer();
            renderer.SetElement(view);
            return (view, renderer);
        }

        private static Android.Media.MediaPlayer Player(VideoRenderer renderer)
        {
            // The renderer's native control holds the platform video view as its first child, and
            // its player lets the tests check playback and volume directly.
            return ((Android.Widget.VideoView)renderer.Control.GetChildAt(0)).Player;
        }

        private static void WaitFor(VideoView view, VideoStateType state)
        {
            // Polls every 50 ms for at most 100 rounds, about five seconds, and returns quietly on
            // timeout so the caller's assertions report the failure.
            for (var i = 0; i < 100 && view.VideoState != state; i++)
            {
                Thread.Sleep(50);
            }
        }

        [Fact]
        public void NewElementIsPreparedAndAutoPlayPlaysIt()
        {
            var (still, _) = Show(new VideoView { Source = Video(60000) });
            var (playing, renderer) = Show(new VideoView { Source = Video(60000), AutoPlay = true });

            Assert.Equal(VideoStateType.Prepared, still.VideoState);
            Assert.Equal(VideoStateType.Playing, playing.VideoState);
            Assert.True(Player(renderer).IsPlaying);
        }

        [Fact]
        public void EmptyOrMissingSourceFails()
        {
            var (empty, _) = Show(new VideoView { AutoPlay = true });
            var (missing, _) = Show(new VideoView { Source = "/no/such/video.mp4", AutoPlay = true });

            Assert.Equal(VideoStateType.Failed, empty.VideoState);
            Assert.Equal(VideoStateType.Failed, missing.VideoState);
        }

        [Fact]
        public void PauseTogglesBetweenPlayingAndPaused()
        {
            var (view, renderer) = Show(new VideoView { Source = Video(60000) });

            // Pausing a player that was never started leaves it Prepared, and once it is playing,
            // each Pause switches between Paused and Playing.
            view.Pause();
            Assert.Equal(VideoStateType.Prepared, view.VideoState);
            view.Start();
            view.Pause();
            Assert.Equal(VideoStateType.Paused, view.VideoState);
            Assert.False(Player(renderer).IsPlaying);
            view.Pause();
            Assert.Equal(VideoStateType.Playing, view.VideoState);
            Assert.True(Player(renderer).IsPlaying);
        }

        [Fact]
        public void StopRewindsToStopped()
        {
            var (view, renderer) = Show(new VideoView { Source = Video(60000), AutoPlay = true });
            // Lets playback move forward, so a position of zero after Stop shows that it rewound.
            Thread.Sleep(100);

            view.Stop();

            Assert.Equal(VideoStateType.Stopped, view.VideoState);
            Assert.False(Player(renderer).IsPlaying);
            Assert.Equal(0, Player(renderer).CurrentPosition);
        }

        [Fact]
        public void EndOfPlaybackLoopsOrStops()
        {
            var (once, _) = Show(new VideoView { Source = Video(200), AutoPlay = true });
            var (looped, renderer) = Show(new VideoView { Source = Video(200), AutoPlay = true });
            looped.LoopPlay = true;

            WaitFor(once, VideoStateType.Stopped);
            // After the 200 ms clip has ended, waiting 300 ms more is longer than a whole clip, so
            // the looped view must have passed its end again and restarted.
            Thread.Sleep(300);

            Assert.Equal(VideoStateType.Stopped, once.VideoState);
            Assert.Equal(VideoStateType.Playing, looped.VideoState);
            Assert.True(Player(renderer).IsPlaying);
        }

        [Fact]
        public void VolumeIsClampedAndMutedGivesZero()
        {
            // Volumes outside 0 to 1 are clamped, so 1.5 becomes 1.0 and -0.2 becomes 0.0, while
            // 0.5 reaches both channels unchanged.
            var (view, renderer) = Show(new VideoView { Source = Video(60000), Volume = 1.5 });
            Assert.Equal(1.0f, Player(renderer).LeftVolume);

            view.Volume = -0.2;
            Assert.Equal(0.0f, Player(renderer).LeftVolume);

            view.Volume = 0.5;
            Assert.Equal(0.5f, Player(renderer).RightVolume);

            view.Muted = true;
            // Muted forces the volume to zero even though 0.5 is still set.
            Assert.Equal(0.0f, Player(renderer).LeftVolume);

            // A newly prepared player gets the element's volume too.
            view.Source = Video(60000);
            Assert.Equal(0.0f, Player(renderer).LeftVolume);
        }

        [Fact]
        public void ReplacedElementIsDetached()
        {
            var (old, renderer) = Show(new VideoView { Source = Video(60000) });
            var replacement = new VideoView { Source = Video(60000) };
            renderer.SetElement(replacement);

            old.Start();
            // An empty source would make an attached view fail, so the old view staying Prepared
            // and the player staying idle show that SetElement detached it.
            old.Source = "";

            Assert.Equal(VideoStateType.Prepared, old.VideoState);
            Assert.False(Player(renderer).IsPlaying);
            replacement.Start();
            Assert.Equal(VideoStateType.Playing, replacement.VideoState);
        }
    }
}
