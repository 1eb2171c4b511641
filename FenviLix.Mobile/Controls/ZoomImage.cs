/*
 * A View that carries an image source string and two flags as bindable properties, and holds no
 * layout or drawing code itself. Each wrapper property reads through GetValue and writes through
 * SetValue, returning early when the new value equals the current one. FullScreen binds two-way by
 * default, so a change made on the control can flow back to a bound source, while ScaleToDefault
 * binds one-way.
 */
using System;

using Xamarin.Forms;

namespace FenviLix.Mobile.Controls
{
    public class ZoomImage : View
    {
        /// <summary>
        /// Defaults to an empty string rather than null, so the getter returns empty until a source
        /// is set.
        /// </summary>
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(
            propertyName: nameof(Source),
            returnType: typeof(string),
            declaringType: typeof(ZoomImage),
            defaultValue: string.Empty);

        public static readonly BindableProperty ScaleToDefaultProperty = BindableProperty.Create(
            propertyName: nameof(ScaleToDefault),
            returnType: typeof(bool),
            declaringType: typeof(ZoomImage),
            defaultValue: false,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty FullScreenProperty = BindableProperty.Create(
            propertyName: nameof(FullScreen),
            returnType: typeof(bool),
            declaringType: typeof(ZoomImage),
            defaultValue: false,
            defaultBindingMode: BindingMode.TwoWay);

        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set
            {
                // Ordinal comparison means sources that differ only in letter case count as
                // different values and are stored.
                if (string.Equals(Source, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetValue(SourceProperty, value);
                OnPropertyChanged(nameof(Source));
            }
        }

        public bool ScaleToDefault
        {
            get { return (bool)GetValue(ScaleToDefaultProperty); }
            set
            {
                if (ScaleToDefault == value)
                {
                    return;
                }

                SetValue(ScaleToDefaultProperty, value);
                OnPropertyChanged(nameof(ScaleToDefault));
            }
        }

        public bool FullScreen
        {
            get { return (bool)GetValue(FullScreenProperty); }
            set
            {
                if (FullScreen == value)
                {
                    return;
                }

                SetValue(FullScreenProperty, value);
                OnPropertyChanged(nameof(FullScreen));
            }
        }
    }
}
