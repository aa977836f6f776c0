// Stand-in for the Xamarin.Forms build tasks (XamlG; not served by any registry here): for each .xaml with an x:Class
// it writes the partial class's InitializeComponent (load the embedded XAML at run time, then look up the named elements)
// and one private field per x:Name outside data templates.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Text;

namespace Xamarin.Forms.Build
{
    [Generator(LanguageNames.CSharp)]
    public sealed class XamlGenerator : IIncrementalGenerator
    {
        const string XamlNs2009 = "http://schemas.microsoft.com/winfx/2009/xaml";
        const string XamlNs2006 = "http://schemas.microsoft.com/winfx/2006/xaml";
        const string FormsNs = "http://xamarin.com/schemas/2014/forms";

        static readonly DiagnosticDescriptor BadXaml = new DiagnosticDescriptor("XFG001", "XAML file not readable",
            "{0}: {1}", "Xamarin.Forms.Xaml", DiagnosticSeverity.Warning, true);
        static readonly DiagnosticDescriptor DuplicateClass = new DiagnosticDescriptor("XFG002", "x:Class declared twice",
            "x:Class '{0}' is declared by {1} and {2}; code is generated from the first", "Xamarin.Forms.Xaml", DiagnosticSeverity.Warning, true);

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            IncrementalValuesProvider<XamlFile> files = context.AdditionalTextsProvider
                .Where(t => t.Path.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase))
                .Select((t, ct) => XamlFile.Parse(t.Path, t.GetText(ct)?.ToString()));
            context.RegisterSourceOutput(files.Collect().Combine(context.CompilationProvider), (spc, pair) => Emit(spc, pair.Left, pair.Right));
        }

        static void Emit(SourceProductionContext context, ImmutableArray<XamlFile> files, Compilation compilation)
        {
            var seen = new Dictionary<string, XamlFile>();
            foreach (XamlFile file in files.OrderBy(f => f.Path, StringComparer.Ordinal))
            {
                if (file.Error != null)
                {
                    context.ReportDiagnostic(Diagnostic.Create(BadXaml, Location.None, file.Path, file.Error));
                    continue;
                }
                if (file.ClassName == null)
                    continue;
                XamlFile first;
                if (seen.TryGetValue(file.ClassName, out first))
                {
                    context.ReportDiagnostic(Diagnostic.Create(DuplicateClass, Location.None, file.ClassName, first.Path, file.Path));
                    continue;
                }
                seen.Add(file.ClassName, file);
                string source = Generate(file, compilation);
                if (source != null)
                    context.AddSource(file.ClassName + ".xaml.g.cs", SourceText.From(source, Encoding.UTF8));
            }
        }

        static string Generate(XamlFile file, Compilation compilation)
        {
            INamedTypeSymbol type = compilation.GetTypeByMetadataName(file.ClassName);
            if (type == null || type.ContainingType != null)
                return null;
            bool partial = type.DeclaringSyntaxReferences.Select(r => r.GetSyntax()).OfType<ClassDeclarationSyntax>()
                .Any(c => c.Modifiers.Any(m => m.IsKind(SyntaxKind.PartialKeyword)));
            if (!partial || type.GetMembers("InitializeComponent").Length > 0)
                return null;

            var fields = new List<KeyValuePair<string, string>>();
            // Fields XamlG itself declared in a code file that kept them (a merged .g.cs): looked up, not declared again.
            var declared = new List<KeyValuePair<string, string>>();
            var names = new HashSet<string>();
            foreach (NamedElement named in file.Names)
            {
                if (!names.Add(named.Name) || !SyntaxFacts.IsValidIdentifier(named.Name))
                    continue;
                var generated = type.GetMembers(named.Name).OfType<IFieldSymbol>().FirstOrDefault(f => f.GetAttributes()
                    .Any(a => a.AttributeClass?.Name == "GeneratedCodeAttribute" && a.ConstructorArguments.Length > 0 && a.ConstructorArguments[0].Value as string == "Xamarin.Forms.Build.Tasks.XamlG"));
                if (generated != null)
                    declared.Add(new KeyValuePair<string, string>(named.Name, generated.Type.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat)));
                if (type.GetMembers(named.Name).Length > 0)
                    continue;
                fields.Add(new KeyValuePair<string, string>(named.Name, ResolveType(named, compilation)));
            }

            var sb = new StringBuilder();
            sb.AppendLine("// <auto-generated>Generated by the Xamarin.Forms.Build stand-in from " + file.Path.Replace("\r", "").Replace("\n", "") + "</auto-generated>");
            sb.AppendLine("#pragma warning disable");
            string ns = type.ContainingNamespace.IsGlobalNamespace ? null : type.ContainingNamespace.ToDisplayString();
            string indent = "";
            if (ns != null)
            {
                sb.AppendLine("namespace " + ns);
                sb.AppendLine("{");
                indent = "    ";
            }
            sb.AppendLine(indent + "partial class " + type.Name);
            sb.AppendLine(indent + "{");
            foreach (KeyValuePair<string, string> field in fields)
            {
                sb.AppendLine(indent + "    [global::System.CodeDom.Compiler.GeneratedCode(\"Xamarin.Forms.Build.Tasks.XamlG\", \"2.0.0.0\")]");
                sb.AppendLine(indent + "    private " + field.Value + " " + field.Key + ";");
            }
            sb.AppendLine(indent + "    [global::System.CodeDom.Compiler.GeneratedCode(\"Xamarin.Forms.Build.Tasks.XamlG\", \"2.0.0.0\")]");
            sb.AppendLine(indent + "    private void InitializeComponent()");
            sb.AppendLine(indent + "    {");
            sb.AppendLine(indent + "        global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(" + type.Name + "));");
            foreach (KeyValuePair<string, string> field in fields.Concat(declared))
                sb.AppendLine(indent + "        " + field.Key + " = global::Xamarin.Forms.NameScopeExtensions.FindByName<" + field.Value + ">(this, \"" + field.Key + "\");");
            sb.AppendLine(indent + "    }");
            sb.AppendLine(indent + "}");
            if (ns != null)
                sb.AppendLine("}");
            return sb.ToString();
        }

        // The C# type of a named element: clr-namespace/using xmlns name the namespace; the Forms xmlns and other URIs go
        // through [XmlnsDefinition] of the referenced assemblies (Xamarin.Forms first for the Forms xmlns).
        static string ResolveType(NamedElement named, Compilation compilation)
        {
            var candidates = new List<string>();
            string uri = named.Namespace ?? "";
            if (uri.StartsWith("clr-namespace:", StringComparison.Ordinal) || uri.StartsWith("using:", StringComparison.Ordinal))
            {
                string clrNs = uri.Substring(uri.IndexOf(':') + 1);
                int semi = clrNs.IndexOf(';');
                if (semi >= 0)
                    clrNs = clrNs.Substring(0, semi);
                candidates.Add(clrNs.Trim());
            }
            else
            {
                string bare = uri;
                int semi = bare.IndexOf(';');
                if (semi >= 0)
                    bare = bare.Substring(0, semi);
                if (bare == FormsNs)
                    candidates.Add("Xamarin.Forms");
                foreach (IAssemblySymbol assembly in new[] { compilation.Assembly }.Concat(compilation.SourceModule.ReferencedAssemblySymbols))
                {
                    foreach (AttributeData attribute in assembly.GetAttributes())
                    {
                        if (attribute.AttributeClass?.Name != "XmlnsDefinitionAttribute" || attribute.ConstructorArguments.Length < 2)
                            continue;
                        if (attribute.ConstructorArguments[0].Value as string == bare && attribute.ConstructorArguments[1].Value is string target)
                            candidates.Add(target);
                    }
                }
            }
            foreach (string candidate in candidates)
            {
                INamedTypeSymbol symbol = compilation.GetTypeByMetadataName(candidate + "." + named.LocalName);
                if (symbol != null)
                    return symbol.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat);
            }
            return "global::" + (candidates.Count > 0 ? candidates[0] : "Xamarin.Forms") + "." + named.LocalName;
        }

        sealed class NamedElement
        {
            public string Name;
            public string Namespace;
            public string LocalName;
        }

        sealed class XamlFile : IEquatable<XamlFile>
        {
            public string Path;
            public string Text;
            public string ClassName;
            public string Error;
            public List<NamedElement> Names = new List<NamedElement>();

            public static XamlFile Parse(string path, string text)
            {
                var file = new XamlFile { Path = path, Text = text };
                if (text == null)
                {
                    file.Error = "cannot read the file";
                    return file;
                }
                try
                {
                    XDocument document = XDocument.Parse(text, LoadOptions.None);
                    XElement root = document.Root;
                    XAttribute xClass = root.Attribute(XName.Get("Class", XamlNs2009)) ?? root.Attribute(XName.Get("Class", XamlNs2006));
                    file.ClassName = xClass?.Value.Trim();
                    Collect(root, file.Names);
                }
                catch (XmlException e)
                {
                    file.Error = e.Message;
                }
                return file;
            }

            static void Collect(XElement element, List<NamedElement> names)
            {
                if (element.Name.LocalName == "DataTemplate" || element.Name.LocalName == "ControlTemplate")
                    return;
                XAttribute name = element.Attribute(XName.Get("Name", XamlNs2009)) ?? element.Attribute(XName.Get("Name", XamlNs2006));
                if (name != null && element.Name.LocalName.IndexOf('.') < 0)
                    names.Add(new NamedElement { Name = name.Value.Trim(), Namespace = element.Name.NamespaceName, LocalName = element.Name.LocalName });
                foreach (XElement child in element.Elements())
                    Collect(child, names);
            }

            public bool Equals(XamlFile other)
            {
                return other != null && other.Path == Path && other.Text == Text;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as XamlFile);
            }

            public override int GetHashCode()
            {
                return (Path ?? "").GetHashCode() ^ (Text ?? "").GetHashCode();
            }
        }
    }
}
