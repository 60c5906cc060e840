// Stands in for MAUI's app host (Microsoft.Maui.Hosting, Microsoft.Maui.Controls.Hosting): the builder registers
// the app's services, and the device asks the built app for its IApplication.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui.Hosting
{
    public sealed class MauiAppBuilder
    {
        public IServiceCollection Services { get; } = new ServiceCollection();

        /// <summary>
        /// This only builds the service provider; MAUI's Build also sets up handlers, fonts and the
        /// rest of the host.
        /// </summary>
        public MauiApp Build() => new(Services.BuildServiceProvider());
    }

    public sealed class MauiApp(IServiceProvider services)
    {
        public IServiceProvider Services { get; } = services;

        public static MauiAppBuilder CreateBuilder() => new();
    }
}

namespace Microsoft.Maui.Controls.Hosting
{
    public static class AppHostBuilderExtensions
    {
        public static MauiAppBuilder UseMauiApp<TApp>(this MauiAppBuilder builder) where TApp : class, IApplication
        {
            builder.Services.AddSingleton<IApplication, TApp>();
            return builder;
        }
    }
}
