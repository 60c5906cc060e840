/*
 * Checks shell navigation and the social buttons through the AppTest harness. The app must start
 * on PageMain, each flyout route passed to Go must show its page type, and tapping each named
 * shell ImageButton must report its URL.
 */
using Juice_Pro_Evolve;
using Microsoft.Maui.Controls;
using Xunit;

namespace JuiceProEvolve.Tests;

public class ShellTests : AppTest
{
    [Fact]
    public void StartsOnHomeAndEachFlyoutRouteOpensItsPage()
    {
        Assert.IsType<PageMain>(Page);
        // The list ends on home, so the last step also checks that navigation can return to the
        // start page.
        foreach (var (route, page) in new[] { ("details", typeof(PageDetails)), ("faq", typeof(PageFAQ)), ("signup", typeof(PageSignup)), ("home", typeof(PageMain)) })
        {
            Go(route);
            Assert.IsType(page, Page);
        }
    }

    [Fact]
    public void SocialButtonsHandTheirUrlsToTheLauncher()
    {
        var urls = new Dictionary<string, string>
        {
            ["socialFacebook"] = "https://www.facebook.com/profile.php?id=100000000000000",
            ["socialInstagram"] = "https://www.instagram.com/sample_brand_app/",
            ["socialX"] = "https://twitter.com/SampleBrandApp",
            ["socialYoutube"] = "https://www.youtube.com/channel/UC0000000000000000000000",
            ["socialTiktok"] = "https://www.tiktok.com/@samplebrandapp",
        };
        foreach (var (name, url) in urls)
        {
            // The button is looked up inside Device.Run and tapped outside it. Said is checked
            // without waiting, so the URL must already be reported when Tap returns, and the
            // button name labels any failure.
            Tap(Device.Run(() => Device.Shell.FindByName<ImageButton>(name)));
            Assert.True(Said("Opened URL: " + url), name);
        }
    }
}
