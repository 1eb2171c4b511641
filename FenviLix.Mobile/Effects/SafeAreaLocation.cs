/*
 * Combinable safe area flags; All sets the low 24 bits, so it includes Top and Bottom.
 */
using System;

namespace FenviLix.Mobile.Effects
{
    [Flags]
    public enum SafeAreaLocation
    {
        None = 0,
        Top = 1 << 0,
        Bottom = 1 << 1,
        All = 0xFFFFFF,
    }
}
