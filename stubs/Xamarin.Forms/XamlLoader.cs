// Stand-in for Xamarin.Forms' XAML loader: builds a page's tree from its XAML at run time
// (types, converted values, attached properties, property elements, OnPlatform, x:Static,
// {Binding}, DataTemplate, x:Name and event handlers joined to the root's methods).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
    public class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions compilationOptions) { }
    }

    public static class Extensions
    {
        public static T LoadFromXaml<T>(this T view, string xaml) where T : Element
        {
            new XamlLoader(view).Fill(view, XDocument.Parse(xaml).Root);
            return view;
        }
    }

    internal class XamlLoader
    {
        const string XNs = "http://schemas.microsoft.com/winfx/2009/xaml";
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
        readonly Element root;

        public XamlLoader(Element root)
        {
            this.root = root;
            root.Names = root.Names ?? new System.Collections.Generic.Dictionary<string, object>();
        }

        Type ResolveType(XElement scope, XName name)
        {
            string ns = name.NamespaceName;
            if (!ns.StartsWith("clr-namespace:"))
                return typeof(Element).Assembly.GetType("Xamarin.Forms." + name.LocalName, true);
            string full = ns.Substring(14).Split(';')[0] + "." + name.LocalName;
            return new[] { root.GetType().Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies())
                .Select(a => a.GetType(full)).First(t => t != null);
        }

        object Create(XElement e)
        {
            if (e.Name.LocalName == "DataTemplate")
            {
                XElement content = e.Elements().First();
                return new DataTemplate(() => Create(content));
            }
            object obj = Activator.CreateInstance(ResolveType(e, e.Name));
            Fill(obj, e);
            return obj;
        }

        public void Fill(object obj, XElement e)
        {
            foreach (var attr in e.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                if (attr.Name.NamespaceName == XNs)
                {
                    if (attr.Name.LocalName == "Name")
                        root.Names[attr.Value] = obj;
                    continue;
                }
                string name = attr.Name.LocalName;
                if (name.Contains("."))
                {
                    string[] parts = name.Split('.');
                    MethodInfo setter = ResolveType(e, XName.Get(parts[0], e.Name.NamespaceName)).GetMethod("Set" + parts[1]);
                    setter.Invoke(null, new[] { obj, ConvertTo(Value(e, attr.Value), setter.GetParameters()[1].ParameterType, obj.GetType()) });
                    continue;
                }
                EventInfo ev = obj.GetType().GetEvent(name);
                if (ev != null)
                {
                    ev.AddEventHandler(obj, Delegate.CreateDelegate(ev.EventHandlerType, root, root.GetType().GetMethod(attr.Value, Any)));
                    continue;
                }
                PropertyInfo prop = obj.GetType().GetProperty(name);
                if (attr.Value.StartsWith("{Binding "))
                    ((Element)obj).Bindings.Add(new System.Collections.Generic.KeyValuePair<PropertyInfo, string>(prop, attr.Value.Substring(9).TrimEnd('}').Trim()));
                else
                    prop.SetValue(obj, ConvertTo(Value(e, attr.Value), prop.PropertyType, obj.GetType()));
            }
            foreach (var child in e.Elements())
            {
                // A child that is not a property element goes to Children of a Layout<View>, or
                // else to a property named Content or View. Xamarin.Forms picks that property from
                // the type's ContentProperty attribute.
                string local = child.Name.LocalName;
                if (local.Contains("."))
                {
                    PropertyInfo prop = obj.GetType().GetProperty(local.Substring(local.IndexOf('.') + 1));
                    XElement valueElement = child.Elements().First();
                    object value = valueElement.Name.LocalName == "OnPlatform" ? OnPlatform(valueElement) : Create(valueElement);
                    prop.SetValue(obj, ConvertTo(value, prop.PropertyType, obj.GetType()));
                }
                else if (obj is Layout<View> layout)
                    layout.Children.Add((View)Create(child));
                else
                    (obj.GetType().GetProperty("Content") ?? obj.GetType().GetProperty("View")).SetValue(obj, Create(child));
            }
        }

        object OnPlatform(XElement e)
        {
            XAttribute chosen = e.Attribute(Device.RuntimePlatform ?? "") ?? e.Attribute("Default");
            return chosen == null ? null : Value(e, chosen.Value);
        }

        // Markup: {x:Static prefix:Type.Member}; anything else stays a string.
        object Value(XElement scope, string text)
        {
            if (!text.StartsWith("{x:Static "))
                return text;
            string reference = text.Substring(10).TrimEnd('}').Trim();
            int colon = reference.IndexOf(':'), dot = reference.LastIndexOf('.');
            XNamespace ns = colon < 0 ? scope.GetDefaultNamespace() : scope.GetNamespaceOfPrefix(reference.Substring(0, colon));
            Type type = ResolveType(scope, ns + reference.Substring(colon + 1, dot - colon - 1));
            MemberInfo member = type.GetMember(reference.Substring(dot + 1), BindingFlags.Static | BindingFlags.Public).First();
            return member is FieldInfo field ? field.GetValue(null) : ((PropertyInfo)member).GetValue(null);
        }

        internal static object ConvertTo(object value, Type type, Type owner)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            if (!(value is string s))
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            Func<double[]> numbers = () => s.Split(',').Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray();
            if (type == typeof(double) && Enum.TryParse(s, out NamedSize named))
                return Device.GetNamedSize(named, owner);
            if (type.IsEnum)
                return Enum.Parse(type, s);
            if (type == typeof(Color))
                return s.StartsWith("#") ? Color.FromHex(s) : typeof(Color).GetField(s).GetValue(null);
            if (type == typeof(LayoutOptions))
                return typeof(LayoutOptions).GetField(s).GetValue(null);
            if (type == typeof(Thickness))
            {
                double[] n = numbers();
                return n.Length == 1 ? new Thickness(n[0]) : n.Length == 2 ? new Thickness(n[0], n[1]) : new Thickness(n[0], n[1], n[2], n[3]);
            }
            if (type == typeof(Rectangle))
            {
                double[] n = numbers();
                return new Rectangle(n[0], n[1], n[2], n[3]);
            }
            if (typeof(ImageSource).IsAssignableFrom(type))
                return (FileImageSource)s;
            return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
        }
    }
}
