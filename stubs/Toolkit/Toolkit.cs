// Stands in for CommunityToolkit.Maui: the builder extension, Toast (the device host prints it), HideKeyboardAsync
// and BackgroundColorTo, as the project calls them.
using CommunityToolkit.Maui.Core;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Hosting;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Animations")]

namespace CommunityToolkit.Maui
{
    /// <summary>
    /// UseMauiCommunityToolkit and UseMauiCommunityToolkitMediaElement only set flags here, and
    /// Toast.Make and the MediaElement constructor throw until the matching one has been called.
    /// </summary>
    public static class AppBuilderExtensions
    {
        internal static bool IsToolkitInitialized { get; private set; }
        internal static bool IsMediaElementInitialized { get; private set; }

        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder)
        {
            IsToolkitInitialized = true;
            return builder;
        }

        public static MauiAppBuilder UseMauiCommunityToolkitMediaElement(this MauiAppBuilder builder)
        {
            IsMediaElementInitialized = true;
            return builder;
        }
    }
}

namespace CommunityToolkit.Maui.Core
{
    public enum ToastDuration { Short, Long }

    public interface IToast
    {
        Task Show(CancellationToken token = default);
    }
}

namespace CommunityToolkit.Maui.Alerts
{
    public sealed class Toast : IToast
    {
        string _text;

        /// <summary>
        /// The duration and textSize arguments are ignored, and Show writes the text to the host
        /// output, unlike the toolkit, which shows a toast on screen.
        /// </summary>
        public static IToast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14)
        {
            if (!AppBuilderExtensions.IsToolkitInitialized)
                throw new InvalidOperationException("Call UseMauiCommunityToolkit() on the MauiAppBuilder first.");
            return new Toast { _text = message };
        }

        public Task Show(CancellationToken token = default)
        {
            HostOutput.Write("Toast: " + _text);
            return Task.CompletedTask;
        }
    }
}

namespace CommunityToolkit.Maui.Core.Platform
{
    public static class KeyboardExtensions
    {
        // No soft keyboard is up on the console device: nothing was hidden.
        public static Task<bool> HideKeyboardAsync(this VisualElement element, CancellationToken token) => Task.FromResult(false);
    }
}

namespace CommunityToolkit.Maui.Extensions
{
    public static class ColorAnimationExtensions
    {
        public static Task<bool> BackgroundColorTo(this VisualElement element, Color color, uint rate = 16, uint length = 250, Easing easing = null)
        {
            var from = element.BackgroundColor ?? Colors.Transparent;
            var done = new TaskCompletionSource<bool>();
            new Animation(t => element.BackgroundColor = new Color(
                    Lerp(from.Red, color.Red, t), Lerp(from.Green, color.Green, t), Lerp(from.Blue, color.Blue, t), Lerp(from.Alpha, color.Alpha, t)),
                easing: easing)
                .Commit(element, nameof(BackgroundColorTo), rate, length, finished: (_, cancelled) => done.SetResult(cancelled));
            return done.Task;
        }

        static float Lerp(float from, float to, double t) => (float)(from + (to - from) * t);
    }
}
