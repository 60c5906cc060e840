/*
 * Signup page code-behind: submitting hides the keyboard and sends the entered email and
 * sister-app checkbox state to a SubscriptionService built in the constructor, while two tap
 * handlers open fixed web pages.
 */
using CommunityToolkit.Maui.Core.Platform;
using Health_Pro_Common;

namespace Juice_Pro_Evolve;

public partial class PageSignup : ContentPage
{
    SubscriptionService _subscriptionService;

    public PageSignup()
    {
        InitializeComponent();
        _subscriptionService = new SubscriptionService();
    }

    private async void submitButton_Clicked(object sender, EventArgs e)
    {
        // The keyboard is dismissed first, so it is hidden whether or not the toast appears.
        await emailEntry.HideKeyboardAsync(CancellationToken.None);

        string email = emailEntry.Text;
        bool signupForSisterApp = sisterAppCheckBox.IsChecked;

        // Only null or empty text is rejected here; any other text goes to the service as typed.
        if (!string.IsNullOrEmpty(email))
        {
            await _subscriptionService.AddSubscriberAsync(email, "JPAPP", signupForSisterApp);

        }
        else
        {
            await ToastUtility.ShowToast("Please enter a valid email address.");
        }
    }

    private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        string url = "https://www.sister-app.example";
        // A failure to open the link is only logged to the console; the user sees no message.
        try
        {
            await Launcher.OpenAsync(url);
        }
        catch (Exception ex)
        {
            Console.WriteLine("Cannot open URL: " + ex.Message);
        }
    }

    private async void PrivacyPolicy_Tapped(object sender, TappedEventArgs e)
    {
        string url = "https://www.vendor-site.example/privacy";
        // The same catch-and-log handling applies as for the sister-app link.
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
