// Stand-in for PanCardView (not served by any registry here): CarouselView shows one card, the ItemTemplate
// realised for ItemsSource[SelectedIndex] with that item as BindingContext; SelectedItem follows SelectedIndex.
using System;
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace PanCardView
{
    /// <summary>
    /// Unlike PanCardView, this stub handles no pan or swipe gesture. The card changes only when
    /// code sets SelectedIndex, SelectedItem, ItemsSource or ItemTemplate.
    /// </summary>
    public class CarouselView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselView),
                propertyChanged: (b, o, n) => ((CarouselView)b).ShowCard());
        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselView),
                propertyChanged: (b, o, n) => ((CarouselView)b).ShowCard());
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CarouselView), 0, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((CarouselView)b).ShowCard());
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(CarouselView), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((CarouselView)b).OnSelectedItemChanged());
        public static readonly BindableProperty IsCyclicalProperty =
            BindableProperty.Create(nameof(IsCyclical), typeof(bool), typeof(CarouselView), false);

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public bool IsCyclical
        {
            get => (bool)GetValue(IsCyclicalProperty);
            set => SetValue(IsCyclicalProperty, value);
        }

        private void ShowCard()
        {
            var items = ItemsSource?.Cast<object>().ToList();
            if (items == null || items.Count == 0 || ItemTemplate == null)
            {
                Content = null;
                return;
            }

            var count = items.Count;
            var index = IsCyclical ? (SelectedIndex % count + count) % count : Math.Max(0, Math.Min(count - 1, SelectedIndex));
            if (index != SelectedIndex)
            {
                SelectedIndex = index; // shows the card again through propertyChanged
                return;
            }

            var card = (View)ItemTemplate.CreateContent();
            card.BindingContext = items[index];
            Content = card;
            SelectedItem = items[index];
        }

        private void OnSelectedItemChanged()
        {
            var items = ItemsSource?.Cast<object>().ToList();
            var index = items?.IndexOf(SelectedItem) ?? -1;
            if (index >= 0 && index != SelectedIndex)
                SelectedIndex = index;
        }
    }
}
