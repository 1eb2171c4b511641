/*
 * Builds, in code, the item template for a plan. Each item becomes a stack holding a bordered card
 * (a badge, the title, an offer line, the price and the type), a heading, and a list of the plan's
 * details. The loader holds the page and its ancestor chain, and GetResource searches that chain
 * nearest first, then the application, for colours, sizes and styles. For the details list it
 * builds a nested loader whose chain is the inner template, its layout and this item's root,
 * followed by its own chain. Each detail row is then built from the page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FenviLix.Mobile.Views.TechnicalHelp
{
    public partial class ScheduledAttendancePlanInfoPage : ContentPage
    {
        /// <summary>
        /// Each LoadDataTemplate call builds a new set of views, so items never share a view.
        /// parentValues and root must be set before the template is used.
        /// </summary>
        private sealed class PlanTemplateLoader
        {
            /// <summary>
            /// The template's ancestors, nearest first, searched for resources; the page is last.
            /// </summary>
            internal object[] parentValues;
            /// <summary>
            /// The page itself. It is handed to the nested loader so that detail rows can be built
            /// from the page.
            /// </summary>
            internal ScheduledAttendancePlanInfoPage root;

            /// <summary>
            /// Loads one row of a plan's details list; its ancestors are the details template and
            /// layout, the plan card's root and the outer chain.
            /// </summary>
            internal sealed class PlanDetailTemplateLoader
            {
                internal object[] parentValues;
                internal ScheduledAttendancePlanInfoPage root;

                /// <summary>
                /// Each detail row asks the page for a new template and returns the content it
                /// creates; BindableLayout then binds that content to its PlanDetails entry.
                /// </summary>
                internal object LoadDataTemplate()
                {
                    return root.CreateDescriptionItemTemplate().CreateContent();
                }
            }

            internal object LoadDataTemplate ()
            {
                // Holds three children in this order: the card, the heading and the details list.
                StackLayout templateRoot = new StackLayout();

                Xamarin.Forms.PancakeView.PancakeView planCard = new Xamarin.Forms.PancakeView.PancakeView();
                planCard.Padding = new Thickness(24.0);
                planCard.CornerRadius = new CornerRadius(8.0);
                // Fixed card size of 301 by 155, with 24 of padding on every side and a margin of
                // 12 on the left and right only.
                planCard.HeightRequest = 155.0;
                planCard.WidthRequest = 301.0;
                planCard.HasShadow = false;
                planCard.Margin = new Thickness(12.0, 0.0);
                // The (Color) cast unboxes the resource, so a key that holds something other than
                // a Color throws InvalidCastException here.
                planCard.BackgroundColor = (Color)GetResource("WhiteColor");
                planCard.BorderColor = (Color)GetResource("borderCardColor");
                planCard.BorderThickness = 3f;

                // While the item's IsSelected matches the trigger value "True", the setter
                // replaces the card's background. When it stops matching, the trigger restores the
                // WhiteColor background set above.
                DataTrigger selectedTrigger = new DataTrigger(typeof(Xamarin.Forms.PancakeView.PancakeView));
                selectedTrigger.Binding = new Binding("IsSelected");
                selectedTrigger.Value = "True";
                Setter selectedBackground = new Setter();
                selectedBackground.Property = VisualElement.BackgroundColorProperty;
                selectedBackground.Value = Color.FromHex("#EFF8FD");
                selectedTrigger.Setters.Add(selectedBackground);
                planCard.Triggers.Add(selectedTrigger);

                StackLayout cardContent = new StackLayout();
                cardContent.HorizontalOptions = LayoutOptions.Center;
                cardContent.VerticalOptions = LayoutOptions.CenterAndExpand;
                cardContent.Spacing = 0.0;
                cardContent.Padding = new Thickness(16.0, 0.0);

                // The badge and the offer line both bind IsVisible to IsPremiumPlan, so a plan
                // where it is false shows neither; their texts are fixed, not bound.
                Xamarin.Forms.PancakeView.PancakeView badge = new Xamarin.Forms.PancakeView.PancakeView();
                badge.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPremiumPlan"));
                badge.CornerRadius = new CornerRadius(12.0);
                badge.HeightRequest = 24.0;
                badge.HorizontalOptions = LayoutOptions.Center;
                badge.Margin = new Thickness(16.0, 0.0, 16.0, 6.0);
                badge.Padding = new Thickness(12.0, 4.0);
                badge.BackgroundColor = (Color)GetResource("BackgroundYellowDarkColor");
                badge.BorderThickness = 2f;

                Label badgeLabel = new Label();
                badgeLabel.Text = "MÁS CONTRATADO";
                badgeLabel.HorizontalOptions = LayoutOptions.Center;
                badgeLabel.HorizontalTextAlignment = TextAlignment.Center;
                badgeLabel.FontAttributes = FontAttributes.Bold;
                badgeLabel.TextColor = (Color)GetResource("DarkGrayColor");
                badgeLabel.FontSize = (double)GetResource("ExtraLittleSize");
                badge.Content = badgeLabel;
                cardContent.Children.Add(badge);

                Label titleLabel = new Label();
                titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
                titleLabel.HorizontalTextAlignment = TextAlignment.Center;
                titleLabel.FontSize = (double)GetResource("LargeSize");
                titleLabel.TextColor = (Color)GetResource("BlueColor");
                // The text is built from spans: a fixed prefix, then a span bound to Title that
                // sets its own style, size and colour.
                FormattedString titleText = new FormattedString();
                Span titlePrefix = new Span();
                titlePrefix.Text = "Asistencia ";
                titleText.Spans.Add(titlePrefix);
                Span titleSpan = new Span();
                titleSpan.SetBinding(Span.TextProperty, new Binding("Title"));
                titleSpan.Style = (Style)GetResource("PopSemiBoldMediumSizeDarkGray");
                titleSpan.FontSize = (double)GetResource("LargeSize");
                titleSpan.TextColor = (Color)GetResource("BlueColor");
                titleText.Spans.Add(titleSpan);
                titleLabel.FormattedText = titleText;
                cardContent.Children.Add(titleLabel);

                Label offerLabel = new Label();
                offerLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPremiumPlan"));
                offerLabel.TextColor = (Color)GetResource("DarkGrayColor");
                offerLabel.Margin = new Thickness(0.0, 5.0, 0.0, 0.0);
                offerLabel.FontSize = (double)GetResource("LittleSize");
                FormattedString offerText = new FormattedString();
                Span offerPrefix = new Span();
                offerPrefix.Text = "Hoy, sólo ";
                offerText.Spans.Add(offerPrefix);
                // The old price is a fixed literal drawn struck through, and no binding feeds it.
                Span oldPrice = new Span();
                oldPrice.Text = "150,00€ ";
                oldPrice.TextDecorations = TextDecorations.Strikethrough;
                offerText.Spans.Add(oldPrice);
                offerLabel.FormattedText = offerText;
                cardContent.Children.Add(offerLabel);

                Label priceLabel = new Label();
                priceLabel.SetBinding(Label.TextProperty, new Binding("PriceInfo"));
                priceLabel.HorizontalTextAlignment = TextAlignment.Center;
                priceLabel.FontSize = (double)GetResource("BigSize");
                priceLabel.Style = (Style)GetResource("PoppinsSemiBoldLabelStyle");
                priceLabel.TextColor = (Color)GetResource("DarkGrayColor");
                cardContent.Children.Add(priceLabel);

                Label typeLabel = new Label();
                typeLabel.SetBinding(Label.TextProperty, new Binding("Type"));
                // The negative top margin of 4 pulls the plan type up toward the price, and 0.6
                // opacity makes it read as secondary.
                typeLabel.Margin = new Thickness(0.0, -4.0, 0.0, 0.0);
                typeLabel.HorizontalTextAlignment = TextAlignment.Center;
                typeLabel.FontSize = (double)GetResource("LittleSize");
                typeLabel.TextColor = (Color)GetResource("DarkGrayColor");
                typeLabel.Opacity = 0.6;
                cardContent.Children.Add(typeLabel);

                planCard.Content = cardContent;
                templateRoot.Children.Add(planCard);

                // The heading key is turned into text through TranslateExtension once, when the
                // row is built, with no service provider passed.
                MarkupExtensions.TranslateExtension howItWorksText = new MarkupExtensions.TranslateExtension();
                howItWorksText.Text = "ScheduledAttendancePlanInfo_HowDoesItWorks";
                Label howItWorksLabel = new Label();
                howItWorksLabel.Text = (string)howItWorksText.ProvideValue(null);
                howItWorksLabel.HorizontalOptions = LayoutOptions.Center;
                howItWorksLabel.Style = (Style)GetResource("PopSemiBoldMediumSizeDarkGray");
                howItWorksLabel.FontSize = (double)GetResource("LargeSize");
                howItWorksLabel.Margin = new Thickness(0.0, 16.0, 0.0, 0.0);
                templateRoot.Children.Add(howItWorksLabel);

                // Nested list: detailsLayout creates one child per entry of the item's PlanDetails
                // through detailTemplate.
                DataTemplate detailTemplate = new DataTemplate();
                StackLayout detailsLayout = new StackLayout();
                detailsLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("PlanDetails"));
                detailsLayout.Orientation = StackOrientation.Vertical;
                detailsLayout.Padding = new Thickness(20.0, 20.0, 20.0, 0.0);
                PlanDetailTemplateLoader detailTemplateLoader = new PlanDetailTemplateLoader();
                // Example: with an outer chain of 3 entries, detailParents gets 6. Slots 0 to 2
                // hold detailTemplate, detailsLayout and templateRoot, and the 3 outer entries are
                // copied from slot 3 on, so the page stays last.
                int parentCount = parentValues.Length;
                // The nested template's ancestor chain is this template, its layout and the root,
                // followed by the current chain, so its resource lookup searches the closest scope
                // first.
                object[] detailParents = new object[parentCount + 3];
                System.Array.Copy(parentValues, 0, detailParents, 3, parentCount);
                detailParents[0] = detailTemplate;
                detailParents[1] = detailsLayout;
                detailParents[2] = templateRoot;
                detailTemplateLoader.parentValues = detailParents;
                detailTemplateLoader.root = root;
                ((IDataTemplate)detailTemplate).LoadTemplate = detailTemplateLoader.LoadDataTemplate;
                // BindableLayout calls the nested loader for each PlanDetails entry once this
                // layout gets its items.
                BindableLayout.SetItemTemplate(detailsLayout, detailTemplate);
                templateRoot.Children.Add(detailsLayout);

                return templateRoot;
            }

            /// <summary>
            /// Looks the key up in each ancestor's resources, nearest first, then falls back to the
            /// application dictionary; Application.Current.Resources throws KeyNotFoundException if
            /// the key is nowhere. Font sizes (OnPlatform&lt;double&gt;) come back as doubles, so the
            /// callers' (double) casts work.
            /// </summary>
            private object GetResource(string key)
            {
                object value;
                // The nearest match wins: if the card root and the page both define a key, the one
                // found first in the chain is returned. Entries that are not VisualElements, such
                // as DataTemplates, are skipped.
                foreach (object parent in parentValues)
                {
                    // Only visual elements carry resources; Xamarin.Forms 5 keeps IResourcesProvider
                    // internal, so the public Resources property is read (it creates an empty
                    // dictionary on an ancestor that has none).
                    if (parent is VisualElement element && element.Resources.TryGetValue(key, out value))
                    {
                        // An OnPlatform<double> is converted through its implicit operator to the
                        // current platform's value, so a size comes back as a plain double.
                        return value is OnPlatform<double> size ? (double)size : value;
                    }
                }
                value = Application.Current.Resources[key];
                return value is OnPlatform<double> appSize ? (double)appSize : value;
            }
        }
    }
}
