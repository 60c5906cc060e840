// Stands in for MAUI's templates, commands and items views (Microsoft.Maui.Controls): each item of the source is
// realized from the item template with the item as its BindingContext, and again when the collection changes.
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;

namespace Microsoft.Maui.Controls;

public class DataTemplate
{
    readonly Func<object> _loadTemplate;

    public DataTemplate(Func<object> loadTemplate) => _loadTemplate = loadTemplate;

    public DataTemplate(Type type) : this(() => Activator.CreateInstance(type))
    {
    }

    public object CreateContent() => _loadTemplate();
}

public class Command : ICommand
{
    readonly Action<object> _execute;

    public Command(Action execute) : this(_ => execute())
    {
    }

    protected Command(Action<object> execute) => _execute = execute;

    public event EventHandler CanExecuteChanged;

    /// <summary>
    /// Always true in this stub, whereas MAUI's Command can take a canExecute function and raises
    /// CanExecuteChanged from ChangeCanExecute.
    /// </summary>
    public bool CanExecute(object parameter) => true;

    public void Execute(object parameter) => _execute(parameter);
}

public sealed class Command<T> : Command
{
    public Command(Action<T> execute) : base(parameter => execute((T)parameter))
    {
    }
}

public enum ItemsLayoutOrientation { Vertical, Horizontal }
public enum SnapPointsAlignment { Start, Center, End }
public enum SnapPointsType { None, Mandatory, MandatorySingle }
public enum SeparatorVisibility { Default, None }
public enum ListViewSelectionMode { None, Single }

public abstract class ItemsLayout
{
    public SnapPointsAlignment SnapPointsAlignment { get; set; }
    public SnapPointsType SnapPointsType { get; set; }
}

public class LinearItemsLayout(ItemsLayoutOrientation orientation) : ItemsLayout
{
    public ItemsLayoutOrientation Orientation { get; } = orientation;
    public double ItemSpacing { get; set; }
}

public abstract class ItemsView : View
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView),
        propertyChanged: (b, o, n) => ((ItemsView)b).OnItemsSourceChanged(o, n));

    DataTemplate _itemTemplate;

    public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public DataTemplate ItemTemplate { get => _itemTemplate; set { _itemTemplate = value; Realize(); } }

    void OnItemsSourceChanged(object oldSource, object newSource)
    {
        if (oldSource is INotifyCollectionChanged oldCollection)
            oldCollection.CollectionChanged -= OnCollectionChanged;
        if (newSource is INotifyCollectionChanged newCollection)
            newCollection.CollectionChanged += OnCollectionChanged;
        Realize();
    }

    void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Realize();

    protected virtual void Realize()
    {
        foreach (var child in LogicalChildren.Where(c => c is not IGestureRecognizer).ToList())
            RemoveLogicalChild(child);
        if (ItemTemplate == null || ItemsSource == null)
            return;
        // Every item is realized at once here, whereas MAUI's CollectionView and ListView create
        // views only for items near the visible area.
        foreach (var item in ItemsSource)
        {
            var content = (BindableObject)ItemTemplate.CreateContent();
            content.BindingContext = item;
            AddLogicalChild(content);
        }
    }
}

public class CollectionView : ItemsView
{
    public ItemsLayout ItemsLayout { get; set; }
}

public class CarouselView : ItemsView
{
    public ItemsLayout ItemsLayout { get; set; }
    public IndicatorView IndicatorView { get; set; }
    public Thickness PeekAreaInsets { get; set; }
    public bool Loop { get; set; }

    protected override void Realize()
    {
        base.Realize();
        if (IndicatorView != null)
            IndicatorView.Count = ItemsSource?.Cast<object>().Count() ?? 0;
    }
}

public class ListView : ItemsView
{
    public bool HasUnevenRows { get; set; }
    public SeparatorVisibility SeparatorVisibility { get; set; }
    public ListViewSelectionMode SelectionMode { get; set; }
}

public abstract class Cell : Element
{
}

[ContentProperty(nameof(View))]
public class ViewCell : Cell
{
    View _view;

    public View View { get => _view; set => ReplaceChild(ref _view, value); }
}
