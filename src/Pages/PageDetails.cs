/*
 * A code-behind page builds two fixed lists, six features and eight community members, and shows
 * them through bindings to the page itself. The constructor fills both collections, builds the
 * XAML tree, starts the page animations and only then sets the binding context. The indicator's
 * color animation loops for as long as the page's dispatcher keeps running it. A button handler
 * sends the user to the sign-up route.
 */
using Health_Pro_Common;
using System.Collections.ObjectModel;

namespace Juice_Pro_Evolve;
public partial class PageDetails : ContentPage
{
    /// <summary>
    /// Plain auto-property with no change notification, so the UI only sees the instance present
    /// when BindingContext is assigned.
    /// </summary>
    public ObservableCollection<Feature> Features { get; set; }
    public ObservableCollection<CommunityMember> Community { get; set; }

    public PageDetails()
    {
        // Placeholder instance; LoadFeatures replaces it with a new collection right away.
        Features = new ObservableCollection<Feature>();
        Community = new ObservableCollection<CommunityMember>();

        // Both loads run before BindingContext is set, so the first binding pass already finds the
        // filled collections.
        LoadFeatures();
        LoadCommunity();

        // Named elements such as indicatorView are only assigned inside InitializeComponent, so
        // the animation calls have to come after it.
        InitializeComponent();
        StartFlashingAnimation();

        // Fire-and-forget: the async void method returns at its first await and the constructor
        // goes on.
        StartColorCycleAnimation();
        // Set last so that the XAML bindings resolve against the fully loaded properties of this
        // page.
        BindingContext = this;
    }

    /// <summary>
    /// Each pass takes about two seconds: a one-second fade to fully transparent, a color swap,
    /// then a one-second fade back to opaque.
    /// </summary>
    private async void StartColorCycleAnimation()
    {
        // No exit condition, so the cycle keeps running while the page exists.
        while (true)
        {
            // Fade out
            await indicatorView.FadeTo(0, 1000);

            // Change color
            var colors = new[] { "Red", "Orange", "Yellow", "Green", "Blue", "Indigo", "Violet" };
            // Picks one of the seven names at random, so the same color can come up twice in a
            // row, for example Blue then Blue.
            indicatorView.IndicatorColor = Color.Parse(colors[new Random().Next(colors.Length)]);

            // Fade in
            await indicatorView.FadeTo(1, 1000);
        }
    }

    private void LoadFeatures()
    {
        // Replaces the property with a new collection of six items, each holding a title, a
        // description and an SVG icon file name.
        Features = new()
        {
            new Feature()
            {
                Title = "Smart Search",
                Description = "Discover recipes tailored to your available ingredients and specific health conditions.",
                ImageUrl = "icon_smart_search.svg"
            },
            new Feature()
            {
                Title = "Personalized Wellness",
                Description = "Customize recipes for your taste preferences and specific health needs or goals.",
                ImageUrl = "icon_personalized_wellness.svg"
            },
            new Feature()
            {
                Title = "Health Insights",
                Description = "Understand the nutritional facts and benefits of each recipe and ingredient with clear health insights.",
                ImageUrl = "icon_health_insights.svg"
            },
            new Feature()
            {
                Title = "Community Creations",
                Description = "Contribute your own juice mixes, explore recipes loved by the community, and share insights into their health benefits.",
                ImageUrl = "icon_community_creations.svg"
            },
            new Feature()
            {
                Title = "Community Experiences",
                Description = "Engage with the community: discuss recipes, share your juicing photos, and exchange tips for personal tweaks and preferences.",
                ImageUrl = "icon_community_experiences.svg"
            },
            new Feature()
            {
                Title = "Practical Planning",
                Description = "Choose recipes to explore, and get an automatically generated shopping list, right down to the exact number of apples.",
                ImageUrl = "icon_practical_planning.svg"
            }
        };
      
    }
    private void LoadCommunity()
    {
        // Replaces the property with a new collection of eight entries, each holding a display
        // name, a tagline and an image file name.
        Community = new()
        {
            new CommunityMember()
            {
                Name = "Alex",
                Tagline = "Swinging for the fences, fueled by juice! Baseball lover, 20 pounds lighter Juice Pro enthusiast!",
                ImageUrl = "community_alex.png"
            },
            new CommunityMember()
            {
                Name = "Jordan",
                Tagline = "From tube-fed and hospitalized to recovered and healthy through juicing!",
                ImageUrl = "community_jordan.jpg"
            },
            new CommunityMember()
            {
                Name = "Sam",
                Tagline = "Health journeyer, from weight loss to bikini competitions, finds vitality through juicing!",
                ImageUrl = "community_sam.jpg"
            },
            new CommunityMember()
            {
                Name = "Chris",
                Tagline = "Cupcake Wars contender and entrepreneur, embracing the mantra: 'You are what you juice!",
                ImageUrl = "community_chris.png"
            },
            new CommunityMember()
            {
                Name = "Taylor",
                Tagline = "Health-conscious educator, juicing since 2012 and Loves \"Creamy Pink Punch\" and \"Melon Mixer\"",
                ImageUrl = "community_taylor.png"
            },
            new CommunityMember()
            {
                Name = "Morgan B",
                Tagline = "Singer/Songwriter and entertainer embraces juicing for renewed energy and clear skin!",
                ImageUrl = "community_morganb.png"
            },
            new CommunityMember()
            {
                Name = "Casey",
                Tagline = "Energetic entrepreneur diving into the juicing world! Top picks: Energy Boost and Strawberry-Apple Goodness",
                ImageUrl = "community_casey.png"
            },
            new CommunityMember()
            {
                Name = "Robin",
                Tagline = "Revving up with juicing: Italian motorcyclist and racing enthusiast prioritizing a healthy lifestyle!",
                ImageUrl = "community_robin.png"
            }
        };
    }
    private async void Button_Clicked(object sender, EventArgs e)
    {
        // Passes the route string "//signup" to NavigationService and awaits the navigation.
        await NavigationService.NavigateToPage("//signup");
    }

}
