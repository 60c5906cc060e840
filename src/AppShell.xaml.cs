/*
 * Builds the app's Shell from its XAML markup and handles five button clicks, each opening a fixed
 * social profile address in the system's external handler through Launcher.OpenAsync. Every
 * handler follows the same pattern: a failure to open is caught and written to the console, and
 * the user stays on the current page.
 */
using System;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace Juice_Pro_Evolve
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            // Loads the Shell's content from the XAML file, so it must run before anything defined
            // in that markup is used.
            InitializeComponent();
        }

        /// <summary>
        /// Event handlers must return void, so the handler is async void; an exception left
        /// uncaught here could not be awaited by any caller.
        /// </summary>
        private async void socialFacebook_Clicked(object sender, EventArgs e)
        {
            string url = "https://www.facebook.com/profile.php?id=100000000000000";
            try
            {
                // OpenAsync passes the address string to the operating system, which picks an app
                // or browser to show it.
                await Launcher.OpenAsync(url);
            }
            catch (Exception ex)
            {
                // A failure produces no message for the user, only this console line.
                Console.WriteLine("Cannot open URL: " + ex.Message);
            }
        }

        private async void socialInstagram_Clicked(object sender, EventArgs e)
        {
            string url = "https://www.instagram.com/sample_brand_app/";
            try
            {
                await Launcher.OpenAsync(url);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Cannot open URL: " + ex.Message);
            }
        }

        private async void socialX_Clicked(object sender, EventArgs e)
        {
            string url = "https://twitter.com/SampleBrandApp";
            try
            {
                await Launcher.OpenAsync(url);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Cannot open URL: " + ex.Message);
            }
        }

        private async void socialYoutube_Clicked(object sender, EventArgs e)
        {
            string url = "https://www.youtube.com/channel/UC0000000000000000000000";
            try
            {
                await Launcher.OpenAsync(url);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Cannot open URL: " + ex.Message);
            }
        }

        /// <summary>
        /// All five handlers repeat the same try/catch, so a change to the error handling has to be
        /// made in each one.
        /// </summary>
        private async void socialTiktok_Clicked(object sender, EventArgs e)
        {
            string url = "https://www.tiktok.com/@samplebrandapp";
            try
            {
                await Launcher.OpenAsync(url);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Cannot open URL: " + ex.Message);
            }
        }
    }
}
