/*
 * Hands a route to the current Shell's navigation and awaits it.
 */
namespace Health_Pro_Common;

public static class NavigationService
{
    public static async Task NavigateToPage(string route)
    {
        await Shell.Current.GoToAsync(route);
    }
}
