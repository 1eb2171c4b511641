// Not an Android API: the phone's view of the installed app's package, i.e. what Android's package manager and
// resource table know. It reads the head's Android resources embedded in its assembly (logical names
// "AndroidManifest.xml" and "Resources/<folder>/<file>.xml"), maps resource ids to names through the app's
// Resource class (Resource.designer.cs plays R's part, as in any Xamarin.Android app) and inflates layouts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Views;

namespace Android.Host
{
    internal sealed class AppPackage
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        // Resource type (as written in "@type/name") to the nested class of Resource holding its ids.
        private static readonly Dictionary<string, string> ResourceClasses = new Dictionary<string, string>
        {
            ["attr"] = "Attribute",
            ["color"] = "Color",
            ["drawable"] = "Drawable",
            ["id"] = "Id",
            ["layout"] = "Layout",
            ["xml"] = "Xml",
        };

        // The view classes the app's layouts name, by the name a layout gives them.
        private static readonly Dictionary<string, Type> ViewClasses = new Dictionary<string, Type>
        {
            ["com.airbnb.lottie.LottieAnimationView"] = typeof(Com.Airbnb.Lottie.LottieAnimationView),
            ["androidx.appcompat.widget.Toolbar"] = typeof(AndroidX.AppCompat.Widget.Toolbar),
            ["com.google.android.material.tabs.TabLayout"] = typeof(Google.Android.Material.Tabs.TabLayout),
        };

        private readonly Dictionary<string, string> files;
        private readonly Dictionary<string, XElement> values = new Dictionary<string, XElement>();
        private readonly Type resource;

        public AppPackage(Assembly app)
        {
            Assembly = app;
            files = app.GetManifestResourceNames().ToDictionary(n => n.Replace('\\', '/'), n => n);

            var manifest = Load("AndroidManifest.xml").Root;
            PackageName = (string)manifest.Attribute("package");
            VersionName = (string)manifest.Attribute(AndroidNs + "versionName");
            VersionCode = (int?)manifest.Attribute(AndroidNs + "versionCode") ?? 0;
            ApplicationTheme = (string)manifest.Element("application")?.Attribute(AndroidNs + "theme");

            foreach (var file in files.Keys.Where(f => f.StartsWith("Resources/values/")))
                foreach (var element in Load(file).Root.Elements())
                    values[element.Name.LocalName + "/" + (string)element.Attribute("name")] = element;

            resource = app.GetType(app.GetName().Name + ".Resource")
                ?? app.GetTypes().First(t => t.Name == "Resource" && !t.IsNested);
        }

        public Assembly Assembly { get; }

        public string PackageName { get; }

        public string VersionName { get; }

        public int VersionCode { get; }

        public string ApplicationTheme { get; }

        /// <summary>The name of the app's resource with that id, or null.</summary>
        public string NameOf(string type, int id)
        {
            var ids = resource.GetNestedType(ResourceClasses[type]);
            return ids?.GetFields(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(f => f.IsLiteral && (int)f.GetRawConstantValue() == id)?.Name;
        }

        public int IdOf(string type, string name)
        {
            if (!ResourceClasses.TryGetValue(type, out var nested))
                return 0;
            var field = resource.GetNestedType(nested)?.GetField(name, BindingFlags.Public | BindingFlags.Static);
            return field == null ? 0 : (int)field.GetValue(null);
        }

        /// <summary>A color value: "#RGB", "#RRGGBB", "#AARRGGBB" or a "@color/name" reference.</summary>
        public int ResolveColor(string value)
        {
            if (value.StartsWith("@color/"))
                return ResolveColor(Value("color", value.Substring("@color/".Length)).Value.Trim());
            var hex = value.TrimStart('#');
            // "#RGB" is widened by doubling each digit, so "#F80" becomes "FF8800" and then
            // "FFFF8800"; Android resources also accept four-digit "#ARGB", which is not expanded
            // here and is read as plain hex.
            if (hex.Length == 3)
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            if (hex.Length == 6)
                hex = "FF" + hex;
            return unchecked((int)Convert.ToUInt32(hex, 16));
        }

        /// <summary>The value a style (or one it inherits from within the app) gives an attribute, or null.</summary>
        public string StyleItem(string style, string attribute)
        {
            while (style != null && values.TryGetValue("style/" + style, out var element))
            {
                var item = element.Elements("item").FirstOrDefault(i => ((string)i.Attribute("name")).Split(':').Last() == attribute);
                if (item != null)
                    return item.Value.Trim();
                var parent = (string)element.Attribute("parent");
                // Following a parent in the android: namespace ends the search here, so items that
                // only framework styles give come back null, whereas Android resolves them through
                // the framework's themes.
                style = parent != null
                    ? (parent.StartsWith("@android:") || parent.StartsWith("android:") ? null : parent.Replace("@style/", ""))
                    : (style.Contains('.') ? style.Substring(0, style.LastIndexOf('.')) : null);
            }
            return null;
        }

        public View Inflate(Context context, int layoutId)
        {
            var name = NameOf("layout", layoutId)
                ?? throw new InvalidOperationException($"Resources.NotFoundException: Resource ID #0x{layoutId:x} (layout)");
            return CreateView(context, Load("Resources/layout/" + name + ".xml").Root);
        }

        private View CreateView(Context context, XElement element)
        {
            // Only the three classes in ViewClasses can be inflated; Android's layout inflater
            // also builds framework views and any view class a layout names, where this throws.
            if (!ViewClasses.TryGetValue(element.Name.LocalName, out var type))
                throw new InvalidOperationException($"Binary XML file: Error inflating class {element.Name.LocalName}");
            var view = (View)Activator.CreateInstance(type, context);
            var id = (string)element.Attribute(AndroidNs + "id");
            if (id != null)
                view.Id = IdOf("id", id.Substring(id.IndexOf('/') + 1));
            foreach (var child in element.Elements())
                ((ViewGroup)view).AddView(CreateView(context, child));
            return view;
        }

        private XElement Value(string type, string name) =>
            values.TryGetValue(type + "/" + name, out var element)
                ? element
                : throw new InvalidOperationException($"Resources.NotFoundException: Resource {type}/{name} not found");

        private XDocument Load(string file)
        {
            if (!files.TryGetValue(file, out var name))
                throw new FileNotFoundException($"{Assembly.GetName().Name} holds no Android resource {file}");
            using (var stream = Assembly.GetManifestResourceStream(name))
                return XDocument.Load(stream);
        }
    }
}
