// Stands in for CommunityToolkit.Maui's behaviors and animations: email validation of an entry's text, the status
// bar's colour, and an animation run when the view is tapped.
using System.ComponentModel;
using System.Text.RegularExpressions;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Behaviors
{
    /// <summary>
    /// Holding the colour has no effect in this stub; the toolkit's behavior sets the platform's
    /// status bar to it.
    /// </summary>
    public sealed class StatusBarBehavior : Behavior<Page>
    {
        public Color StatusBarColor { get; set; }
    }

    /// <summary>
    /// Only the value-changed flag exists here, and only it triggers validation; the toolkit's enum
    /// also has flags for validating on attaching, focusing and unfocusing.
    /// </summary>
    [Flags]
    public enum ValidationFlags { None = 0, ValidateOnValueChanged = 8 }

    public abstract class ValidationBehavior : Behavior<VisualElement>
    {
        // Valid until a value has been validated.
        public static readonly BindableProperty IsValidProperty = BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(ValidationBehavior), true);

        VisualElement _view;

        public bool IsValid { get => (bool)GetValue(IsValidProperty); set => SetValue(IsValidProperty, value); }
        public Style InvalidStyle { get; set; }
        public ValidationFlags Flags { get; set; }

        protected abstract bool IsValidValue(object value);

        protected override void OnAttachedTo(VisualElement bindable)
        {
            _view = bindable;
            bindable.PropertyChanged += OnViewPropertyChanged;
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            bindable.PropertyChanged -= OnViewPropertyChanged;
            _view = null;
        }

        void OnViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(Entry.Text) || !Flags.HasFlag(ValidationFlags.ValidateOnValueChanged))
                return;
            IsValid = IsValidValue(((Entry)_view).Text);
            _view.Style = IsValid ? null : InvalidStyle;
        }
    }

    public class EmailValidationBehavior : ValidationBehavior
    {
        static readonly Regex Email = new(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        protected override bool IsValidValue(object value) => value is string text && Email.IsMatch(text);
    }

    public class AnimationBehavior : Behavior<View>
    {
        readonly TapGestureRecognizer _tap = new();

        public AnimationBehavior() => _tap.Tapped += async (sender, e) => await AnimationType.Animate((View)sender);

        public Animations.BaseAnimation AnimationType { get; set; }

        protected override void OnAttachedTo(View bindable) => bindable.GestureRecognizers.Add(_tap);

        protected override void OnDetachingFrom(View bindable) => bindable.GestureRecognizers.Remove(_tap);
    }
}

namespace CommunityToolkit.Maui.Animations
{
    public abstract class BaseAnimation
    {
        public uint Length { get; set; } = 250;
        public Easing Easing { get; set; } = Easing.Linear;

        public abstract Task Animate(VisualElement view);
    }

    // Fades the view to Opacity and back.
    public class FadeAnimation : BaseAnimation
    {
        public double Opacity { get; set; } = 0.3;

        public override async Task Animate(VisualElement view)
        {
            var original = view.Opacity;
            await view.FadeTo(Opacity, Length, Easing);
            await view.FadeTo(original, Length, Easing);
        }
    }
}
