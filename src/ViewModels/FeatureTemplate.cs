/*
 * Builds in code the card view for one feature: an image 120 high scaled to fit whole, a large
 * bold title and a description. They are stacked 10 apart in a rounded, shadowless Frame with 15
 * padding and a 7 margin. The parts bind by property name to ImageUrl, Title and Description, so
 * they stay empty until the card's BindingContext is set. Each call returns a new view.
 */
namespace Juice_Pro_Evolve.ViewModels;

// One feature of the What's New carousel, bound to a Health_Pro_Common.Feature.
public class FeatureTemplate
{
    public PageDetails root;

    public View LoadDataTemplate()
    {
        var image = new Image
        {
            HeightRequest = 120,
            Aspect = Aspect.AspectFit,
            HorizontalOptions = LayoutOptions.Center
        };
        image.SetBinding(Image.SourceProperty, new Binding("ImageUrl"));

        var title = new Label
        {
            FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.Center
        };
        title.SetBinding(Label.TextProperty, new Binding("Title"));

        var description = new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            Padding = new Thickness(10, 5)
        };
        description.SetBinding(Label.TextProperty, new Binding("Description"));

        var details = new StackLayout { Spacing = 10 };
        details.Children.Add(image);
        details.Children.Add(title);
        details.Children.Add(description);

        return new Frame
        {
            CornerRadius = 20,
            HasShadow = false,
            Padding = new Thickness(15),
            Margin = new Thickness(7),
            Content = details
        };
    }
}
