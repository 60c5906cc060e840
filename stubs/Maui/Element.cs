// Stands in for MAUI's element tree (Microsoft.Maui.Controls): parents and logical children, names, styles,
// behaviors and gesture recognizers.
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls;

[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public sealed class ContentPropertyAttribute(string name) : Attribute
{
    public string Name { get; } = name;
}

// A collection whose additions and removals its owner hears of.
public sealed class ChildCollection<T>(Action<T> added, Action<T> removed) : Collection<T>
{
    protected override void InsertItem(int index, T item)
    {
        base.InsertItem(index, item);
        added(item);
    }

    protected override void RemoveItem(int index)
    {
        var item = this[index];
        base.RemoveItem(index);
        removed(item);
    }

    protected override void SetItem(int index, T item)
    {
        RemoveItem(index);
        InsertItem(index, item);
    }

    protected override void ClearItems()
    {
        while (Count > 0)
            RemoveItem(Count - 1);
    }
}

public class Element : BindableObject
{
    readonly List<Element> _logicalChildren = new();
    Element _parent;

    internal Dictionary<string, object> NameScope { get; set; }

    public Element Parent
    {
        get => _parent;
        set
        {
            _parent = value;
            if (value != null)
                SetInheritedBindingContext(this, value.BindingContext);
        }
    }

    public IReadOnlyList<Element> LogicalChildren => _logicalChildren;

    /// <summary>
    /// The search goes on through every outer scope and gives null when no scope holds the name.
    /// MAUI looks only in the nearest name scope and throws when the element is in none.
    /// </summary>
    public object FindByName(string name)
    {
        for (var element = this; element != null; element = element.Parent)
        {
            if (element.NameScope != null && element.NameScope.TryGetValue(name, out var found))
                return found;
        }
        return null;
    }

    internal void AddLogicalChild(object child)
    {
        if (child is not Element element)
            return;
        _logicalChildren.Add(element);
        element.Parent = this;
    }

    internal void RemoveLogicalChild(object child)
    {
        if (child is Element element && _logicalChildren.Remove(element))
            element.Parent = null;
    }

    internal void ReplaceChild<T>(ref T field, T value)
    {
        RemoveLogicalChild(field);
        field = value;
        AddLogicalChild(value);
    }

    internal ChildCollection<T> ChildList<T>() => new(item => AddLogicalChild(item), item => RemoveLogicalChild(item));

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        foreach (var child in _logicalChildren)
            SetInheritedBindingContext(child, BindingContext);
    }
}

public static class NameScopeExtensions
{
    public static T FindByName<T>(this Element element, string name) => (T)element.FindByName(name);
}

/// <summary>
/// The dark color is never used, and a theme change does not update the value. MAUI applies the
/// current theme's color and follows later changes.
/// </summary>
public static class BindableObjectExtensions
{
    // The console device runs in the light theme.
    public static void SetAppThemeColor(this BindableObject self, BindableProperty targetProperty, Color light, Color dark) =>
        self.SetValue(targetProperty, light);
}

public interface IAnimatable
{
}

public class VisualElement : Element, IAnimatable
{
    public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement));
    public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
    /// <summary>
    /// Opacity is stored as given here. MAUI coerces it into the range 0 through 1.
    /// </summary>
    public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1.0);

    Style _style;

    public VisualElement() => Behaviors = new ChildCollection<Behavior>(b => b.AttachTo(this), b => b.DetachFrom(this));

    public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
    public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
    public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
    /// <summary>
    /// HeightRequest through Shadow are plain properties here, so bindings, style setters and
    /// PropertyChanged do not reach them. In MAUI they are bindable.
    /// </summary>
    public double HeightRequest { get; set; } = -1;
    public double WidthRequest { get; set; } = -1;
    public bool IsVisible { get; set; } = true;
    public double ScaleX { get; set; } = 1;
    public double ScaleY { get; set; } = 1;
    public double TranslationX { get; set; }
    public double TranslationY { get; set; }
    public Shadow Shadow { get; set; }
    public IList<Behavior> Behaviors { get; }

    public Style Style
    {
        get => _style;
        set
        {
            foreach (var setter in _style?.Setters ?? [])
                ClearStyleValue(setter.Property);
            _style = value;
            foreach (var setter in _style?.Setters ?? [])
                SetStyleValue(setter.Property, XamlLoader.ConvertTo(setter.Value, setter.Property.ReturnType));
        }
    }
}

public class View : VisualElement
{
    public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);

    public View() => GestureRecognizers = ChildList<IGestureRecognizer>();

    public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
    /// <summary>
    /// Unlike HorizontalOptions, VerticalOptions and Margin are plain properties here. MAUI makes
    /// both bindable.
    /// </summary>
    public LayoutOptions VerticalOptions { get; set; } = LayoutOptions.Fill;
    public Thickness Margin { get; set; }
    public IList<IGestureRecognizer> GestureRecognizers { get; }
}

public abstract class Behavior : BindableObject
{
    internal abstract void AttachTo(BindableObject bindable);
    internal abstract void DetachFrom(BindableObject bindable);
}

public abstract class Behavior<T> : Behavior where T : BindableObject
{
    internal override void AttachTo(BindableObject bindable) => OnAttachedTo((T)bindable);
    internal override void DetachFrom(BindableObject bindable) => OnDetachingFrom((T)bindable);

    protected virtual void OnAttachedTo(T bindable)
    {
    }

    protected virtual void OnDetachingFrom(T bindable)
    {
    }
}

public interface IGestureRecognizer
{
}

public class GestureRecognizer : Element, IGestureRecognizer
{
}

public sealed class TappedEventArgs(object parameter) : EventArgs
{
    public object Parameter { get; } = parameter;
}

public sealed class TapGestureRecognizer : GestureRecognizer
{
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TapGestureRecognizer));

    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object CommandParameter { get; set; }

    public event EventHandler<TappedEventArgs> Tapped;

    // What the platform does when a person taps the view that holds this recognizer.
    public void SendTapped(Element sender)
    {
        Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
        if (Command?.CanExecute(CommandParameter) == true)
            Command.Execute(CommandParameter);
    }
}

public sealed class Shadow
{
    public Point Offset { get; set; }
    public float Radius { get; set; }
    public Brush Brush { get; set; }
    public float Opacity { get; set; }
}

public abstract class Brush
{
    public static implicit operator Brush(Color color) => new SolidColorBrush(color);
}

public sealed class SolidColorBrush(Color color) : Brush
{
    public Color Color { get; } = color;
}

[ContentProperty(nameof(Setters))]
public sealed class Style
{
    public Type TargetType { get; set; }
    public IList<Setter> Setters { get; } = new List<Setter>();
}

public sealed class Setter
{
    public BindableProperty Property { get; set; }
    public object Value { get; set; }
}

public static class VisualStateManager
{
    public static readonly BindableProperty VisualStateGroupsProperty = BindableProperty.CreateAttached("VisualStateGroups", typeof(IList<VisualStateGroup>), typeof(VisualStateManager));

    public static IList<VisualStateGroup> GetVisualStateGroups(VisualElement visualElement)
    {
        if (visualElement.GetValue(VisualStateGroupsProperty) is not IList<VisualStateGroup> groups)
            visualElement.SetValue(VisualStateGroupsProperty, groups = new List<VisualStateGroup>());
        return groups;
    }
}

[ContentProperty(nameof(States))]
public sealed class VisualStateGroup
{
    public string Name { get; set; }
    public IList<VisualState> States { get; } = new List<VisualState>();
}

[ContentProperty(nameof(Setters))]
public sealed class VisualState
{
    public string Name { get; set; }
    public IList<Setter> Setters { get; } = new List<Setter>();
}
