/*
 * Holds the title, description and image that one feature card binds to.
 */
namespace Health_Pro_Common;

public class Feature
{
    public string Title { get; set; }
    public string Description { get; set; }
    public string ImageUrl { get; set; }
}
