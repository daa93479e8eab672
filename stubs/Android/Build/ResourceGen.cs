// Stand-in for the Xamarin.Android build's resource step (aapt's R and Resource.Designer.cs): an
// MSBuild task that writes the constants for each resource under Resources/ and the names that the
// app's designer files read, for the app's Resource class or for XFramework.Droid.Resource.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;

public class ResourceGen : Task
{
    [Required] public string DesignerFile { get; set; }
    [Required] public string StyleableDesignerFile { get; set; }
    [Required] public string OutputFile { get; set; }
    [Required] public string Namespace { get; set; }
    public string ResourcesDir { get; set; }
    /// <summary>True: settable fields named by the left sides of UpdateIdValues (XFramework.Droid).</summary>
    public bool LibraryFields { get; set; }

    // aapt's type numbers, so ids look like the ones in the designer files (Xml is 0x7f11).
    static readonly Dictionary<string, int> TypeIds = new Dictionary<string, int>
    {
        ["Animation"] = 1, ["Attribute"] = 3, ["Boolean"] = 4, ["Color"] = 5, ["Dimension"] = 6, ["Drawable"] = 7,
        ["Id"] = 8, ["Integer"] = 9, ["Layout"] = 11, ["Menu"] = 12, ["String"] = 15, ["Style"] = 16,
    };

    public override bool Execute()
    {
        var designer = File.ReadAllText(DesignerFile);
        var styleableDesigner = File.ReadAllText(StyleableDesignerFile);
        var arrays = Regex.Matches(styleableDesigner, @"(\w+) = new int\[\] \{([^}]*)\}").Cast<Match>()
            .ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value.Split(',').Select(v => int.Parse(v.Trim())).ToArray());
        var side = LibraryFields ? @"XFramework\.Droid\.Resource" : @"global::Milerel\.ZalvoTo\.Mobile\.Droid\.Resource";
        var names = TypeIds.Keys.Concat(new[] { "Styleable" }).ToDictionary(k => k, k => new SortedSet<string>(StringComparer.Ordinal));
        foreach (Match m in Regex.Matches(designer, side + @"\.(\w+)\.(\w+)"))
            names[m.Groups[1].Value].Add(m.Groups[2].Value);
        var fixedAttrs = new Dictionary<string, int>();
        if (!LibraryFields && ResourcesDir != null)
            ReadResources(names, arrays, fixedAttrs);

        var sb = new StringBuilder("// Generated at build time from Resources/ and the designer files.\n#pragma warning disable 1591\n");
        sb.Append($"namespace {Namespace} {{\n  public partial class Resource {{\n");
        foreach (var kind in names.Keys)
        {
            if (kind != "Styleable" && Regex.IsMatch(styleableDesigner, $@"partial class {kind}\b")) continue;
            sb.Append($"    public partial class {kind} {{\n");
            if (kind == "Styleable")
            {
                var declared = LibraryFields ? names[kind].Where(arrays.ContainsKey) : arrays.Keys;
                foreach (var a in declared) sb.Append($"      public static int[] {a};\n");
                var counters = new Dictionary<string, int>();
                foreach (var n in names[kind].Where(n => !arrays.ContainsKey(n)))
                {
                    var owner = arrays.Keys.Where(a => n.StartsWith(a + "_")).OrderByDescending(a => a.Length).FirstOrDefault() ?? "";
                    counters.TryGetValue(owner, out var index);
                    if (fixedAttrs.TryGetValue(n, out var fixedIndex)) index = fixedIndex;
                    counters[owner] = index + 1;
                    sb.Append(LibraryFields ? $"      public static int {n};\n" : $"      public const int {n} = {index};\n");
                }
            }
            else
            {
                var used = new HashSet<int>(kind == "Attribute" ? fixedAttrs.Values : Enumerable.Empty<int>());
                var next = 0x7f000000 | TypeIds[kind] << 16;
                foreach (var n in names[kind])
                {
                    if (LibraryFields) { sb.Append($"      public static int {n};\n"); continue; }
                    if (!(kind == "Attribute" && fixedAttrs.TryGetValue("#" + n, out var id)))
                    {
                        while (used.Contains(next)) next++;
                        id = next++;
                    }
                    sb.Append($"      public const int {n} = {id};\n");
                }
            }
            sb.Append("    }\n");
        }
        sb.Append("  }\n}\n");
        Directory.CreateDirectory(Path.GetDirectoryName(OutputFile));
        if (!File.Exists(OutputFile) || File.ReadAllText(OutputFile) != sb.ToString())
            File.WriteAllText(OutputFile, sb.ToString());
        return true;
    }

    /// <summary>
    /// Files give Layout, Drawable and Menu names; "@+id/" gives Id; values give String, Style,
    /// Color, Dimension and the declare-styleable attributes, whose ids come from the arrays that
    /// Resource.Styleable.Designer.cs fills (attributes sorted by name, as aapt orders them).
    /// </summary>
    void ReadResources(Dictionary<string, SortedSet<string>> names, Dictionary<string, int[]> arrays, Dictionary<string, int> fixedAttrs)
    {
        string Name(string file) => Path.GetFileName(file).Split('.')[0];
        foreach (var dir in Directory.GetDirectories(ResourcesDir))
        {
            var folder = Path.GetFileName(dir).Split('-')[0];
            foreach (var file in Directory.GetFiles(dir))
            {
                if (folder == "layout") names["Layout"].Add(Name(file));
                // Mipmap files are listed under Drawable here, whereas Android's build gives
                // mipmap resources their own mipmap type.
                if (folder == "drawable" || folder == "mipmap") names["Drawable"].Add(Name(file));
                if (folder == "menu") names["Menu"].Add(Name(file));
                if (!file.EndsWith(".xml")) continue;
                var doc = XDocument.Load(file);
                foreach (Match m in Regex.Matches(doc.ToString(), @"@\+id/(\w+)"))
                    names["Id"].Add(m.Groups[1].Value);
                if (folder != "values") continue;
                foreach (var e in doc.Root.Elements())
                {
                    var n = ((string)e.Attribute("name"))?.Replace('.', '_');
                    // Bool and integer entries in values files add no names here, unlike Android's
                    // build, which gives each one a constant; they appear only if the designer
                    // files name them.
                    switch (e.Name.LocalName)
                    {
                        case "string": names["String"].Add(n); break;
                        case "style": names["Style"].Add(n); break;
                        case "color": names["Color"].Add(n); break;
                        case "dimen": names["Dimension"].Add(n); break;
                        case "attr": names["Attribute"].Add(n); break;
                        case "declare-styleable":
                            var attrs = e.Elements("attr").Select(a => (string)a.Attribute("name")).OrderBy(a => a, StringComparer.Ordinal).ToList();
                            arrays.TryGetValue(n, out var ids);
                            for (int i = 0; i < attrs.Count; i++)
                            {
                                names["Attribute"].Add(attrs[i]);
                                names["Styleable"].Add(n + "_" + attrs[i]);
                                fixedAttrs[n + "_" + attrs[i]] = i;
                                if (ids != null && i < ids.Length) fixedAttrs["#" + attrs[i]] = ids[i];
                            }
                            break;
                    }
                }
            }
        }
    }
}
