/*
 * Builds the row template for the page's description list: each row is a two-column grid with a
 * check icon on the left and an HTML label bound to the row's Description on the right. The
 * label's font size and color come from LookupResource, which throws when a key is missing.
 */
using LabelHtml.Forms.Plugin.Abstractions;
using System.Collections.Generic;
using Xamarin.Forms;

namespace FenviLix.Mobile.Views.TechnicalHelp
{
    public partial class ScheduledAttendancePlanInfoPage : ContentPage
    {
        private DataTemplate CreateDescriptionItemTemplate()
        {
            // The factory runs once per created row, so each row gets its own grid, image and
            // label.
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                // The 48-wide first column holds the 24-wide icon; the star column takes the
                // remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(48) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var checkImage = new Image
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Source = "ic_check_cyan",
                    HeightRequest = 24,
                    WidthRequest = 24
                };
                // With no column set, the image stays in column 0.
                grid.Children.Add(checkImage);

                var descriptionLabel = new HtmlLabel
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = (double)LookupResource("MediumSize"),
                    TextColor = (Color)LookupResource("GrayColor")
                };
                Grid.SetColumn(descriptionLabel, 1);
                descriptionLabel.SetBinding(Label.TextProperty, "Description");
                grid.Children.Add(descriptionLabel);

                return grid;
            });
        }

        private object LookupResource(string key)
        {
            // Page resources are checked before application resources, so a key defined on the
            // page overrides the app-wide value.
            // Font sizes are OnPlatform<double>; they are handed out as plain doubles so the
            // caller's (double) cast works.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value is OnPlatform<double> size ? (double)size : value;

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value is OnPlatform<double> appSize ? (double)appSize : value;

            // A missing key fails when a row is built, so the template's casts never receive null.
            throw new KeyNotFoundException($"Resource '{key}' not found.");
        }
    }
}
