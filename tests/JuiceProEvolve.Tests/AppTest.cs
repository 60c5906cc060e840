/*
 * Gives the app's UI tests their shared setup: each test instance starts a fresh app on the
 * console device and points the Mailchimp stub at a temporary folder of its own. Its helpers read
 * pages, find elements and tap on the device's main thread, and WaitUntil polls for timed changes.
 */
using ConsoleHost;
using Juice_Pro_Evolve;
using Microsoft.Maui.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JuiceProEvolve.Tests;

// Each test starts the app as the console device does, from MauiProgram, and uses it on its main thread.
public abstract class AppTest
{
    protected AppTest()
    {
        Environment.SetEnvironmentVariable("MAILCHIMP_DATA_DIR", AudienceFolder);
        Device = ConsoleDevice.Start(MauiProgram.CreateMauiApp);
    }

    /// <summary>
    /// The property initializer runs before the constructor body sets the variable, so each test's
    /// registration files land in a new folder of their own.
    /// </summary>
    protected string AudienceFolder { get; } = Directory.CreateTempSubdirectory("audience").FullName;
    protected ConsoleDevice Device { get; }
    protected Page Page => Device.Run(() => Device.Shell.CurrentPage);

    /// <summary>
    /// Page calls Run again inside this lambda, and that inner call runs inline because it is
    /// already on the main thread.
    /// </summary>
    protected T Find<T>(string name) => Device.Run(() => Page.FindByName<T>(name));

    protected List<T> All<T>() => Device.Run(() => ConsoleDevice.Descendants(Page).OfType<T>().ToList());

    protected void Go(string route) => Device.Run(() => Device.Shell.GoToAsync("//" + route));

    protected void Tap(object target) => Device.Run(() => Device.Tap(target));

    protected bool Said(string line)
    {
        lock (Device.Output)
            return Device.Output.Contains(line);
    }

    /// <summary>
    /// Polls the condition on the main thread every 50 ms and fails only after a false check past
    /// the deadline, so a condition that comes true late can still pass.
    /// </summary>
    protected void WaitUntil(Func<bool> condition, int seconds = 10)
    {
        var until = DateTime.UtcNow.AddSeconds(seconds);
        while (!Device.Run(condition))
        {
            Assert.True(DateTime.UtcNow < until, "timed out waiting");
            Thread.Sleep(50);
        }
    }
}
