/*
 * Exercises the home page's swipe menu, mainSwipeView, its hint animation and the page's links.
 * Tapping the swipe content toggles the menu, and a swiped-open item navigates and closes it. The
 * hint stops after a touch, and See details opens the signup page while the arrow animates.
 */
using ConsoleHost;
using Juice_Pro_Evolve;
using Microsoft.Maui.Controls;
using Xunit;

namespace JuiceProEvolve.Tests;

public class HomeTests : AppTest
{
    [Fact]
    public void TappingLearnMoreOpensAndClosesTheSwipeMenu()
    {
        var swipeView = Find<SwipeView>("mainSwipeView");
        var learnMore = Device.Run(() => swipeView.Content);
        Tap(learnMore);
        Assert.True(swipeView.IsOpen);
        Tap(learnMore);
        Assert.False(swipeView.IsOpen);
    }

    [Fact]
    public void SwipedMenuItemOpensItsPageAndClosesTheMenu()
    {
        var swipeView = Find<SwipeView>("mainSwipeView");
        Device.Run(() => ConsoleDevice.Swipe(swipeView));
        Assert.True(swipeView.IsOpen);
        Tap(Find<StackLayout>("SwipeItemFAQs"));
        Assert.IsType<PageFAQ>(Page);
        Assert.False(swipeView.IsOpen);
    }

    [Fact]
    public void SwipeHintNudgesTheMenuUntilItIsTouched()
    {
        var swipeView = Find<SwipeView>("mainSwipeView");
        // The hint moves the SwipeView sideways: this waits up to twelve seconds for a nudge to
        // start, then for the view to return to rest.
        WaitUntil(() => swipeView.TranslationX != 0, 12);
        WaitUntil(() => Math.Abs(swipeView.TranslationX) < 0.01);
        Tap(Device.Run(() => swipeView.Content));
        // Ten and a half seconds after the tap the view must still be at rest, the sign that the
        // touch stopped the hint.
        Thread.Sleep(10500);
        Assert.True(Math.Abs(Device.Run(() => swipeView.TranslationX)) < 0.01);
    }

    [Fact]
    public void SeeDetailsOpensJoinUsAndTheArrowAnimates()
    {
        var arrow = Find<Image>("transitionArrow");
        // A vertical scale below 1 shows that the arrow's animation has started.
        WaitUntil(() => arrow.ScaleY < 1);
        Tap(All<Span>().Single(s => s.Text == "See details"));
        Assert.IsType<PageSignup>(Page);
    }
}
