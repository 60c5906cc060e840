// Stands in for CommunityToolkit.Maui.MediaElement, the device's audio player: it reads its clip from the app's raw
// assets, plays it for the clip's length (read from the file by NLayer) and then raises MediaEnded.
using CommunityToolkit.Maui.Core.Primitives;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using NLayer;

namespace CommunityToolkit.Maui.Core.Primitives
{
    /// <summary>
    /// Times a clip instead of playing sound: Play reads the resource's length with NLayer and arms
    /// a one-shot timer that raises MediaEnded on the main thread after the remaining time, Pause
    /// adds the elapsed time to _position, and setting Source, Pause or Stop disposes the timer.
    /// </summary>
    public enum MediaElementState { None, Opening, Buffering, Playing, Paused, Stopped, Failed }
}

namespace CommunityToolkit.Maui.Views
{
    public abstract class MediaSource
    {
        public static MediaSource FromResource(string path) => new ResourceMediaSource { Path = path };
    }

    public sealed class ResourceMediaSource : MediaSource
    {
        public string Path { get; set; }
    }

    public class MediaElement : View
    {
        MediaSource _source;
        TimeSpan _position;
        DateTime _startedAt;
        Timer _timer;

        public MediaElement()
        {
            if (!AppBuilderExtensions.IsMediaElementInitialized)
                throw new InvalidOperationException("Call UseMauiCommunityToolkitMediaElement() on the MauiAppBuilder first.");
        }

        public MediaSource Source
        {
            get => _source;
            set
            {
                Halt();
                _source = value;
                _position = TimeSpan.Zero;
                CurrentState = MediaElementState.None;
            }
        }

        /// <summary>
        /// Setting Source never starts play here, whatever ShouldAutoPlay says, unlike the toolkit,
        /// which plays on load when it is true.
        /// </summary>
        public bool ShouldAutoPlay { get; set; }
        public bool ShouldShowPlaybackControls { get; set; }
        public double Volume { get; set; } = 1;
        public MediaElementState CurrentState { get; private set; }

        public event EventHandler MediaEnded;

        public void Play()
        {
            if (_source is not ResourceMediaSource resource || CurrentState == MediaElementState.Playing)
                return;
            TimeSpan duration;
            try
            {
                using var stream = FileSystem.OpenAppPackageFileAsync(resource.Path).Result;
                using var clip = new MpegFile(stream);
                duration = clip.Duration;
            }
            catch (Exception)
            {
                CurrentState = MediaElementState.Failed;
                return;
            }
            Timer timer = null;
            timer = new Timer(_ => MainThread.BeginInvokeOnMainThread(() => OnEnded(timer)), null, Timeout.Infinite, Timeout.Infinite);
            _timer = timer;
            _startedAt = DateTime.UtcNow;
            CurrentState = MediaElementState.Playing;
            timer.Change(duration > _position ? duration - _position : TimeSpan.Zero, Timeout.InfiniteTimeSpan);
        }

        public void Pause()
        {
            if (CurrentState != MediaElementState.Playing)
                return;
            Halt();
            _position += DateTime.UtcNow - _startedAt;
            CurrentState = MediaElementState.Paused;
        }

        public void Stop()
        {
            Halt();
            _position = TimeSpan.Zero;
            CurrentState = MediaElementState.Stopped;
        }

        void Halt()
        {
            _timer?.Dispose();
            _timer = null;
        }

        // Only the timer of the play that still runs ends it.
        void OnEnded(Timer timer)
        {
            if (timer != _timer)
                return;
            Stop();
            MediaEnded?.Invoke(this, EventArgs.Empty);
        }
    }
}
