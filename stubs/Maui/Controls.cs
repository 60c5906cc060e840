// Stands in for MAUI's views and layouts (Microsoft.Maui.Controls): the members that the project's XAML and code
// use, with no renderer behind them.
using System.Windows.Input;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls;

[Flags]
public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }
public enum NamedSize { Default, Micro, Small, Medium, Large }
public enum StackOrientation { Vertical, Horizontal }
public enum LayoutAlignment { Start, Center, End, Fill }

public readonly struct LayoutOptions(LayoutAlignment alignment, bool expands)
{
    public static readonly LayoutOptions Start = new(LayoutAlignment.Start, false);
    public static readonly LayoutOptions Center = new(LayoutAlignment.Center, false);
    public static readonly LayoutOptions End = new(LayoutAlignment.End, false);
    public static readonly LayoutOptions Fill = new(LayoutAlignment.Fill, false);
    public static readonly LayoutOptions CenterAndExpand = new(LayoutAlignment.Center, true);
    public static readonly LayoutOptions FillAndExpand = new(LayoutAlignment.Fill, true);

    public LayoutAlignment Alignment { get; } = alignment;
    public bool Expands { get; } = expands;
}

public static class Device
{
    /// <summary>
    /// The sizes are fixed here, with 14 for Default. MAUI asks the platform, so its sizes differ
    /// by platform and device.
    /// </summary>
    public static double GetNamedSize(NamedSize size, Type targetElementType) => size switch
    {
        NamedSize.Micro => 10,
        NamedSize.Small => 12,
        NamedSize.Medium => 17,
        NamedSize.Large => 22,
        _ => 14,
    };
}

public class Label : View
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Label));
    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Label));
    public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Label), 14.0);
    public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(Label));

    FormattedString _formattedText;

    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
    public FormattedString FormattedText { get => _formattedText; set => ReplaceChild(ref _formattedText, value); }
    /// <summary>
    /// FontFamily, Padding, LineBreakMode and TextDecorations are plain properties here, so styles,
    /// bindings and change events skip them. In MAUI they are bindable.
    /// </summary>
    public string FontFamily { get; set; }
    public Thickness Padding { get; set; }
    public LineBreakMode LineBreakMode { get; set; }
    public TextDecorations TextDecorations { get; set; }
}

[ContentProperty(nameof(Spans))]
public sealed class FormattedString : Element
{
    public FormattedString() => Spans = ChildList<Span>();

    public IList<Span> Spans { get; }
}

public sealed class Span : Element
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Span));

    public Span() => GestureRecognizers = ChildList<IGestureRecognizer>();

    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public Color TextColor { get; set; }
    public string FontFamily { get; set; }
    public double FontSize { get; set; }
    public FontAttributes FontAttributes { get; set; }
    public TextDecorations TextDecorations { get; set; }
    public IList<IGestureRecognizer> GestureRecognizers { get; }
}

public class Entry : View
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Entry));
    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Entry));

    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public string Placeholder { get; set; }
    public Color PlaceholderColor { get; set; }
    public string FontFamily { get; set; }
}

public class Button : View
{
    /// <summary>
    /// Text, ImageSource and CornerRadius are plain properties here, and there is no Command. In
    /// MAUI's Button all of these are bindable.
    /// </summary>
    public string Text { get; set; }
    public ImageSource ImageSource { get; set; }
    public int CornerRadius { get; set; }

    public event EventHandler Clicked;

    public void SendClicked() => Clicked?.Invoke(this, EventArgs.Empty);
}

public class ImageButton : View
{
    public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(ImageButton));
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ImageButton));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ImageButton));

    public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

    public event EventHandler Clicked;

    public void SendClicked()
    {
        Clicked?.Invoke(this, EventArgs.Empty);
        if (Command?.CanExecute(CommandParameter) == true)
            Command.Execute(CommandParameter);
    }
}

public abstract class ImageSource
{
    /// <summary>
    /// Every string becomes a file source here. MAUI makes a UriImageSource from an absolute URI
    /// whose scheme is not file.
    /// </summary>
    public static implicit operator ImageSource(string source) => new FileImageSource { File = source };
}

public sealed class FileImageSource : ImageSource
{
    public string File { get; set; }

    public override string ToString() => File;
}

public class Image : View
{
    public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(Image));

    public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
    public Aspect Aspect { get; set; }
}

public class CheckBox : View
{
    /// <summary>
    /// IsChecked is a plain property with no CheckedChanged event here. In MAUI it is bindable and
    /// raises CheckedChanged.
    /// </summary>
    public bool IsChecked { get; set; }
}

public class BoxView : View
{
    public Color Color { get; set; }
}

public class IndicatorView : View
{
    public double IndicatorSize { get; set; }
    public Color IndicatorColor { get; set; }
    public int Count { get; set; }
    public int Position { get; set; }
}

[ContentProperty(nameof(Content))]
public class ContentView : View
{
    View _content;

    public View Content { get => _content; set => ReplaceChild(ref _content, value); }
    public Thickness Padding { get; set; }
}

public class Frame : ContentView
{
    public float CornerRadius { get; set; }
    public bool HasShadow { get; set; }
    public Color BorderColor { get; set; }
}

public class ScrollView : ContentView
{
    public ScrollOrientation Orientation { get; set; }
    public ScrollBarVisibility VerticalScrollBarVisibility { get; set; }
}

[ContentProperty(nameof(Children))]
public abstract class Layout : View
{
    protected Layout() => Children = ChildList<View>();

    public IList<View> Children { get; }
    public Thickness Padding { get; set; }
}

public class StackBase : Layout
{
    public double Spacing { get; set; }
}

public class StackLayout : StackBase
{
    public StackOrientation Orientation { get; set; }
}

public class VerticalStackLayout : StackBase
{
}

public class HorizontalStackLayout : StackBase
{
}

public sealed class ColumnDefinition
{
    public ColumnDefinition()
    {
    }

    public ColumnDefinition(GridLength width) => Width = width;

    public GridLength Width { get; set; } = GridLength.Star;
}

public sealed class RowDefinition
{
    public RowDefinition()
    {
    }

    public RowDefinition(GridLength height) => Height = height;

    public GridLength Height { get; set; } = GridLength.Star;
}

public class Grid : Layout
{
    public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid));
    public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid));

    public IList<RowDefinition> RowDefinitions { get; set; } = new List<RowDefinition>();
    public IList<ColumnDefinition> ColumnDefinitions { get; set; } = new List<ColumnDefinition>();
    public double ColumnSpacing { get; set; }

    public static int GetRow(BindableObject bindable) => (int)bindable.GetValue(RowProperty);
    public static void SetRow(BindableObject bindable, int value) => bindable.SetValue(RowProperty, value);
    public static int GetColumn(BindableObject bindable) => (int)bindable.GetValue(ColumnProperty);
    public static void SetColumn(BindableObject bindable, int value) => bindable.SetValue(ColumnProperty, value);
}

public class FlexLayout : Layout
{
    public Layouts.FlexDirection Direction { get; set; }
    public Layouts.FlexJustify JustifyContent { get; set; }
    public Layouts.FlexAlignItems AlignItems { get; set; }
    public Layouts.FlexWrap Wrap { get; set; }
}

public enum SwipeMode { Reveal, Execute }
public enum SwipeDirection { Right, Left, Up, Down }
public enum OpenSwipeItem { LeftItems, TopItems, RightItems, BottomItems }

public sealed class SwipeStartedEventArgs(SwipeDirection swipeDirection) : EventArgs
{
    public SwipeDirection SwipeDirection { get; } = swipeDirection;
}

public sealed class SwipeEndedEventArgs(SwipeDirection swipeDirection, bool isOpen) : EventArgs
{
    public SwipeDirection SwipeDirection { get; } = swipeDirection;
    public bool IsOpen { get; } = isOpen;
}

[ContentProperty(nameof(Items))]
public sealed class SwipeItems : Element
{
    public SwipeItems() => Items = ChildList<Element>();

    public SwipeMode Mode { get; set; }
    public IList<Element> Items { get; }
}

public class SwipeItemView : ContentView
{
}

public class SwipeView : ContentView
{
    SwipeItems _leftItems;

    public SwipeItems LeftItems { get => _leftItems; set => ReplaceChild(ref _leftItems, value); }

    // Whether the left items show; the platform's view knows it.
    public bool IsOpen { get; private set; }

    public event EventHandler<SwipeStartedEventArgs> SwipeStarted;
    public event EventHandler<SwipeEndedEventArgs> SwipeEnded;

    /// <summary>
    /// Asking for any side but the left leaves the view closed here, and the animated flag is
    /// ignored. MAUI opens the side that was asked for.
    /// </summary>
    public void Open(OpenSwipeItem openSwipeItem, bool animated = true) => IsOpen = openSwipeItem == OpenSwipeItem.LeftItems && LeftItems != null;

    public void Close(bool animated = true) => IsOpen = false;

    public void SendSwipeStarted(SwipeStartedEventArgs args) => SwipeStarted?.Invoke(this, args);

    public void SendSwipeEnded(SwipeEndedEventArgs args) => SwipeEnded?.Invoke(this, args);
}
