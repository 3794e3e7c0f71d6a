// Stand-in for Android's media device (Android.Media): a player that plays its source for the length it
// can read from it (a WAV header) or a short default, and a recorder that writes silence. No network.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        /// <summary>Length of a source whose length can't be read, such as a URL.</summary>
        public const int DefaultDuration = 1000;

        private int position;
        private DateTime startedAt;
        private int generation;

        public interface IOnPreparedListener
        {
            void OnPrepared(MediaPlayer mp);
        }

        public interface IOnCompletionListener
        {
            void OnCompletion(MediaPlayer mp);
        }

        public event EventHandler Completion;

        public bool Looping { get; set; }

        public bool IsPlaying { get; private set; }

        public int Duration { get; private set; }

        public float LeftVolume { get; private set; } = 1;

        public float RightVolume { get; private set; } = 1;

        public int CurrentPosition => IsPlaying ? Math.Min(Duration, position + (int)(DateTime.Now - startedAt).TotalMilliseconds) : position;

        public void SetDataSource(string path)
        {
            Duration = DefaultDuration;
            if (Uri.TryCreate(path, UriKind.Absolute, out var uri) && !uri.IsFile)
            {
                // A non-file URL is never opened in this stub and plays for DefaultDuration;
                // Android's MediaPlayer streams it and reports its real length.
                return;
            }
            using (var reader = new BinaryReader(File.OpenRead(uri?.LocalPath ?? path)))
            {
                // RIFF/WAVE: byte rate at 28, then chunks from 12 on; the "data" chunk's size gives the length.
                if (reader.BaseStream.Length < 44 || new string(reader.ReadChars(4)) != "RIFF")
                {
                    return;
                }
                reader.BaseStream.Position = 28;
                var byteRate = reader.ReadInt32();
                reader.BaseStream.Position = 12;
                while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                {
                    var id = new string(reader.ReadChars(4));
                    var size = reader.ReadInt32();
                    if (id == "data" && byteRate > 0)
                    {
                        Duration = (int)(size * 1000L / byteRate);
                        return;
                    }
                    reader.BaseStream.Position += size;
                }
            }
        }

        /// <summary>
        /// This stub does nothing here; Android's Prepare loads the source, and calling Start
        /// before it fails there, while it works in this stub.
        /// </summary>
        public void Prepare()
        {
        }

        public void Start()
        {
            if (IsPlaying)
            {
                return;
            }
            if (position >= Duration)
            {
                position = 0;
            }
            IsPlaying = true;
            startedAt = DateTime.Now;
            var run = ++generation;
            // Callbacks come back on the thread that started playback, as Android's looper does.
            var context = SynchronizationContext.Current;
            Task.Delay(Duration - position).ContinueWith(t =>
            {
                if (context != null)
                {
                    context.Post(state => End(run), null);
                }
                else
                {
                    End(run);
                }
            });
        }

        public void Pause()
        {
            position = CurrentPosition;
            IsPlaying = false;
            generation++;
        }

        public void Stop()
        {
            Pause();
            position = 0;
        }

        public void SeekTo(int msec)
        {
            var playing = IsPlaying;
            Pause();
            position = Math.Max(0, Math.Min(Duration, msec));
            if (playing)
            {
                Start();
            }
        }

        public void SetVolume(float leftVolume, float rightVolume)
        {
            LeftVolume = leftVolume;
            RightVolume = rightVolume;
        }

        public void Release()
        {
            // This stub only stops, so the player still works afterwards; on Android a released
            // player can't be used again.
            Stop();
        }

        private void End(int run)
        {
            if (run != generation)
            {
                return;
            }
            IsPlaying = false;
            position = Duration;
            if (Looping)
            {
                Start();
                return;
            }
            Completion?.Invoke(this, EventArgs.Empty);
        }
    }

    public enum AudioSource
    {
        Mic = 1
    }

    public enum OutputFormat
    {
        Default = 0
    }

    public enum AudioEncoder
    {
        Default = 0
    }

    /// <summary>Records silence: Stop writes a WAV file (8 kHz, 16 bit, mono) as long as the recording ran.</summary>
    public class MediaRecorder : Java.Lang.Object
    {
        private const int SampleRate = 8000;
        private string outputFile;
        private DateTime startedAt;

        public void SetAudioSource(AudioSource audioSource)
        {
        }

        public void SetOutputFormat(OutputFormat outputFormat)
        {
        }

        public void SetAudioEncoder(AudioEncoder audioEncoder)
        {
        }

        public void SetOutputFile(string path)
        {
            outputFile = path;
        }

        public void Prepare()
        {
            File.WriteAllBytes(outputFile, new byte[0]);
        }

        public void Start()
        {
            startedAt = DateTime.Now;
        }

        public void Stop()
        {
            // This stub writes silence of the elapsed length, whatever source, format and encoder
            // were set; Android's MediaRecorder records the chosen source in the chosen format.
            var dataSize = (int)((DateTime.Now - startedAt).TotalSeconds * SampleRate) * 2;
            using (var writer = new BinaryWriter(File.Create(outputFile)))
            {
                writer.Write("RIFF".ToCharArray());
                writer.Write(36 + dataSize);
                writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(SampleRate);
                writer.Write(SampleRate * 2);
                writer.Write((short)2);
                writer.Write((short)16);
                writer.Write("data".ToCharArray());
                writer.Write(dataSize);
                writer.Write(new byte[dataSize]);
            }
        }

        public void Release()
        {
        }
    }
}
