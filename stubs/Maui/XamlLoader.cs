// Stands in for MAUI's XAML loading (Microsoft.Maui.Controls.Xaml): reads the XAML that the build embeds and builds
// the objects it names for real: attributes with their conversions, property elements, attached properties, content
// properties, events wired to the root's methods, and the markup extensions StaticResource, Binding, x:Reference
// and DataTemplate.
using System.Collections;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;

[assembly: Microsoft.Maui.Controls.XmlnsDefinition("http://schemas.microsoft.com/dotnet/2021/maui", "Microsoft.Maui.Controls")]
[assembly: Microsoft.Maui.Controls.XmlnsDefinition("http://schemas.microsoft.com/dotnet/2021/maui", "Microsoft.Maui.Controls.Shapes")]
[assembly: Microsoft.Maui.Controls.XmlnsDefinition("http://schemas.microsoft.com/dotnet/2021/maui", "Microsoft.Maui.Graphics", AssemblyName = "Microsoft.Maui.Graphics")]

namespace Microsoft.Maui.Controls
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class XmlnsDefinitionAttribute(string xmlNamespace, string clrNamespace) : Attribute
    {
        public string XmlNamespace { get; } = xmlNamespace;
        public string ClrNamespace { get; } = clrNamespace;
        public string AssemblyName { get; set; }
    }
}

namespace Microsoft.Maui.Controls.Xaml
{
    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class)]
    public sealed class XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) : Attribute
    {
        /// <summary>
        /// The option is only kept here and nothing reads it, so XAML is always parsed at run time;
        /// MAUI's build compiles XAML marked Compile instead of parsing it when the app runs.
        /// </summary>
        public XamlCompilationOptions XamlCompilationOptions { get; } = xamlCompilationOptions;
    }

    // Written by the build's XAML step: which embedded resource holds which file's XAML, and its x:Class.
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class XamlResourceIdAttribute(string resourceId, string path, Type type) : Attribute
    {
        public string ResourceId { get; } = resourceId;
        public string Path { get; } = path;
        public Type Type { get; } = type;
    }

    public sealed class XamlParseException(string message) : Exception(message);

    public static class Extensions
    {
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            Load(view, [callingType.Assembly], a => a.Type == callingType);
            return view;
        }

        internal static void LoadFromXaml(ResourceDictionary dictionary, string path) =>
            Load(dictionary, AppDomain.CurrentDomain.GetAssemblies(), a => a.Path == path);

        static void Load(object root, IEnumerable<Assembly> assemblies, Func<XamlResourceIdAttribute, bool> match)
        {
            var (assembly, id) = assemblies
                .SelectMany(a => a.GetCustomAttributes<XamlResourceIdAttribute>().Where(match).Select(r => (a, r)))
                .FirstOrDefault();
            if (id == null)
                throw new XamlParseException($"No XAML resource found for {root.GetType()}");
            using var stream = assembly.GetManifestResourceStream(id.ResourceId);
            XamlLoader.Load(root, XDocument.Load(stream).Root);
        }
    }

    sealed class XamlLoader
    {
        const string X = "http://schemas.microsoft.com/winfx/2009/xaml";
        static readonly ConcurrentDictionary<(string, string), Type> Types = new();

        // The objects being built, outermost first, across nested loads: StaticResource looks through them.
        [ThreadStatic]
        static List<object> _parents;

        readonly object _root;
        readonly Dictionary<string, object> _names;

        XamlLoader(object root, Dictionary<string, object> names)
        {
            _root = root;
            _names = names;
        }

        static List<object> Parents => _parents ??= new();

        public static void Load(object root, XElement element)
        {
            var names = new Dictionary<string, object>();
            if (root is Element rootElement)
                rootElement.NameScope = names;
            new XamlLoader(root, names).Fill(root, element);
        }

        object Create(XElement element)
        {
            var type = ResolveType(element.Name.NamespaceName, element.Name.LocalName);
            if (type == typeof(DataTemplate))
            {
                var content = element.Elements().Single();
                // The template's content is built by this same loader each time the template runs.
                // Names it declares go into the root's name scope, and StaticResource searches
                // whatever is being built at that moment. MAUI gives each templated instance its
                // own name scope.
                return new DataTemplate(() => Create(content));
            }
            if (!element.HasElements && element.Value.Trim().Length > 0)
                return ConvertTo(element.Value.Trim(), type);
            var created = Activator.CreateInstance(type);
            Fill(created, element);
            return created;
        }

        void Fill(object target, XElement element)
        {
            if (element.Attribute(XName.Get("Name", X)) is { } name)
                _names[name.Value] = target;
            Parents.Add(target);
            try
            {
                var attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.NamespaceName != X);
                // Attributes in the x namespace are skipped here, apart from Name above and Key in
                // AddContent, so x:Class, x:DataType and the like have no effect; MAUI uses
                // x:DataType to compile bindings.
                foreach (var attribute in attributes.OrderBy(a => a.Name.LocalName == "Property" ? 0 : 1))
                    SetAttribute(target, element, attribute.Name.LocalName, attribute.Value);
                foreach (var child in element.Elements())
                {
                    var dot = child.Name.LocalName.IndexOf('.');
                    if (dot > 0)
                        SetPropertyElement(target, child, ResolveType(child.Name.NamespaceName, child.Name.LocalName[..dot]), child.Name.LocalName[(dot + 1)..]);
                    else
                        AddContent(target, child);
                }
            }
            finally
            {
                Parents.RemoveAt(Parents.Count - 1);
            }
        }

        void AddContent(object target, XElement child)
        {
            if (target is ResourceDictionary dictionary)
            {
                var key = child.Attribute(XName.Get("Key", X)) ?? throw new XamlParseException($"A resource needs x:Key: {child.Name}");
                dictionary.Add(key.Value, Create(child));
            }
            else if (target.GetType().GetCustomAttribute<ContentPropertyAttribute>(true) is { } content)
                SetProperty(target, content.Name, Create(child));
            else
                ((IList)target).Add(Create(child));
        }

        void SetPropertyElement(object target, XElement element, Type owner, string property)
        {
            if (owner.IsInstanceOfType(target))
            {
                foreach (var child in element.Elements())
                    SetProperty(target, property, Create(child));
                return;
            }
            var list = (IList)owner.GetMethod("Get" + property)!.Invoke(null, [target]);
            foreach (var child in element.Elements())
                list.Add(Create(child));
        }

        void SetAttribute(object target, XElement element, string name, string text)
        {
            var dot = name.IndexOf('.');
            if (dot > 0)
            {
                var owner = ResolveType(element.GetDefaultNamespace().NamespaceName, name[..dot]);
                var attachedValue = Value(element, text);
                if (attachedValue is Binding attachedBinding)
                {
                    ((BindableObject)target).SetBinding(BindableProperty.Find(owner, name[(dot + 1)..]), attachedBinding);
                    return;
                }
                var setter = owner.GetMethod("Set" + name[(dot + 1)..], BindingFlags.Public | BindingFlags.Static)!;
                setter.Invoke(null, [target, ConvertTo(attachedValue, setter.GetParameters()[1].ParameterType)]);
            }
            else if (target.GetType().GetEvent(name) is { } handlerEvent)
            {
                var method = _root.GetType().GetMethod(text, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?? throw new XamlParseException($"No method {text} on {_root.GetType()}");
                handlerEvent.AddEventHandler(target, Delegate.CreateDelegate(handlerEvent.EventHandlerType!, _root, method));
            }
            else if (target is Setter setter && name == nameof(Setter.Property))
            {
                var owner = Parents.LastOrDefault(p => p is Style) is Style style ? style.TargetType : Parents.Last(p => p is VisualElement).GetType();
                setter.Property = BindableProperty.Find(owner, text) ?? throw new XamlParseException($"No bindable property {text} on {owner}");
            }
            else if (target is Style targetStyle && name == nameof(Style.TargetType))
                targetStyle.TargetType = ResolveTypeName(element, text);
            else if (Value(element, text) is Binding binding)
                ((BindableObject)target).SetBinding(BindableProperty.Find(target.GetType(), name), binding);
            else
                SetProperty(target, name, Value(element, text));
        }

        static void SetProperty(object target, string name, object value)
        {
            var property = FindProperty(target.GetType(), name) ?? throw new XamlParseException($"No property {name} on {target.GetType()}");
            if (property.CanWrite && (value == null || property.PropertyType.IsInstanceOfType(value) || property.GetValue(target) is not IList))
                property.SetValue(target, ConvertTo(value, property.PropertyType));
            else
                ((IList)property.GetValue(target)).Add(value);
        }

        object Value(XElement element, string text)
        {
            // Text that starts with the {} escape is returned with the braces still in it; MAUI
            // drops the {} and keeps only what follows it.
            if (!text.StartsWith('{') || text.StartsWith("{}"))
                return text;
            var body = text.Trim()[1..^1].Trim();
            var space = body.IndexOf(' ');
            var extension = space < 0 ? body : body[..space];
            string positional = null;
            var named = new Dictionary<string, object>();
            foreach (var part in SplitArguments(space < 0 ? "" : body[(space + 1)..]))
            {
                var equals = part.IndexOf('=');
                if (equals > 0 && !part[..equals].Contains('{'))
                    named[part[..equals].Trim()] = Value(element, part[(equals + 1)..].Trim());
                else
                    positional = part.Trim();
            }
            // Only these four extensions are understood, and Binding reads only Path and Source,
            // so named arguments such as Mode or Converter are dropped. MAUI also handles
            // DynamicResource, x:Static, OnPlatform and others, and honours those binding
            // arguments.
            return extension switch
            {
                "StaticResource" => FindResource(positional),
                "Binding" => new Binding((string)named.GetValueOrDefault("Path") ?? positional ?? ".") { Source = named.GetValueOrDefault("Source") },
                "x:Reference" => _names.TryGetValue(positional!, out var found) ? found : throw new XamlParseException($"No x:Name {positional}"),
                "DataTemplate" => new DataTemplate(ResolveTypeName(element, positional)),
                _ => throw new XamlParseException($"Unknown markup extension {extension}"),
            };
        }

        static IEnumerable<string> SplitArguments(string text)
        {
            int depth = 0, start = 0;
            for (var i = 0; i <= text.Length; i++)
            {
                if (i == text.Length || (text[i] == ',' && depth == 0))
                {
                    if (text[start..i].Trim().Length > 0)
                        yield return text[start..i];
                    start = i + 1;
                }
                else if (text[i] == '{')
                    depth++;
                else if (text[i] == '}')
                    depth--;
            }
        }

        static object FindResource(string key)
        {
            // Among the objects being built, only dictionaries and Application objects are
            // searched, nearest first, and then Application.Current. MAUI's StaticResource also
            // looks in the Resources of each enclosing element.
            for (var i = Parents.Count - 1; i >= 0; i--)
            {
                var dictionary = Parents[i] as ResourceDictionary ?? (Parents[i] as Application)?.Resources;
                if (dictionary != null && dictionary.TryGetValue(key, out var value))
                    return value;
            }
            if (Application.Current?.Resources.TryGetValue(key, out var appValue) == true)
                return appValue;
            throw new XamlParseException($"StaticResource not found for key {key}");
        }

        Type ResolveTypeName(XElement element, string name)
        {
            var colon = name.IndexOf(':');
            var xmlns = colon < 0 ? element.GetDefaultNamespace() : element.GetNamespaceOfPrefix(name[..colon]);
            return ResolveType(xmlns!.NamespaceName, name[(colon + 1)..]);
        }

        Type ResolveType(string xmlns, string name) => Types.GetOrAdd((xmlns, name), key =>
        {
            var main = _root.GetType().Assembly;
            var assemblies = main.GetReferencedAssemblies().Select(Assembly.Load).Prepend(main).Concat(AppDomain.CurrentDomain.GetAssemblies()).Distinct();
            var clrNamespaces = xmlns.StartsWith("clr-namespace:")
                ? assemblies.Select(a => (a, xmlns["clr-namespace:".Length..].Split(';')[0]))
                : assemblies.SelectMany(a => a.GetCustomAttributes<XmlnsDefinitionAttribute>().Where(d => d.XmlNamespace == xmlns).Select(d => (d.AssemblyName == null ? a : Assembly.Load(d.AssemblyName), d.ClrNamespace)));
            return clrNamespaces.Select(n => n.Item1.GetType(n.Item2 + "." + name)).FirstOrDefault(t => t != null)
                ?? throw new XamlParseException($"Type {name} not found in xmlns {xmlns}");
        });

        public static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                if (t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) is { } property)
                    return property;
            }
            return null;
        }

        public static object ConvertTo(object value, Type type)
        {
            if (value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            if (value is string text)
            {
                var isNumber = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
                if (type == typeof(double) && !isNumber && Enum.TryParse<NamedSize>(text, out var size))
                    return Device.GetNamedSize(size, null);
                if (type == typeof(Thickness))
                {
                    var n = text.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    return n.Length switch { 1 => new Thickness(n[0]), 2 => new Thickness(n[0], n[1]), _ => new Thickness(n[0], n[1], n[2], n[3]) };
                }
                if (type == typeof(GridLength))
                {
                    return text == "Auto" ? GridLength.Auto
                        : text.EndsWith('*') ? new GridLength(text.Length == 1 ? 1 : double.Parse(text[..^1], CultureInfo.InvariantCulture), GridUnitType.Star)
                        : new GridLength(double.Parse(text, CultureInfo.InvariantCulture));
                }
                if (type == typeof(LayoutOptions))
                    return typeof(LayoutOptions).GetField(text)!.GetValue(null);
                if (type == typeof(Uri))
                    return new Uri(text, UriKind.RelativeOrAbsolute);
                var converter = TypeDescriptor.GetConverter(type);
                if (converter.CanConvertFrom(typeof(string)))
                    return converter.ConvertFromInvariantString(text);
            }
            var implicitOperator = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .Concat(value.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == type && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            return implicitOperator != null ? implicitOperator.Invoke(null, [value]) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
