// Stand-in for Android.Graphics.Color and PaintFlags (Mono.Android): an ARGB color value and the text paint flags.
using System;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb) => Argb = argb;

        public static Color Transparent => new Color(0);

        internal int Argb { get; }

        public int ToArgb() => Argb;

        public override string ToString() => $"#{Argb:X8}";
    }

    [Flags]
    public enum PaintFlags
    {
        UnderlineText = 0x08,
        StrikeThruText = 0x10
    }
}
