// Stand-in for Mono.Android's Android.Media: a player that keeps its state and plays no sound.
using System.IO;
using StandIn;

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        private string source;
        private bool prepared;

        public bool IsPlaying { get; private set; }

        private void Set(string state, bool playing)
        {
            IsPlaying = playing;
            Device.Record("audio " + state + " " + Path.GetFileName(source));
        }

        public void Reset()
        {
            source = null;
            IsPlaying = false;
            prepared = false;
        }

        public void SetDataSource(Java.IO.FileDescriptor fd, long offset, long length)
        {
            source = fd.Path;
        }

        public void Prepare()
        {
            if (!File.Exists(source))
            {
                throw new IOException("cannot read " + source);
            }
            Set("prepared", false);
            prepared = true;
        }

        /// <summary>As on Android, only a prepared, started or paused player may start.</summary>
        public void Start()
        {
            if (!prepared)
            {
                throw new Java.Lang.IllegalStateException();
            }
            Set("playing", true);
        }

        public void Pause() => Set("paused", false);

        public void Stop()
        {
            prepared = false;
            Set("stopped", false);
        }
    }
}
