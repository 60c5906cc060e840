/*
 * Carries the text, linked command, avatar and audio file of one chat message for a bound view,
 * and reports playback through PropertyChanged. Setting IsPlaying raises a change for it even when
 * the value is the same. It then assigns PlayPauseIcon, which raises a second change, so the shown
 * icon follows the state. AvatarColumn and TextAlignment are computed from IsQuestion, which
 * raises nothing, so a later change to IsQuestion is not shown.
 */
using System.ComponentModel;
using System.Windows.Input;

namespace Health_Pro_Common;

// One chat message of the FAQ: a question (avatar on the left) or an answer (avatar on the right), with its audio clip.
public class Message : INotifyPropertyChanged
{
    private bool _isPlaying;
    /// <summary>
    /// Starts as the play icon to match _isPlaying starting false.
    /// </summary>
    private string _playPauseIcon = "icon_play.svg";

    public event PropertyChangedEventHandler PropertyChanged;

    public string TextBeforeCommand { get; set; }
    public string CommandText { get; set; }
    public string TextAfterCommand { get; set; }
    public ICommand CommandAction { get; set; }
    public string Avatar { get; set; }
    public string AudioFileName { get; set; }
    public Color BackgroundColor { get; set; }
    public bool IsQuestion { get; set; }

    public bool IsPlaying
    {
        get => _isPlaying;
        set
        {
            _isPlaying = value;
            OnPropertyChanged(nameof(IsPlaying));
            PlayPauseIcon = value ? "icon_pause.svg" : "icon_play.svg";
        }
    }

    public string PlayPauseIcon
    {
        get => _playPauseIcon;
        set
        {
            _playPauseIcon = value;
            OnPropertyChanged(nameof(PlayPauseIcon));
        }
    }

    public int AvatarColumn => IsQuestion ? 0 : 2;

    public LayoutOptions TextAlignment => IsQuestion ? LayoutOptions.Start : LayoutOptions.End;

    private void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
