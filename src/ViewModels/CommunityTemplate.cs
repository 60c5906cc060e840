/*
 * Builds in code the card view for one community member: an image, a bold centered name and a
 * centered tagline, stacked 5 apart in a rounded, shadowless Frame. Each part gets its value
 * through a binding by property name (ImageUrl, Name, Tagline). The card therefore stays empty
 * until its BindingContext holds an object with those properties. Each call returns a new view of
 * its own.
 */
namespace Juice_Pro_Evolve.ViewModels;

// One member of the What's New community list, bound to a Health_Pro_Common.CommunityMember.
public class CommunityTemplate
{
    public PageDetails root;

    public View LoadDataTemplate()
    {
        var image = new Image
        {
            WidthRequest = 250,
            HeightRequest = 300,
            Aspect = Aspect.AspectFill
        };
        image.SetBinding(Image.SourceProperty, new Binding("ImageUrl"));

        var name = new Label
        {
            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.Center
        };
        name.SetBinding(Label.TextProperty, new Binding("Name"));

        var tagline = new Label
        {
            WidthRequest = 250,
            HorizontalOptions = LayoutOptions.Center,
            Padding = new Thickness(10, 5)
        };
        tagline.SetBinding(Label.TextProperty, new Binding("Tagline"));

        var details = new StackLayout { Spacing = 5 };
        details.Children.Add(image);
        details.Children.Add(name);
        details.Children.Add(tagline);

        return new Frame
        {
            CornerRadius = 20,
            HasShadow = false,
            Padding = new Thickness(5),
            Content = details
        };
    }
}
