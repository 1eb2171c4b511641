/*
 * Shows the view model's image in a zoomable view. Once the binding context is set, each ImageUrl
 * change notification builds a new ZoomImage from the current URL and appends it to the page's
 * container, filling the available space on a white background.
 */
using FenviLix.Mobile.ViewModels;
using System.ComponentModel;
using FenviLix.Mobile.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AbmImageView : ContentPage
    {
        public AbmImageView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Subscribes to the new context's change notifications so that later ImageUrl updates
        /// reach the handler below.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            (this.BindingContext as AbmImageViewModel).PropertyChanged += AbmImageView_PropertyChanged;
            base.OnBindingContextChanged();
        }

        void AbmImageView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Notifications for any other property are ignored.
            if (e.PropertyName == "ImageUrl")
            {
                var image = new ZoomImage
                {
                    Source = (this.BindingContext as AbmImageViewModel).ImageUrl,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White
                };

                // Earlier images are not removed, so each ImageUrl change adds one more child to
                // the container.
                container.Children.Add(image);
            }
        }

    }
}
