/*
 * Builds the item templates for the colour lists of the measurements page. Each template draws a
 * colour swatch tinted from the item's Value through a converter found by resource key, with a
 * footer showing the item's Description and a check image that appears when the item is Selected.
 */
using Xamarin.Forms;

namespace FenviLix.Mobile.Views
{
	public partial class WaterAnalysisTakeMeasurementsView : ContentPage
	{
		/// <summary>
		/// Runs after InitializeComponent (see the constructor): each named colour list gets its
		/// swatch template.
		/// </summary>
		private void SetBindings()
		{
			PhColorsList.ItemTemplate = CreatePhSwatchTemplate();
			ChlorineColorsList.ItemTemplate = CreateChlorineSwatchTemplate();
			AlkalinityColorsList.ItemTemplate = CreateAlkalinitySwatchTemplate();
			StabilizerColorsList.ItemTemplate = CreateStabilizerSwatchTemplate();
		}

		private DataTemplate CreatePhSwatchTemplate()
		{
			return CreateSwatchTemplate("PHToColorConverter");
		}

		private DataTemplate CreateChlorineSwatchTemplate()
		{
			return CreateSwatchTemplate("ChlorineToColorConverter");
		}

		private DataTemplate CreateSwatchTemplate(string converterKey)
		{
			// The factory runs once per item view, so the converter and style lookups repeat for
			// each view created.
			return new DataTemplate(() =>
			{
				var swatch = new BoxView
				{
					HeightRequest = 46,
					WidthRequest = 90
				};
				// If the key resolves to nothing, FindResource returns null and the binding
				// applies no conversion.
				swatch.SetBinding(BoxView.ColorProperty, new Binding("Value", converter: FindResource<IValueConverter>(converterKey)));

				var description = new Label
				{
					VerticalTextAlignment = TextAlignment.End,
					Margin = new Thickness(5, 0, 0, 0),
					Style = FindResource<Style>("PopRegularLittleSizeBoldWhite")
				};
				// The two footer columns, 60 plus 30, add up to the swatch's 90 width.
				Grid.SetColumn(description, 0);
				description.SetBinding(Label.TextProperty, "Description");

				var selectedMark = new Image
				{
					HorizontalOptions = LayoutOptions.EndAndExpand,
					Source = "ic_swatch_selected.png"
				};
				Grid.SetColumn(selectedMark, 1);
				selectedMark.SetBinding(VisualElement.IsVisibleProperty, "Selected");

				var footer = new Grid
				{
					VerticalOptions = LayoutOptions.EndAndExpand,
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = 60 },
						new ColumnDefinition { Width = 30 }
					}
				};
				footer.Children.Add(description);
				footer.Children.Add(selectedMark);

				// With no rows or columns, swatch and footer share one cell, so the footer lies
				// over the swatch's bottom edge.
				var root = new Grid();
				root.Children.Add(swatch);
				root.Children.Add(footer);
				return root;
			});
		}

		private T FindResource<T>(string key)
		{
			object value;
			// Page resources are checked before application resources, so a page entry hides an
			// application entry with the same key.
			if (Resources != null && Resources.TryGetValue(key, out value))
				return (T)value;
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return (T)value;
			// A key found in neither dictionary gives null for reference types.
			return default(T);
		}
	}
}
