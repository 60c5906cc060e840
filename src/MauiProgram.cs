/*
 * Builds the MAUI app with App as its application class, and registers the Community Toolkit,
 * media element included, on the builder.
 */
using CommunityToolkit.Maui;

namespace Juice_Pro_Evolve;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .UseMauiCommunityToolkitMediaElement();

        return builder.Build();
    }
}
