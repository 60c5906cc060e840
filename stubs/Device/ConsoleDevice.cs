// Stands in for the phone's side of MAUI: it builds the app from MauiProgram, shows the Shell's current page as
// text on the main thread, numbers what a person can touch, and turns typed commands into taps, text, checks,
// swipes and navigation. There is no renderer: layout, fonts, images and colours are only named.
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Hosting;

namespace ConsoleHost;

public sealed class ConsoleDevice
{
    public const string Help = "Commands: tap N, type N TEXT, check N, swipe N, go ROUTE (home, details, faq, signup), look, quit";

    readonly List<object> _touchables = new();
    readonly Dictionary<ShellItem, View> _flyoutItemViews = new();

    // What the app handed to the device: opened URLs and toasts.
    public List<string> Output { get; } = new();

    public Shell Shell { get; private set; }

    public static ConsoleDevice Start(Func<MauiApp> createMauiApp)
    {
        var device = new ConsoleDevice();
        HostOutput.Written += line =>
        {
            lock (device.Output)
                device.Output.Add(line);
        };
        device.Run(() =>
        {
            var app = (Application)createMauiApp().Services.GetRequiredService<IApplication>();
            device.Shell = (Shell)app.MainPage;
            app.MainPage.SendAppearing();
        });
        return device;
    }

    // Runs the action on the main thread and waits for it.
    public T Run<T>(Func<T> action) => Dispatcher.Main.IsDispatchRequired ? Dispatcher.Main.DispatchAsync(action).GetAwaiter().GetResult() : action();

    public void Run(Action action) => Run(() =>
    {
        action();
        return 0;
    });

    public static IEnumerable<Element> Descendants(Element root) =>
        root.LogicalChildren.SelectMany(child => Descendants(child).Prepend(child));

    public string Render() => Run(() =>
    {
        _touchables.Clear();
        var text = new StringBuilder($"=== {Shell.Title} (flyout) ===\n");
        Show(Shell.FlyoutHeader as Element, text, "");
        foreach (var item in Shell.Items)
        {
            if (!_flyoutItemViews.TryGetValue(item, out var view))
            {
                _flyoutItemViews[item] = view = (View)Shell.ItemTemplate.CreateContent();
                view.BindingContext = item;
            }
            var title = string.Join(" ", Descendants(view).OfType<Label>().Select(l => l.Text));
            text.AppendLine($"[{Touchable(item)}] {title}{(item == Shell.CurrentItem ? "   <- shown" : "")}");
        }
        Show(Shell.FlyoutFooter as Element, text, "");
        text.AppendLine($"=== {Shell.CurrentPage.Title} ===");
        Show(Shell.CurrentPage, text, "");
        return text.ToString();
    });

    public string Execute(string command)
    {
        var words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0] == "look")
            return Render();
        string said;
        try
        {
            said = Run(() => words[0] switch
            {
                "tap" => Tap(Target(words)),
                "type" => Type((Entry)Target(words), words.Length > 2 ? words[2] : ""),
                "check" => Check((CheckBox)Target(words)),
                "swipe" => Swipe((SwipeView)Target(words)),
                "go" => Go(words),
                _ => Help,
            });
        }
        catch (Exception e) when (e is InvalidCastException or ArgumentException or IndexOutOfRangeException)
        {
            said = "That can't be done: " + e.Message;
        }
        Thread.Sleep(300);
        return (said.Length > 0 ? said + "\n" : "") + Render();
    }

    // A person's tap on a flyout item, a button, a span or a view with tap gesture recognizers.
    public string Tap(object target)
    {
        switch (target)
        {
            case ShellItem item:
                Shell.GoToAsync("//" + item.Items[0].Route);
                break;
            case Button { IsEnabled: false }:
                return "The button is disabled.";
            case Button button:
                button.SendClicked();
                break;
            case ImageButton imageButton:
                imageButton.SendClicked();
                break;
            case Span span:
                foreach (var recognizer in span.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    recognizer.SendTapped(span);
                break;
            case View view:
                foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    recognizer.SendTapped(view);
                break;
        }
        return "";
    }

    /// <summary>
    /// Every swipe here is reported as rightward and only toggles the left items open or shut,
    /// whereas on a device the gesture's direction decides which side opens.
    /// </summary>
    public static string Swipe(SwipeView swipeView)
    {
        swipeView.SendSwipeStarted(new SwipeStartedEventArgs(SwipeDirection.Right));
        if (swipeView.IsOpen)
            swipeView.Close();
        else
            swipeView.Open(OpenSwipeItem.LeftItems);
        swipeView.SendSwipeEnded(new SwipeEndedEventArgs(SwipeDirection.Right, swipeView.IsOpen));
        return "";
    }

    /// <summary>
    /// The whole text is set at once, so TextChanged fires a single time, whereas typing on a
    /// device changes Text one keystroke at a time.
    /// </summary>
    static string Type(Entry entry, string text)
    {
        entry.Text = text;
        return "";
    }

    static string Check(CheckBox checkBox)
    {
        checkBox.IsChecked = !checkBox.IsChecked;
        return "";
    }

    string Go(string[] words)
    {
        Shell.GoToAsync("//" + words[1]);
        return "";
    }

    object Target(string[] words) => int.TryParse(words.ElementAtOrDefault(1), out var n) && n >= 1 && n <= _touchables.Count
        ? _touchables[n - 1]
        : throw new ArgumentException($"no element numbered {words.ElementAtOrDefault(1)}");

    int Touchable(object target)
    {
        _touchables.Add(target);
        return _touchables.Count;
    }

    void Show(Element element, StringBuilder text, string indent)
    {
        if (element == null || element is VisualElement { IsVisible: false } || element is IGestureRecognizer)
            return;
        if (element is Frame { HorizontalOptions.Alignment: LayoutAlignment.End })
            indent += "            ";
        if (element is View view && element is not Label && view.GestureRecognizers.Any())
            text.AppendLine($"{indent}[{Touchable(view)}] (tap here)");
        switch (element)
        {
            case Label label:
                var line = label.FormattedText == null
                    ? label.Text
                    : string.Concat(label.FormattedText.Spans.Select(s => s.GestureRecognizers.Any() && !string.IsNullOrEmpty(s.Text) ? $"[{Touchable(s)}: {s.Text}]" : s.Text));
                if (!string.IsNullOrWhiteSpace(line))
                    text.AppendLine(indent + line);
                return;
            case Entry entry:
                var invalid = entry.TextColor == Colors.Red ? "  (invalid)" : "";
                text.AppendLine($"{indent}[{Touchable(entry)}] Entry: {(string.IsNullOrEmpty(entry.Text) ? $"({entry.Placeholder})" : entry.Text)}{invalid}");
                return;
            case Button button:
                text.AppendLine($"{indent}[{Touchable(button)}] Button {button.Text ?? button.ImageSource?.ToString()}{(button.IsEnabled ? "" : " (disabled)")}");
                return;
            case ImageButton imageButton:
                text.AppendLine($"{indent}[{Touchable(imageButton)}] ImageButton {imageButton.Source}");
                return;
            case Image image:
                text.AppendLine($"{indent}Image {image.Source}");
                return;
            case CheckBox checkBox:
                text.AppendLine($"{indent}[{Touchable(checkBox)}] [{(checkBox.IsChecked ? "x" : " ")}]");
                return;
            case BoxView boxView:
                text.AppendLine($"{indent}BoxView {(boxView.BackgroundColor ?? boxView.Color)?.ToArgbHex()}");
                return;
            case IndicatorView indicator:
                text.AppendLine($"{indent}Indicator {new string('o', indicator.Count)} {indicator.IndicatorColor?.ToArgbHex()}");
                return;
            case SwipeView swipeView:
                text.AppendLine($"{indent}[{Touchable(swipeView)}] SwipeView ({(swipeView.IsOpen ? "open" : "closed")})");
                Show(swipeView.Content, text, indent + "  ");
                foreach (var item in swipeView.IsOpen ? swipeView.LeftItems.Items : [])
                    Show(item, text, indent + "  ");
                return;
            case Frame { BackgroundColor.Alpha: > 0 } frame:
                text.AppendLine($"{indent}Frame {frame.BackgroundColor.ToArgbHex()}");
                break;
        }
        var children = element.LogicalChildren.AsEnumerable();
        if (element is Grid)
            children = children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn);
        foreach (var child in children)
        {
            if (element is ItemsView)
                text.AppendLine(indent + "  --");
            Show(child, text, element is ItemsView ? indent + "  " : indent);
        }
    }
}
