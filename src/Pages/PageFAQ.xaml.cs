/*
 * Shows a scripted FAQ as a list of question and answer bubbles, each with an audio clip played
 * through one shared MediaElement. The constructor fills Messages, looks up the player and binds
 * the page to itself. TogglePlayPause, reached through TogglePlayPauseCommand with an audio file
 * name, finds the matching message, switches the player's source and keeps CurrentMessage and each
 * message's IsPlaying in step. When playback ends, or the page disappears while playing,
 * UpdatePlayPauseIcons resets the icons. Some answers carry inline commands that navigate to other
 * routes.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Health_Pro_Common;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using System.Net.Http;
using System;
using CommunityToolkit.Maui.Views;

namespace Juice_Pro_Evolve;

public partial class PageFAQ : ContentPage, INotifyPropertyChanged
{
    /// <summary>
    /// Hides the PropertyChanged inherited from the page's base type. Because the class lists
    /// INotifyPropertyChanged again, listeners reached through that interface get this event, and
    /// OnPropertyChanged raises both.
    /// </summary>
    public new event PropertyChangedEventHandler PropertyChanged;
    private MediaElement AudioPlayer;
    /// <summary>
    /// Holds the FAQ entries in display order. TogglePlayPause looks entries up by AudioFileName,
    /// so each clip name should appear only once.
    /// </summary>
    public ObservableCollection<Message> Messages { get; set; }
    public ICommand TogglePlayPauseCommand { get; private set; }

    /// <summary>
    /// Holds the message whose clip was last started, so a second tap on the same entry pauses it
    /// instead of restarting it.
    /// </summary>
    private Message _currentMessage;
    public Message CurrentMessage
    {
        get => _currentMessage;
        set
        {
            if (_currentMessage != value)
            {
                _currentMessage = value;
                OnPropertyChanged(nameof(CurrentMessage));
            }
        }
    }

    public PageFAQ()
    {
        InitializeComponent();

        Messages = new();
        TogglePlayPauseCommand = new Command<string>(TogglePlayPause);
        LoadMessages();

        // Initialize the audio player after InitializeComponent
        AudioPlayer = this.FindByName<MediaElement>("backgroundAudioPlayer");

        // Subscribe to MediaEnded event to reset the IsPlaying property when the audio ends
        AudioPlayer.MediaEnded += OnMediaEnded;

        // The backing field is set directly, so no change notification is raised. This blank
        // message matches no entry in Messages, so the first toggle always takes the play branch.
        _currentMessage = new Message();

        // Bindings in the page resolve against its own properties, such as Messages and
        // TogglePlayPauseCommand.
        BindingContext = this;
    }

    private void InitializeAudioPlayer()
    {
        AudioPlayer.MediaEnded += OnMediaEnded;
    }

    /// <summary>
    /// MediaEnded may be raised off the UI thread, so the state changes are marshalled through the
    /// Dispatcher before they touch bound properties.
    /// </summary>
    private void OnMediaEnded(object sender, EventArgs e)
    {
        // Ensure this runs on the UI thread
        Dispatcher.Dispatch(() =>
        {
            if (CurrentMessage != null)
            {
                CurrentMessage.IsPlaying = false;
                // With a null file name, no entry with a clip name can match, so every icon falls
                // back to the play icon.
                UpdatePlayPauseIcons(null);
            }
        });
    }

    /// <summary>
    /// Leaving the page stops audio only when it is in the Playing state. A paused clip is left as
    /// it is.
    /// </summary>
    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        if (AudioPlayer != null && AudioPlayer.CurrentState == CommunityToolkit.Maui.Core.Primitives.MediaElementState.Playing)
        {
            AudioPlayer.Stop();
            UpdatePlayPauseIcons(null);
        }
    }

    /// <summary>
    /// Passing a name that matches no message does nothing. If two messages share a name, only the
    /// first one found is used.
    /// </summary>
    private void TogglePlayPause(string audioFileName)
    {
        var message = Messages.FirstOrDefault(m => m.AudioFileName == audioFileName);
        if (message != null)
        {
            // The pause branch needs three things at once: a source, a Playing state, and the
            // tapped message being the current one. For example, tapping JP_Q1.mp3 twice while it
            // plays pauses it, while tapping JP_A1.mp3 during JP_Q1.mp3 falls through to switch
            // clips.
            if (AudioPlayer.Source != null && AudioPlayer.CurrentState == CommunityToolkit.Maui.Core.Primitives.MediaElementState.Playing && CurrentMessage == message)
            {
                AudioPlayer.Pause();
                message.IsPlaying = false;
            }
            else
            {
                // Clears the flag on the message that was playing before, so only the tapped
                // message shows as playing.
                if (CurrentMessage != null && CurrentMessage != message)
                {
                    CurrentMessage.IsPlaying = false;
                }
                // The file name is loaded as an embedded resource, so it must match a bundled
                // resource name.
                AudioPlayer.Source = MediaSource.FromResource(audioFileName);
                AudioPlayer.Play();
                message.IsPlaying = true;
                CurrentMessage = message;
            }

            // Notify changes
            OnPropertyChanged(nameof(Messages));
        }
    }

    /// <summary>
    /// Both navigation helpers hand a route string to NavigationService. They are reached only
    /// through the CommandAction lambdas built in LoadMessages.
    /// </summary>
    private async Task NavigateToDetailsAsync()
    {
        await NavigationService.NavigateToPage("//details");
    }

    private async Task NavigateToSignUpAsync()
    {
        await NavigationService.NavigateToPage("//signup");
    }

    /// <summary>
    /// A message gets the pause icon only when its file name equals currentFile and the player
    /// reports Playing. In every other case it gets the play icon.
    /// </summary>
    private void UpdatePlayPauseIcons(string currentFile)
    {
        foreach (var message in Messages)
        {
            message.PlayPauseIcon = message.AudioFileName == currentFile && AudioPlayer.CurrentState == CommunityToolkit.Maui.Core.Primitives.MediaElementState.Playing
                ? "icon_pause.svg"
                : "icon_play.svg";
        }
    }

    /// <summary>
    /// Calls the base notifier first and then the hidden event, so listeners on either event see
    /// every change, including CurrentMessage.
    /// </summary>
    protected override void OnPropertyChanged(string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Builds 16 entries that alternate question then answer, eight pairs in all, with clips named
    /// JP_Q1 to JP_Q8 and JP_A1 to JP_A8. Questions use the girl avatar and the "Secondary" color,
    /// answers use the logo and "Gray200". Each resource lookup must yield a Color, or the cast
    /// throws and the page cannot be built.
    /// </summary>
    private void LoadMessages()
    {
        Messages.Add(new Message { TextBeforeCommand = "What has happened to my Juice Pro app?", Avatar = "icon_girl.svg", AudioFileName = "JP_Q1.mp3", BackgroundColor = (Color)Application.Current!.Resources["Secondary"], IsQuestion = true });
        // Answers with a link split their text into TextBeforeCommand, CommandText and
        // TextAfterCommand, so the command text can sit inline between the two plain parts.
        // CommandAction runs the navigation when it is invoked.
        Messages.Add(new Message
        {
            TextBeforeCommand = "We're taking a big step forward! The current version of Juice Pro has been phased out. Discover a more advanced, feature-rich version to better support your wellness journey in the ",
            CommandText = "What's New",
            TextAfterCommand = " section.",
            CommandAction = new Command(async () => await NavigateToDetailsAsync()),
            Avatar = "logo_juicepro.png",
            AudioFileName = "JP_A1.mp3",
            BackgroundColor = (Color)Application.Current!.Resources["Gray200"],
            IsQuestion = false
        });
        Messages.Add(new Message { TextBeforeCommand = "Will the pricing be different with the new Juice Pro app?", Avatar = "icon_girl.svg", AudioFileName = "JP_Q2.mp3", BackgroundColor = (Color)Application.Current!.Resources["Secondary"], IsQuestion = true });
        Messages.Add(new Message
        {
            TextBeforeCommand = "Yes, the new Juice Pro introduces a subscription membership model. It’s affordable—costing less than a single organic orange per month. Browse our ",
            CommandText = "What's New",
            TextAfterCommand = " section for more details.",
            CommandAction = new Command(async () => await NavigateToDetailsAsync()),
            Avatar = "logo_juicepro.png",
            AudioFileName = "JP_A2.mp3",
            BackgroundColor = (Color)Application.Current!.Resources["Gray200"],
            IsQuestion = false
        });
        Messages.Add(new Message { TextBeforeCommand = "Why are you implementing a subscription model?", Avatar = "icon_girl.svg", AudioFileName = "JP_Q3.mp3", BackgroundColor = (Color)Application.Current!.Resources["Secondary"], IsQuestion = true });
        // Answers without a link set only TextBeforeCommand and leave CommandText and
        // CommandAction unset.
        Messages.Add(new Message { TextBeforeCommand = "The subscription membership model enables continuous upgrades with the latest features and support. It also enhances infrastructure for community engagement, ensuring you have the best tools and environment for your wellness journey.", Avatar = "logo_juicepro.png", AudioFileName = "JP_A3.mp3", BackgroundColor = (Color)Application.Current!.Resources["Gray200"], IsQuestion = false });
        Messages.Add(new Message { TextBeforeCommand = "How can I ensure I receive the discounted subscription as a loyal Juice Pro user?", Avatar = "icon_girl.svg", AudioFileName = "JP_Q4.mp3", BackgroundColor = (Color)Application.Current!.Resources["Secondary"], IsQuestion = true });
        // This answer and the one for question seven go to the "//signup" route. The answers for
        // questions one and two go to "//details".
        Messages.Add(new Message
        {
            TextBeforeCommand = "We truly value our original Juice Pros and to ensure you receive your exclusive membership offer, please ",
            CommandText = "register",
            TextAfterCommand = " for an invitation to the new app. Registration guarantees that you'll receive all updates and special offers directly.",
            CommandAction = new Command(async () => await NavigateToSignUpAsync()),
            Avatar = "logo_juicepro.png",
            AudioFileName = "JP_A4.mp3",
            BackgroundColor = (Color)Application.Current!.Resources["Gray200"],
            IsQuestion = false
        });
        Messages.Add(new Message { TextBeforeCommand = "I'm worried about my saved recipes and lists; will they be transferred to the new app?", Avatar = "icon_girl.svg", AudioFileName = "JP_Q5.mp3", BackgroundColor = (Color)Application.Current!.Resources["Secondary"], IsQuestion = true });
        Messages.Add(new Message { TextBeforeCommand = "While we can't directly transfer your saved recipes and lists due to the transition to the more robust system, in the new Juice Pro you can easily recreate and manage your preferences. Additionally, our upgraded backend infrastructure will enhance data storage, facilitate community interaction, and allow us to continuously improve the app based on your feedback.", Avatar = "logo_juicepro.png", AudioFileName = "JP_A5.mp3", BackgroundColor = (Color)Application.Current!.Resources["Gray200"], IsQuestion = false });
        Messages.Add(new Message { TextBeforeCommand = "What if I switch from Android to iPhone or vice versa?", Avatar = "icon_girl.svg", AudioFileName = "JP_Q6.mp3", BackgroundColor = (Color)Application.Current!.Resources["Secondary"], IsQuestion = true });
        Messages.Add(new Message { TextBeforeCommand = "No problem at all! The new Juice Pro will be cross-platform, available on both Android and iPhone. This ensures that no matter which device you use, your Juice Pro experience remains seamless.", Avatar = "logo_juicepro.png", AudioFileName = "JP_A6.mp3", BackgroundColor = (Color)Application.Current!.Resources["Gray200"], IsQuestion = false });
        Messages.Add(new Message { TextBeforeCommand = "How can I stay updated on the relaunch and other news?", Avatar = "icon_girl.svg", AudioFileName = "JP_Q7.mp3", BackgroundColor = (Color)Application.Current!.Resources["Secondary"], IsQuestion = true });
        Messages.Add(new Message
        {
            TextBeforeCommand = "To stay in the loop, ",
            CommandText = "register",
            TextAfterCommand = " for updates through the app. This not only ensures you're the first to know about our relaunch but also keeps you informed about news and special features as they become available.",
            CommandAction = new Command(async () => await NavigateToSignUpAsync()),
            Avatar = "logo_juicepro.png",
            AudioFileName = "JP_A7.mp3",
            BackgroundColor = (Color)Application.Current!.Resources["Gray200"],
            IsQuestion = false
        });
        Messages.Add(new Message { TextBeforeCommand = "I am excited about the new app and I am eager to help! How can I get involved?", Avatar = "icon_girl.svg", AudioFileName = "JP_Q8.mp3", BackgroundColor = (Color)Application.Current!.Resources["Secondary"], IsQuestion = true });
        // The last pair ends the list. Any entry added later should keep the same
        // question-then-answer order and a unique clip name.
        Messages.Add(new Message { TextBeforeCommand = "We love your enthusiasm! There are many ways to support and help shape Juice Pro. Join us on social media, share our posts, and let us know what features you'd like to see. Your feedback and support help us make Juice Pro even better for everyone.", Avatar = "logo_juicepro.png", AudioFileName = "JP_A8.mp3", BackgroundColor = (Color)Application.Current!.Resources["Gray200"], IsQuestion = false });
    }
}
