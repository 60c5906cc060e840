// Stands in for MAUI's bindable objects and bindings (Microsoft.Maui.Controls): values, styles, BindingContext
// inheritance and one-way bindings that follow INotifyPropertyChanged along their path.
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Dispatching;

namespace Microsoft.Maui.Controls;

public sealed class BindableProperty
{
    public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);

    BindableProperty(string name, Type returnType, Type declaringType, object defaultValue, BindingPropertyChangedDelegate changed)
    {
        PropertyName = name;
        ReturnType = returnType;
        DeclaringType = declaringType;
        DefaultValue = defaultValue ?? (returnType.IsValueType ? Activator.CreateInstance(returnType) : null);
        Changed = changed;
    }

    public string PropertyName { get; }
    public Type ReturnType { get; }
    public Type DeclaringType { get; }
    public object DefaultValue { get; }
    internal BindingPropertyChangedDelegate Changed { get; }

    /// <summary>
    /// Nothing is checked here. MAUI throws for a null name or type and for a default value that
    /// does not match the return type.
    /// </summary>
    public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
        BindingPropertyChangedDelegate propertyChanged = null) =>
        new(propertyName, returnType, declaringType, defaultValue, propertyChanged);

    public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
        BindingPropertyChangedDelegate propertyChanged = null) =>
        new(propertyName, returnType, declaringType, defaultValue, propertyChanged);

    // The static "{name}Property" field of a type or its bases, as XAML and style setters name it.
    internal static BindableProperty Find(Type type, string name)
    {
        for (var t = type; t != null; t = t.BaseType)
        {
            if (t.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly)?.GetValue(null) is BindableProperty p)
                return p;
        }
        return null;
    }
}

public abstract class BindableObject : INotifyPropertyChanged
{
    public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject),
        propertyChanged: (b, o, n) => b.OnBindingContextChanged());

    readonly Dictionary<BindableProperty, object> _values = new();
    readonly HashSet<BindableProperty> _fromStyle = new();
    readonly Dictionary<BindableProperty, BindingExpression> _bindings = new();
    bool _contextSetLocally;

    public event PropertyChangedEventHandler PropertyChanged;

    public object BindingContext
    {
        get => GetValue(BindingContextProperty);
        set
        {
            _contextSetLocally = true;
            SetValue(BindingContextProperty, value);
        }
    }

    public IDispatcher Dispatcher => Dispatching.Dispatcher.Main;

    public static void SetInheritedBindingContext(BindableObject bindable, object value)
    {
        if (!bindable._contextSetLocally)
            bindable.SetValue(BindingContextProperty, value);
    }

    public object GetValue(BindableProperty property) => _values.TryGetValue(property, out var value) ? value : property.DefaultValue;

    /// <summary>
    /// A local value leaves any binding on the property in place, so the binding's next Apply
    /// writes over it. MAUI's SetValue removes a one-way binding instead.
    /// </summary>
    public void SetValue(BindableProperty property, object value)
    {
        _fromStyle.Remove(property);
        Store(property, value);
    }

    public void ClearValue(BindableProperty property)
    {
        var old = GetValue(property);
        _fromStyle.Remove(property);
        if (_values.Remove(property))
            Changed(property, old, property.DefaultValue);
    }

    // A style's value stands below a local one, and goes when the style does.
    internal void SetStyleValue(BindableProperty property, object value)
    {
        if (_values.ContainsKey(property) && !_fromStyle.Contains(property))
            return;
        Store(property, value);
        _fromStyle.Add(property);
    }

    internal void ClearStyleValue(BindableProperty property)
    {
        if (_fromStyle.Contains(property))
            ClearValue(property);
    }

    void Store(BindableProperty property, object value)
    {
        var old = GetValue(property);
        _values[property] = value;
        Changed(property, old, value);
    }

    void Changed(BindableProperty property, object old, object value)
    {
        if (Equals(old, value))
            return;
        property.Changed?.Invoke(this, old, value);
        OnPropertyChanged(property.PropertyName);
    }

    public void SetBinding(BindableProperty targetProperty, BindingBase binding)
    {
        if (_bindings.Remove(targetProperty, out var old))
            old.Detach();
        // Any binding other than Binding fails this cast with an InvalidCastException. MAUI also
        // accepts other BindingBase kinds such as MultiBinding.
        var expression = new BindingExpression(this, targetProperty, (Binding)binding);
        _bindings[targetProperty] = expression;
        expression.Apply();
    }

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    protected virtual void OnBindingContextChanged()
    {
        foreach (var expression in _bindings.Values.Where(e => e.Binding.Source == null).ToList())
            expression.Apply();
    }
}

public abstract class BindingBase
{
}

/// <summary>
/// Only two modes exist here, and Mode is never read, so every binding runs one way from source to
/// target. MAUI also has TwoWay, OneWayToSource and OneTime.
/// </summary>
public enum BindingMode
{
    Default,
    OneWay,
}

public sealed class Binding : BindingBase
{
    public Binding()
    {
    }

    public Binding(string path) => Path = path;

    public string Path { get; set; } = ".";
    public object Source { get; set; }
    public BindingMode Mode { get; set; }
}

sealed class BindingExpression
{
    readonly BindableObject _target;
    readonly BindableProperty _property;
    readonly List<(INotifyPropertyChanged Source, PropertyChangedEventHandler Handler)> _listening = new();

    public BindingExpression(BindableObject target, BindableProperty property, Binding binding)
    {
        _target = target;
        _property = property;
        Binding = binding;
    }

    public Binding Binding { get; }

    public void Apply()
    {
        Detach();
        var current = Binding.Source ?? _target.BindingContext;
        if (current == null)
            return;
        foreach (var part in Binding.Path.Split('.', StringSplitOptions.RemoveEmptyEntries))
        {
            if (current is INotifyPropertyChanged notifier)
            {
                PropertyChangedEventHandler handler = (_, e) =>
                {
                    if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == part)
                        Apply();
                };
                notifier.PropertyChanged += handler;
                _listening.Add((notifier, handler));
            }
            var property = XamlLoader.FindProperty(current.GetType(), part);
            if (property == null)
                return;
            current = property.GetValue(current);
            if (current == null)
                break;
        }
        _target.SetValue(_property, XamlLoader.ConvertTo(current, _property.ReturnType));
    }

    public void Detach()
    {
        foreach (var (source, handler) in _listening)
            source.PropertyChanged -= handler;
        _listening.Clear();
    }
}
