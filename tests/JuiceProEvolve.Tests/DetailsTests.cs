/*
 * Checks the details page, reached by route before each test: the numbers of carousel and
 * collection items, some of their texts, that Register Now opens the signup page, and that the
 * indicator and card colours change over time.
 */
using Juice_Pro_Evolve;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Xunit;

namespace JuiceProEvolve.Tests;

public class DetailsTests : AppTest
{
    public DetailsTests() => Go("details");

    [Fact]
    public void ShowsFeaturesAndMembersAndRegisterNowOpensJoinUs()
    {
        // In the stub's items views each source item becomes one logical child, so these counts
        // are the numbers of items realized.
        Assert.Equal(6, Device.Run(() => All<CarouselView>().Single().LogicalChildren.Count));
        Assert.Equal(8, Device.Run(() => All<CollectionView>().Single().LogicalChildren.Count));
        var texts = All<Label>().Select(l => l.Text).ToList();
        Assert.Contains("Smart Search", texts);
        Assert.Contains("Practical Planning", texts);
        Assert.Contains("Robin", texts);
        Tap(All<Button>().Single(b => b.Text == "Register Now"));
        Assert.IsType<PageSignup>(Page);
    }

    [Fact]
    public void IndicatorAndCardColoursChangeOverTime()
    {
        List<Color> CardColours() => All<BoxView>().Select(b => b.BackgroundColor).ToList();
        var before = Device.Run(CardColours);
        // Succeeds once the indicator has a colour and any BoxView colour differs from the
        // snapshot, and fails after five seconds.
        WaitUntil(() => All<IndicatorView>().Single().IndicatorColor != null && !CardColours().SequenceEqual(before), 5);
    }
}
