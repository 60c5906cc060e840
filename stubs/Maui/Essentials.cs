// Stands in for MAUI's dispatcher and Essentials (Microsoft.Maui.Dispatching, .ApplicationModel, .Storage) and for
// the device's side of them: one main thread runs the UI, and what the app hands to the device goes to HostOutput.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui.Dispatching
{
    public interface IDispatcher
    {
        bool IsDispatchRequired { get; }

        bool Dispatch(Action action);
    }

    public sealed class Dispatcher : IDispatcher
    {
        static readonly Lazy<Dispatcher> MainDispatcher = new(() => new Dispatcher());
        readonly BlockingCollection<Action> _queue = new();
        readonly Thread _thread;

        Dispatcher()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "Main" };
            _thread.Start();
        }

        // The main (UI) thread's dispatcher: its queue runs every action in turn, await continuations included.
        public static Dispatcher Main => MainDispatcher.Value;

        public bool IsDispatchRequired => Thread.CurrentThread != _thread;

        public bool Dispatch(Action action)
        {
            _queue.Add(action);
            return true;
        }

        public Task<T> DispatchAsync<T>(Func<T> func)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Dispatch(() =>
            {
                try
                {
                    done.SetResult(func());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task;
        }

        void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new MainContext(this));
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    HostOutput.Write("Unhandled exception: " + e);
                }
            }
        }

        sealed class MainContext(Dispatcher dispatcher) : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => dispatcher.Dispatch(() => d(state));
        }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action) => Dispatcher.Main.Dispatch(action);
    }

    public static class Launcher
    {
        // The device opens the URL: here the host is told of it.
        public static Task<bool> OpenAsync(string uri)
        {
            HostOutput.Write("Opened URL: " + uri);
            return Task.FromResult(true);
        }
    }
}

namespace Microsoft.Maui.Storage
{
    public static class FileSystem
    {
        // The app's raw assets stand beside the program.
        public static Task<Stream> OpenAppPackageFileAsync(string filename) =>
            Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));
    }
}

namespace Microsoft.Maui.Hosting
{
    // What the app shows outside its pages (opened URLs, toasts, errors) reaches the device host through here.
    public static class HostOutput
    {
        public static event Action<string> Written;

        public static void Write(string line) => Written?.Invoke(line);
    }
}
