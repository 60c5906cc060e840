/*
 * Runs the main page: a timer replays a wobble hint on the swipe view until the user touches it,
 * swipe items fade when revealed, an arrow pulses without end, and taps navigate or submit an
 * email subscription. The timer is built stopped in the constructor, started in OnAppearing,
 * stopped by any swipe or shade tap, and disposed in OnDisappearing. Every handler reads or sets
 * the two shared flags, isSwipeViewOpen and hasInteractedWithSwipeView, and the hint plays only
 * while both are false.
 */
using CommunityToolkit.Maui.Core.Platform;
using Health_Pro_Common;

namespace Juice_Pro_Evolve;



public partial class PageMain : ContentPage
{
    private HttpClient _client = new HttpClient();

    private SubscriptionService _subscriptionService;

    private bool isSwipeViewOpen;
    private bool hasInteractedWithSwipeView;
    private Timer animationTimer;

    public PageMain()
    {
        InitializeComponent();
        _subscriptionService = new SubscriptionService();
        SetupAnimationTimer();
        AnimateTransitionArrow();
    }

    private void SetupAnimationTimer()
    {
        // Infinite due time and period create the timer without firing; OnAppearing is what starts
        // it.
        animationTimer = new Timer(AnimateSwipeHint, null, Timeout.Infinite, Timeout.Infinite);
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        if (!hasInteractedWithSwipeView)
        {
            // The first hint comes after 10 seconds, then every 10 seconds. After OnDisappearing
            // has nulled the timer, this call does nothing, so the hint does not resume on later
            // appearances.
            animationTimer?.Change(10000, 10000);
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // Nulling after Dispose turns every later timer call made through the null-conditional
        // operator into a no-op.
        animationTimer?.Dispose();
        animationTimer = null;
    }

    private void AnimateSwipeHint(object state)
    {
        // Timer callbacks run on a pool thread, so the view animation is marshalled to the UI
        // thread, where the flags are checked again.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            if (!hasInteractedWithSwipeView && !isSwipeViewOpen)
            {
                // Offsets 50, -20, 25, -10, 12, -5, 0 shrink in size, giving a damped wobble that
                // always ends back at rest.
                await mainSwipeView.TranslateTo(50, 0, 400, Easing.SpringIn);
                await mainSwipeView.TranslateTo(-20, 0, 300, Easing.SpringOut);
                await mainSwipeView.TranslateTo(25, 0, 200, Easing.SpringIn);
                await mainSwipeView.TranslateTo(-10, 0, 300, Easing.SpringOut);
                await mainSwipeView.TranslateTo(12, 0, 200, Easing.SpringIn);
                await mainSwipeView.TranslateTo(-5, 0, 300, Easing.SpringOut);
                await mainSwipeView.TranslateTo(0, 0, 200, Easing.SpringIn);
            }
        });
    }

    private void AnimateSwipeItems()
    {
        // Fade out SwipeItemDetails, then SwipeItemFAQs
        new Animation(v => SwipeItemDetails.Opacity = v, 1, 0.4).Commit(this, "DetailsFade", 16, 350, null, (v, c) =>
        {
            // Each fade runs 1 to 0.4 over 350 ms, then snaps back to full opacity. The FAQs fade
            // starts only in this finished callback, so the two play one after the other.
            SwipeItemDetails.Opacity = 1;

            new Animation(v2 => SwipeItemFAQs.Opacity = v2, 1, 0.4).Commit(this, "FAQsFade", 16, 350, null, (v2, c2) => SwipeItemFAQs.Opacity = 1);
        });
    }

    private void OnSwipeStarted(object sender, SwipeStartedEventArgs e)
    {
        hasInteractedWithSwipeView = true;
        isSwipeViewOpen = true; // Set isSwipeViewOpen to true when swipe starts
        animationTimer?.Change(Timeout.Infinite, Timeout.Infinite); // Stop the animation timer
    }

    private void OnSwipeEnded(object sender, SwipeEndedEventArgs e)
    {
        // Update the swipe view state based on the SwipeEndedEventArgs
        isSwipeViewOpen = e.IsOpen;

        // Check if the swipe view is closed and hasn't been interacted with before
        if (!isSwipeViewOpen && !hasInteractedWithSwipeView)
        {
            animationTimer?.Change(Timeout.Infinite, Timeout.Infinite);
        }
        AnimateSwipeItems();
    }

    private void OnSwipeShadeTapped(object sender, EventArgs e)
    {
        // Programmatically control swipe item status
        if (!isSwipeViewOpen)
        {
            // Opening from code sets the flag here directly instead of waiting on the swipe
            // events.
            mainSwipeView.Open(OpenSwipeItem.LeftItems);
            isSwipeViewOpen = true;
            AnimateSwipeItems();
        }
        else
        {
            mainSwipeView.Close();
            isSwipeViewOpen = false;
        }

        hasInteractedWithSwipeView = true;
        animationTimer?.Change(Timeout.Infinite, Timeout.Infinite);
    }

    private async void OnDetailsLabelTapped(object sender, EventArgs e)
    {
        await NavigationService.NavigateToPage("//details");
        // This runs after navigation completes and toggles the shade, which closes it if it was
        // open.
        OnSwipeShadeTapped(mainSwipeView, EventArgs.Empty);
    }

    private async void OnFAQsLabelTapped(object sender, EventArgs e)
    {
        await NavigationService.NavigateToPage("//faq");
        OnSwipeShadeTapped(mainSwipeView, EventArgs.Empty);
    }

    private async void OnSubmitButtonClicked(object sender, EventArgs e)
    {
        await emailEntry.HideKeyboardAsync(CancellationToken.None);
        string email = emailEntry.Text;

        // Only null or empty text is rejected; any other text, whitespace included, is sent as is.
        if (!string.IsNullOrEmpty(email))
        {
            await _subscriptionService.AddSubscriberAsync(email, "JPAPP", false);
        }
        else
        {
            await ToastUtility.ShowToast("Please enter a valid email address.");
        }
    }

    private void AnimateTransitionArrow()
    {
        double initialScale = 1;
        double shrinkScale = 0.5; // the arrow will shrink to half its size

        var shrinkAnimationY = new Animation(v => transitionArrow.ScaleY = v, initialScale, shrinkScale, Easing.Linear);
        var growAnimationY = new Animation(v => transitionArrow.ScaleY = v, shrinkScale, initialScale, Easing.Linear);
        var shrinkAnimationX = new Animation(v => transitionArrow.ScaleX = v, initialScale, shrinkScale, Easing.Linear);
        var growAnimationX = new Animation(v => transitionArrow.ScaleX = v, shrinkScale, initialScale, Easing.Linear);

        // Each quarter of the 2000 ms cycle takes 500 ms: height shrinks to 0.5 and grows back,
        // then width does the same.
        Animation parentAnimation = new Animation();
        parentAnimation.Add(0, 0.25, shrinkAnimationY);
        parentAnimation.Add(0.25, 0.5, growAnimationY);
        parentAnimation.Add(0.5, 0.75, shrinkAnimationX);
        parentAnimation.Add(0.75, 1, growAnimationX);

        // The repeat callback always returns true, so the cycle loops until something aborts the
        // "TransitionArrowAnimation" handle.
        parentAnimation.Commit(this, "TransitionArrowAnimation", 16, 2000, Easing.Linear, (v, c) => { }, () => true);
    }

    private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        await NavigationService.NavigateToPage("//signup");
    }
}
