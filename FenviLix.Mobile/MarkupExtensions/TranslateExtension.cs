/*
 * XAML markup extension that turns its Text key into a localized string for the current culture.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.MarkupExtensions
{
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // A null key gives null without touching resources.
            if (Text == null)
            {
                return null;
            }

            Assembly assembly = typeof(TranslateExtension).GetTypeInfo().Assembly;
            // The resource set name is the assembly name plus ".Resources". A new manager is built
            // on every call.
            ResourceManager resourceManager = new ResourceManager($"{assembly.GetName().Name}.Resources", assembly);
            // GetString returns null for a key that is not found.
            return resourceManager.GetString(Text, CultureInfo.CurrentCulture);
        }
    }
}
