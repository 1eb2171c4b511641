/*
 * Label subclass that stores a line spacing value and raises a property-changed notification only
 * when the value actually changes.
 */
using Xamarin.Forms;

namespace FenviLix.Mobile.Controls
{
    public class LineSpacingLabel : Label
    {
        private double lineSpacing;

        public double LineSpacing
        {
            get
            {
                return lineSpacing;
            }
            set
            {
                // Exact equality check skips redundant change notifications.
                if (lineSpacing == value)
                {
                    return;
                }

                lineSpacing = value;
                OnPropertyChanged(nameof(LineSpacing));
            }
        }
    }
}
