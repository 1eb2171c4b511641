// Stand-in for Android.Content.Intent and ActivityFlags (Mono.Android): an explicit intent naming an activity
// class, with its extras and flags.
using System;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x04000000
    }

    public class Intent : Java.Lang.Object
    {
        public Intent(Context packageContext, Type type) => Component = type;

        /// <summary>The activity class the intent starts.</summary>
        internal Type Component { get; }

        public ActivityFlags Flags { get; set; }

        /// <summary>The extras, or null when none were put.</summary>
        public Bundle Extras { get; private set; }

        public Intent PutExtras(Bundle extras)
        {
            (Extras = Extras ?? new Bundle()).PutAll(extras);
            return this;
        }

        public Intent PutExtra(string name, bool value)
        {
            (Extras = Extras ?? new Bundle()).PutBoolean(name, value);
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }
    }
}
