/*
 * Holds the name, tagline and image address that a community card binds to.
 */
namespace Health_Pro_Common;

public class CommunityMember
{
    public string Name { get; set; }
    public string Tagline { get; set; }
    public string ImageUrl { get; set; }
}
