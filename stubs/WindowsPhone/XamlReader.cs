// Stand-in for Silverlight's XAML parser behind Application.LoadComponent: builds the tree below a
// component from the .xaml that the app embeds (stubs/WindowsPhone/WindowsPhone.targets). What the
// stand-in has no member for ({StaticResource} theme values, layout, brushes) is skipped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace System.Windows
{
  internal static class XamlReader
  {
    private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
    private const string Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";
    private static readonly string[] ContentProperties = { "Children", "Content", "States", "Storyboard", "KeyFrames" };

    private static XElement Read(Assembly assembly, string path)
    {
      using (var stream = assembly.GetManifestResourceStream(path.TrimStart('/')))
      {
        if (stream == null) throw new InvalidOperationException("No XAML resource " + path);
        return XDocument.Load(stream).Root;
      }
    }

    /// <summary>Creates the x:Class of the XAML resource at this path.</summary>
    internal static object CreateComponent(Assembly assembly, string path)
    {
      return Activator.CreateInstance(assembly.GetType((string)Read(assembly, path).Attribute(XName.Get("Class", Xaml)), true));
    }

    internal static void LoadComponent(object component, Uri uri)
    {
      string path = uri.OriginalString;
      XElement root = Read(component.GetType().Assembly, path.Substring(path.IndexOf(";component/") + 11));
      var scope = new Dictionary<string, object>();
      if (component is FrameworkElement) ((FrameworkElement)component).OwnScope = scope;
      Fill(component, root, component, scope);
    }

    private static void Fill(object target, XElement element, object component, Dictionary<string, object> scope)
    {
      foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
      {
        string name = attribute.Name.LocalName;
        int dot = name.IndexOf('.');
        if (attribute.Name.NamespaceName == Xaml)
        {
          if (name == "Name")
          {
            scope[attribute.Value] = target;
            SetProperty(target, "Name", attribute.Value);
          }
        }
        else if (dot > 0)
        {
          // An attached property: Owner.SetProperty(target, value), where the owner has one.
          string ns = attribute.Name.NamespaceName == "" ? Presentation : attribute.Name.NamespaceName;
          Type owner = ResolveType(XName.Get(name.Substring(0, dot), ns), component);
          // The stub's Grid has no static setters such as SetRow, so Grid.Row and similar
          // attributes are dropped, where Silverlight applies them.
          MethodInfo setter = owner == null ? null : owner.GetMethod("Set" + name.Substring(dot + 1), BindingFlags.Public | BindingFlags.Static);
          if (setter != null) setter.Invoke(null, new[] { target, Convert(attribute.Value, setter.GetParameters()[1].ParameterType) });
        }
        else if (target.GetType().GetEvent(name) != null)
        {
          EventInfo e = target.GetType().GetEvent(name);
          MethodInfo handler = component.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
          e.AddEventHandler(target, Delegate.CreateDelegate(e.EventHandlerType, component, handler));
        }
        else
        {
          SetProperty(target, name, attribute.Value);
        }
      }

      foreach (XElement child in element.Elements())
      {
        string name = child.Name.LocalName;
        int dot = name.IndexOf('.');
        if (name == "VisualStateManager.VisualStateGroups")
        {
          foreach (XElement group in child.Elements())
          {
            VisualStateManager.GetVisualStateGroups((FrameworkElement)target).Add((VisualStateGroup)Create(group, component, scope));
          }
        }
        else if (dot > 0)
        {
          // A property element: Type.Property, holding its value or the items of its collection.
          PropertyInfo property = target.GetType().GetProperty(name.Substring(dot + 1));
          if (property == null) continue;
          foreach (XElement item in child.Elements())
          {
            AddOrSet(target, property, Create(item, component, scope));
          }
        }
        else
        {
          // The content property is the first of ContentProperties that the type has, not the one
          // a ContentProperty attribute names as in Silverlight.
          PropertyInfo property = ContentProperties.Select(p => target.GetType().GetProperty(p)).FirstOrDefault(p => p != null);
          if (property != null) AddOrSet(target, property, Create(child, component, scope));
        }
      }
    }

    private static object Create(XElement element, object component, Dictionary<string, object> scope)
    {
      Type type = ResolveType(element.Name, component);
      // An element whose type is not found is dropped with everything below it, where Silverlight
      // throws a XamlParseException.
      if (type == null) return null;
      // A value written as an element, such as <Visibility>Visible</Visibility>.
      if (type.IsEnum) return Enum.Parse(type, element.Value.Trim());
      object created = Activator.CreateInstance(type);
      if (created is FrameworkElement) ((FrameworkElement)created).Scope = scope;
      Fill(created, element, component, scope);
      return created;
    }

    private static void AddOrSet(object target, PropertyInfo property, object value)
    {
      if (value == null) return;
      IList list = property.GetValue(target) as IList;
      if (list != null) list.Add(value);
      else property.SetValue(target, value);
    }

    /// <summary>The default namespace holds the stand-in's System.Windows types; a clr-namespace prefix names its own.</summary>
    private static Type ResolveType(XName name, object component)
    {
      Assembly stubs = typeof(XamlReader).Assembly;
      if (name.NamespaceName == Presentation)
      {
        return stubs.GetExportedTypes().FirstOrDefault(t => t.Name == name.LocalName && t.Namespace.StartsWith("System.Windows"));
      }
      if (!name.NamespaceName.StartsWith("clr-namespace:")) return null;
      string typeName = name.NamespaceName.Substring(14).Split(';')[0] + "." + name.LocalName;
      return component.GetType().Assembly.GetType(typeName) ?? stubs.GetType(typeName);
    }

    private static void SetProperty(object target, string name, string text)
    {
      PropertyInfo property = target.GetType().GetProperty(name);
      // Any value in braces, a {Binding} as much as a {StaticResource}, leaves the property unset,
      // where Silverlight would bind or resolve it.
      if (property == null || !property.CanWrite || text.StartsWith("{")) return;
      object value = Convert(text, property.PropertyType);
      if (value != null) property.SetValue(target, value);
    }

    private static object Convert(string text, Type type)
    {
      type = Nullable.GetUnderlyingType(type) ?? type;
      if (type == typeof(string) || type == typeof(object)) return text;
      if (type.IsEnum) return Enum.Parse(type, text);
      // There are no type converters here: a Thickness or brush gives null and stays unset, and
      // Width="Auto" makes ChangeType throw FormatException, where Silverlight reads it as NaN.
      if (!typeof(IConvertible).IsAssignableFrom(type)) return null;
      return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }
  }
}
