// Stand-in for Android.OS.Bundle (Mono.Android): a map of named values (intent extras, analytics parameters).
using System.Collections.Generic;

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal IReadOnlyDictionary<string, object> Values => values;

        /// <summary>
        /// A null key throws here; Android's Bundle accepts it.
        /// </summary>
        public void PutString(string key, string value) => values[key] = value;

        public void PutBoolean(string key, bool value) => values[key] = value;

        public void PutAll(Bundle bundle)
        {
            foreach (var pair in bundle.values)
                values[pair.Key] = pair.Value;
        }

        public override string ToString() =>
            "Bundle[{" + string.Join(", ", System.Linq.Enumerable.Select(values, p => p.Key + "=" + p.Value)) + "}]";
    }
}
