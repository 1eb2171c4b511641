/*
 * Builds the page's view tree in code: a three-row grid with a header close button, a scrolling
 * body with illustration, translated texts and a plan carousel, and a footer with request and
 * compare-plans controls. All commands and the carousel items bind by name to the binding context.
 */
using FenviLix.Mobile.MarkupExtensions;
using Xamarin.Forms;

namespace FenviLix.Mobile.Views.TechnicalHelp
{
    public partial class ScheduledAttendancePlanInfoPage : ContentPage
    {
        /// <summary>
        /// Resources is replaced before any StaticResource lookup, so page-local keys exist when
        /// the controls below read them.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "borderCardColor", Color.FromRgb(0, 145, 237) }
            };
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            BackgroundColor = StaticResource<Color>("WhiteColor");
            NavigationPage.SetHasNavigationBar(this, false);

            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(48) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var header = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 7, 0, 0) : new Thickness(0)
            };
            var closeButton = new Button
            {
                ImageSource = "ic_nav_arrow_black",
                BackgroundColor = Color.Transparent,
                HeightRequest = 48,
                WidthRequest = 48
            };
            closeButton.SetBinding(Button.CommandProperty, "CloseCommand");
            header.Children.Add(closeButton);
            Grid.SetRow(header, 0);
            grid.Children.Add(header);

            var scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            var body = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(0)
            };

            body.Children.Add(new Image
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = "illustration_personal_assistance",
                HeightRequest = 144
            });

            var titleLabel = new Label
            {
                Margin = new Thickness(42, 16, 42, 0),
                Text = Translate("ScheduledAttendancePlanInfo_Title"),
                Style = StaticResource<Style>("PopSemiBoldLargeSizeBlue")
            };
            titleLabel.TextColor = StaticResource<Color>("DarkGrayColor");
            titleLabel.HorizontalTextAlignment = TextAlignment.Center;
            body.Children.Add(titleLabel);

            var subTitle = new FormattedString();
            subTitle.Spans.Add(new Span
            {
                Text = Translate("ScheduledAttendancePlanInfo_SubTitleOne"),
                FontSize = StaticResource<double>("MediumSize"),
                TextColor = StaticResource<Color>("DarkGrayColor")
            });
            subTitle.Spans.Add(new Span
            {
                Text = Translate("ScheduledAttendancePlanInfo_SubTitleTwo"),
                FontSize = StaticResource<double>("MediumSize"),
                TextColor = StaticResource<Color>("DarkGrayColor"),
                FontAttributes = FontAttributes.Bold
            });
            body.Children.Add(new Label
            {
                Margin = new Thickness(16, 16, 16, 0),
                HorizontalTextAlignment = TextAlignment.Center,
                FormattedText = subTitle
            });

            body.Children.Add(new Label
            {
                Margin = new Thickness(47, 24, 47, 0),
                Text = "Selecciona tu modo de asistencia",
                FontSize = StaticResource<double>("MediumSize"),
                TextColor = StaticResource<Color>("GrayColor"),
                HorizontalTextAlignment = TextAlignment.Center
            });

            var plansCarousel = new CarouselView
            {
                HeightRequest = 600,
                Margin = new Thickness(0, 16, 0, 0),
                PeekAreaInsets = new Thickness(0, 0, 50, 0),
                ItemTemplate = new DataTemplate(LoadPlanTemplate)
            };
            plansCarousel.SetBinding(ItemsView.ItemsSourceProperty, "ScheduleAttendancePlans");
            plansCarousel.SetBinding(CarouselView.CurrentItemChangedCommandProperty, "OnPlanChangedCommand");
            plansCarousel.SetBinding(CarouselView.CurrentItemChangedCommandParameterProperty, new Binding("CurrentItem", source: RelativeBindingSource.Self));
            body.Children.Add(plansCarousel);

            scrollView.Content = body;
            Grid.SetRow(scrollView, 1);
            grid.Children.Add(scrollView);

            var footer = new StackLayout
            {
                Margin = new Thickness(16, 0, 16, 24)
            };
            var requestButton = new Button
            {
                Text = Translate("ScheduledAttendancePlanInfo_RequestAttendance"),
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            requestButton.SetBinding(Button.CommandProperty, "RequestAttendanceCommand");
            requestButton.Style = StaticResource<Style>("RedBaseButtonStyle");
            footer.Children.Add(requestButton);

            var comparePlans = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 5, 0, 0),
                Spacing = 0
            };
            var compareTap = new TapGestureRecognizer();
            compareTap.SetBinding(TapGestureRecognizer.CommandProperty, "ComparePlansCommand");
            comparePlans.GestureRecognizers.Add(compareTap);
            comparePlans.Children.Add(new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Text = Translate("HelpBoardPlanComparePlansLink"),
                FontSize = StaticResource<double>("MediumSize"),
                TextColor = StaticResource<Color>("BlueColor"),
                HorizontalTextAlignment = TextAlignment.Center,
                TextDecorations = TextDecorations.Underline
            });
            comparePlans.Children.Add(new Image
            {
                Source = "ic_external_link",
                WidthRequest = 9,
                HeightRequest = 9,
                Margin = new Thickness(5, 0, 0, 0)
            });
            footer.Children.Add(comparePlans);
            Grid.SetRow(footer, 2);
            grid.Children.Add(footer);

            Content = grid;
        }

        /// <summary>
        /// Builds one plan card; the page heads the template's ancestor chain so the page-local
        /// "borderCardColor" is found before the application resources.
        /// </summary>
        private object LoadPlanTemplate() => new PlanTemplateLoader { parentValues = new object[] { this }, root = this }.LoadDataTemplate();

        private T StaticResource<T>(string key)
        {
            // Page resources are checked first, so "borderCardColor" resolves locally; any other
            // key must exist in the application resources, or the indexer throws
            // KeyNotFoundException. Font sizes are OnPlatform<double>, which an unboxing cast
            // cannot turn into a double, so they are converted first.
            var value = Resources.TryGetValue(key, out var local) ? local : Application.Current.Resources[key];
            return value is OnPlatform<double> size ? (T)(object)(double)size : (T)value;
        }

        private static string Translate(string key)
        {
            // The markup extension is called directly from code, with no service provider, and its
            // result is cast to string.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }
    }
}
