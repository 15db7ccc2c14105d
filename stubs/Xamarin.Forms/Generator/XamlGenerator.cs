// Stand-in for Xamarin.Forms' XamlG build task: gives each x:Class its partial class with a field
// for every x:Name and an InitializeComponent that builds the tree from the XAML at run time.
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;

namespace Xamarin.Forms.Xaml.Generator
{
    [Generator]
    public class XamlGenerator : IIncrementalGenerator
    {
        const string XNs = "http://schemas.microsoft.com/winfx/2009/xaml";

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var files = context.AdditionalTextsProvider.Where(f => f.Path.EndsWith(".xaml"))
                .Select((f, ct) => f.GetText(ct)?.ToString());
            context.RegisterSourceOutput(files, (spc, xaml) =>
            {
                var root = XDocument.Parse(xaml).Root;
                string cls = (string)root.Attribute(XName.Get("Class", XNs));
                if (cls == null)
                    return;
                int dot = cls.LastIndexOf('.');
                var fields = new StringBuilder();
                var finds = new StringBuilder();
                foreach (var e in root.DescendantsAndSelf().Where(x => x.Attribute(XName.Get("Name", XNs)) != null))
                {
                    string name = (string)e.Attribute(XName.Get("Name", XNs));
                    string ns = e.Name.NamespaceName;
                    string type = "global::" + (ns.StartsWith("clr-namespace:") ? ns.Substring(14).Split(';')[0] : "Xamarin.Forms") + "." + e.Name.LocalName;
                    string modifier = (string)e.Attribute(XName.Get("FieldModifier", XNs)) ?? "private";
                    fields.AppendLine($"        {modifier} {type} {name};");
                    finds.AppendLine($"            {name} = this.FindByName<{type}>(\"{name}\");");
                }
                // The XAML text is pasted into the generated code and loaded from that string,
                // whereas XamlG's InitializeComponent loads it from the assembly's embedded
                // resource.
                spc.AddSource(cls + ".xaml.g.cs", $@"namespace {cls.Substring(0, dot)}
{{
    partial class {cls.Substring(dot + 1)}
    {{
{fields}
        private void InitializeComponent()
        {{
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, @""{xaml.Replace("\"", "\"\"")}"");
{finds}        }}
    }}
}}
");
            });
        }
    }
}
