using Xamarin.Forms;

namespace FenviLix.Mobile.Controls
{
    public class LineSpacingLabel : Label
    {
        private double cpl;

        /// <summary>
        /// Plain CLR property, not bindable; it notifies only when the new value differs exactly.
        /// </summary>
        public double LineSpacing
        {
            get
            {
                return cpl;
            }
            set
            {
                if (cpl == value)
                {
                    return;
                }

                cpl = value;
                OnPropertyChanged(nameof(LineSpacing));
            }
        }
    }
}
