// Stand-in for Android.Content.Res.Resources and Resources.Theme (Mono.Android). GetIdentifier answers the app's
// ids from its Resource class and gives framework ("android:") names ids of the phone's own; a theme resolves
// an attribute from the app's styles (values/*.xml) to a color.
using Android.Host;
using Android.Util;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            string package = defPackage, type = defType, entry = name;
            var colon = entry.IndexOf(':');
            if (colon >= 0)
            {
                package = entry.Substring(0, colon);
                entry = entry.Substring(colon + 1);
            }
            var slash = entry.IndexOf('/');
            if (slash >= 0)
            {
                type = entry.Substring(0, slash);
                entry = entry.Substring(slash + 1);
            }
            return package == "android" ? AndroidSystem.FrameworkId(type + "/" + entry) : AndroidSystem.Package.IdOf(type, entry);
        }

        public sealed class Theme : Java.Lang.Object
        {
            private readonly string style;

            internal Theme(string style) => this.style = style;

            public bool ResolveAttribute(int resid, TypedValue outValue, bool resolveRefs)
            {
                var package = AndroidSystem.Package;
                var attribute = package.NameOf("attr", resid);
                var value = attribute == null || style == null ? null : package.StyleItem(style, attribute);
                if (value == null)
                    return false;
                outValue.Data = package.ResolveColor(value);
                return true;
            }
        }
    }
}
