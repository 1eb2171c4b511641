/*
 * TabbedPage with a bindable list of types, ViewModelsSource, and no logic of its own. The
 * setter's Equals check compares List instances by reference, so changing the same list in place
 * raises no notification.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace FenviLix.Mobile.Controls
{
    public class CustomTabbedPage : TabbedPage
    {
        public static readonly BindableProperty ViewModelsSourceProperty =
            BindableProperty.Create(nameof(ViewModelsSource), typeof(List<Type>), typeof(CustomTabbedPage));

        public CustomTabbedPage()
        {
        }

        public List<Type> ViewModelsSource
        {
            get => (List<Type>)GetValue(ViewModelsSourceProperty);
            set
            {
                if (Equals(ViewModelsSource, value)) return;

                SetValue(ViewModelsSourceProperty, value);
                OnPropertyChanged(nameof(ViewModelsSource));
            }
        }
    }
}
