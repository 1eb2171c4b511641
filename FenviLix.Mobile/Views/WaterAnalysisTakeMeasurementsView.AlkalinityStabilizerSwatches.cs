/*
 * Builds the item templates for the alkalinity and stabilizer colour swatches on this page. Both
 * templates call one builder, which lays a description label and a selection mark over a colour
 * box bound to the item. The two templates differ only in the converter key and in whether the
 * mark is pushed to the bottom. Converters and styles are looked up by key, first in page
 * resources and then in application resources.
 */
using Xamarin.Forms;

namespace FenviLix.Mobile.Views
{
    public partial class WaterAnalysisTakeMeasurementsView : ContentPage
    {
        private DataTemplate CreateAlkalinitySwatchTemplate()
        {
            // The lambda runs once per item, so each item gets its own swatch.
            return new DataTemplate(() => CreateSwatch("AlkanilityToColorConverter", false));
        }

        private DataTemplate CreateStabilizerSwatchTemplate()
        {
            return new DataTemplate(() => CreateSwatch("StabilizerToColorConverter", true));
        }

        private Grid CreateSwatch(string converterKey, bool alignSelectionMarkToBottom)
        {
            var colorBox = new BoxView
            {
                HeightRequest = 46,
                WidthRequest = 90
            };
            // If the key is not found, the cast yields null and the binding is made without a
            // converter.
            colorBox.SetBinding(BoxView.ColorProperty, new Binding("Value", converter: FindResource(converterKey) as IValueConverter));

            var description = new Label();
            Grid.SetColumn(description, 0);
            description.SetBinding(Label.TextProperty, "Description");
            description.VerticalTextAlignment = TextAlignment.End;
            description.Margin = new Thickness(5, 0, 0, 0);
            description.Style = FindResource("PopRegularLittleSizeBoldWhite") as Style;

            var selectionMark = new Image();
            Grid.SetColumn(selectionMark, 1);
            selectionMark.HorizontalOptions = LayoutOptions.EndAndExpand;
            selectionMark.Source = "ic_swatch_selected.png";
            if (alignSelectionMarkToBottom)
            {
                selectionMark.VerticalOptions = LayoutOptions.EndAndExpand;
            }
            // The mark shows only while the item's Selected is true.
            selectionMark.SetBinding(VisualElement.IsVisibleProperty, "Selected");

            var footer = new Grid
            {
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            // The two columns, 60 and 30, add up to the box width of 90.
            footer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });
            footer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            footer.Children.Add(description);
            footer.Children.Add(selectionMark);

            // With no rows or columns, the box and footer share one cell, so the footer is drawn
            // over the box.
            var swatch = new Grid();
            swatch.Children.Add(colorBox);
            swatch.Children.Add(footer);
            return swatch;
        }

        private object FindResource(string key)
        {
            // A page-level entry shadows an application entry with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
