using Xamarin.Forms;

namespace FenviLix.Mobile.Models
{
    /// <summary>
    /// One colour swatch of a test-strip scale. Selected notifies, so the swatch's tick follows
    /// taps.
    /// </summary>
    public class WaterQualityParameter : BindableObject
    {
        public float Value { get; set; }
        public string Description { get; set; }

        private bool _selected;
        public bool Selected
        {
            get => _selected;
            set
            {
                if (_selected == value)
                    return;

                _selected = value;
                OnPropertyChanged();
            }
        }
    }
}
