/*
 * Drives the FAQ chat page after routing to it. Message cells come from the ListView named
 * ChatListView, and each holds one play ImageButton whose Source text shows play or pause. The
 * MediaElement named backgroundAudioPlayer reports the playback state. The tests cover the
 * sixteen-message layout, toggling and switching playback, the reset at the end of a clip, the
 * stop on leaving the page, and links inside answer spans.
 */
using CommunityToolkit.Maui.Core.Primitives;
using CommunityToolkit.Maui.Views;
using ConsoleHost;
using Juice_Pro_Evolve;
using Microsoft.Maui.Controls;
using Xunit;

namespace JuiceProEvolve.Tests;

public class FaqTests : AppTest
{
    public FaqTests() => Go("faq");

    IReadOnlyList<Element> Cells => Find<ListView>("ChatListView").LogicalChildren;

    /// <summary>
    /// Single fails the test if a message cell holds no ImageButton or more than one.
    /// </summary>
    ImageButton PlayButton(int message) => Device.Run(() => ConsoleDevice.Descendants(Cells[message]).OfType<ImageButton>().Single());

    string Icon(int message) => Device.Run(() => PlayButton(message).Source.ToString());

    MediaElementState Player(Page faq) => Device.Run(() => faq.FindByName<MediaElement>("backgroundAudioPlayer").CurrentState);

    [Fact]
    public void ShowsSixteenMessagesQuestionsLeftAnswersRight()
    {
        Assert.Equal(16, Device.Run(() => Cells.Count));
        for (var i = 0; i < 16; i++)
            Assert.Equal(i % 2 == 0 ? 0 : 2, Device.Run(() => Grid.GetColumn(((Grid)((ViewCell)Cells[i]).View).Children[0])));
        Assert.Contains("What has happened to my Juice Pro app?", All<Span>().Select(s => s.Text));
    }

    [Fact]
    public void PlayPauseAndSwitchMessages()
    {
        Tap(PlayButton(0));
        Assert.Equal("icon_pause.svg", Icon(0));
        Assert.Equal(MediaElementState.Playing, Player(Page));
        Tap(PlayButton(0));
        Assert.Equal("icon_play.svg", Icon(0));
        Assert.Equal(MediaElementState.Paused, Player(Page));
        // The third tap plays message 0 again, so the tap on message 1 switches away from a
        // playing message and must reset message 0's icon.
        Tap(PlayButton(0));
        Tap(PlayButton(1));
        Assert.Equal("icon_play.svg", Icon(0));
        Assert.Equal("icon_pause.svg", Icon(1));
        Assert.Equal(MediaElementState.Playing, Player(Page));
    }

    [Fact]
    public void EndOfTheClipResetsTheIcons()
    {
        Tap(PlayButton(2));
        // Waits up to six seconds for clip 2 to end by itself, after which the player must report
        // Stopped.
        WaitUntil(() => Icon(2) == "icon_play.svg", 6);
        Assert.Equal(MediaElementState.Stopped, Player(Page));
    }

    [Fact]
    public void LeavingThePageStopsPlayback()
    {
        // Kept because after going home Page is the home page, while the FAQ page's player must
        // still be read.
        var faq = Page;
        Tap(PlayButton(3));
        Go("home");
        Assert.Equal(MediaElementState.Stopped, Player(faq));
        Go("faq");
        Assert.Equal("icon_play.svg", Icon(3));
    }

    [Fact]
    public void LinksInAnswersOpenTheirPages()
    {
        Tap(All<Span>().First(s => s.Text == "What's New"));
        Assert.IsType<PageDetails>(Page);
        Go("faq");
        Tap(All<Span>().First(s => s.Text == "register"));
        Assert.IsType<PageSignup>(Page);
    }
}
