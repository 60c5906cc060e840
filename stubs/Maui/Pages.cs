// Stands in for MAUI's application, resources, pages and Shell (Microsoft.Maui.Controls): routes select their
// flyout item, its page is built once from its ContentTemplate, and pages hear when they appear and disappear.
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls;

public class ResourceDictionary
{
    readonly Dictionary<string, object> _values = new();
    Uri _source;

    public ICollection<ResourceDictionary> MergedDictionaries { get; } = new List<ResourceDictionary>();

    public Uri Source
    {
        get => _source;
        set
        {
            _source = value;
            Xaml.Extensions.LoadFromXaml(this, value.OriginalString);
        }
    }

    public object this[string key]
    {
        get => TryGetValue(key, out var value) ? value : throw new KeyNotFoundException($"The resource '{key}' is not present in the dictionary.");
        set => _values[key] = value;
    }

    public void Add(string key, object value) => _values.Add(key, value);

    public bool TryGetValue(string key, out object value)
    {
        if (_values.TryGetValue(key, out value))
            return true;
        foreach (var merged in MergedDictionaries.Reverse())
        {
            if (merged.TryGetValue(key, out value))
                return true;
        }
        return false;
    }
}

public class Application : Element, IApplication
{
    Page _mainPage;

    public Application() => Current = this;

    public static Application Current { get; set; }

    public ResourceDictionary Resources { get; set; } = new();

    public Page MainPage { get => _mainPage; set => ReplaceChild(ref _mainPage, value); }
}

public class Page : VisualElement
{
    public string Title { get; set; }

    protected virtual void OnAppearing()
    {
    }

    protected virtual void OnDisappearing()
    {
    }

    // The platform calls these when the page comes on screen and leaves it.
    public virtual void SendAppearing() => OnAppearing();

    /// <summary>
    /// Each call runs the page's override again, and so does SendAppearing above; MAUI's Page skips
    /// a repeat call, so a page that has already appeared, or already disappeared, hears nothing
    /// more.
    /// </summary>
    public virtual void SendDisappearing() => OnDisappearing();
}

[ContentProperty(nameof(Content))]
public class ContentPage : Page
{
    View _content;

    public View Content { get => _content; set => ReplaceChild(ref _content, value); }
}

public class ShellContent : Element
{
    Page _page;

    public string Route { get; set; }
    public DataTemplate ContentTemplate { get; set; }

    internal Page Page
    {
        get
        {
            if (_page == null)
                ReplaceChild(ref _page, (Page)ContentTemplate.CreateContent());
            return _page;
        }
    }
}

[ContentProperty(nameof(Items))]
public class ShellItem : Element
{
    public ShellItem() => Items = ChildList<ShellContent>();

    public string Title { get; set; }
    public IList<ShellContent> Items { get; }
}

public class FlyoutItem : ShellItem
{
}

public enum ScrollMode { Disabled, Enabled, Auto }

[ContentProperty(nameof(Items))]
public class Shell : Page
{
    public static readonly BindableProperty FlyoutBehaviorProperty = BindableProperty.CreateAttached("FlyoutBehavior", typeof(FlyoutBehavior), typeof(Shell), FlyoutBehavior.Flyout);

    object _flyoutHeader;
    object _flyoutFooter;

    public Shell() => Items = ChildList<ShellItem>();

    public static Shell Current => Application.Current?.MainPage as Shell;

    public IList<ShellItem> Items { get; }
    public ShellItem CurrentItem { get; private set; }
    public Page CurrentPage => CurrentItem?.Items[0].Page;
    public DataTemplate ItemTemplate { get; set; }
    public object FlyoutHeader { get => _flyoutHeader; set => ReplaceChild(ref _flyoutHeader, value); }
    public object FlyoutFooter { get => _flyoutFooter; set => ReplaceChild(ref _flyoutFooter, value); }
    public Color FlyoutBackgroundColor { get; set; }
    public ScrollMode FlyoutVerticalScrollMode { get; set; }

    public static void SetFlyoutBehavior(BindableObject obj, FlyoutBehavior value) => obj.SetValue(FlyoutBehaviorProperty, value);

    // "//route" selects the flyout item whose content has that route.
    public Task GoToAsync(string state)
    {
        var route = state.TrimStart('/');
        var item = Items.FirstOrDefault(i => i.Items.Any(c => c.Route == route))
            ?? throw new ArgumentException($"unable to figure out route for: {state}", nameof(state));
        if (item != CurrentItem)
        {
            CurrentPage?.SendDisappearing();
            CurrentItem = item;
            CurrentPage.SendAppearing();
        }
        // The task is already complete when it is returned, so the switch and its page events have
        // finished before the caller awaits; MAUI's Shell navigates asynchronously.
        return Task.CompletedTask;
    }

    public override void SendAppearing()
    {
        base.SendAppearing();
        CurrentItem ??= Items.FirstOrDefault();
        CurrentPage?.SendAppearing();
    }
}
