/*
 * Bindable model of a selectable plan entry. Each property stores its value in a backing field and
 * raises PropertyChanged only when the new value differs, so bound views update once per real
 * change.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace FenviLix.Mobile.Models.TechnicalHelp
{
    public class ScheduledAttendancePlan : BindableObject
    {
        private int _id;
        public int Id
        {
            get => _id;
            set
            {
                if (_id == value)
                    return;

                _id = value;
                // OnPropertyChanged fills in the caller's member name, here "Id", so each setter
                // reports its own property without a literal string.
                OnPropertyChanged();
            }
        }

        private string _title;
        public string Title
        {
            get => _title;
            set
            {
                // Ordinal comparison is case-sensitive, so "Plan" to "plan" counts as a change.
                // Null to null does not count as a change.
                if (string.Equals(_title, value, StringComparison.Ordinal))
                    return;

                _title = value;
                OnPropertyChanged();
            }
        }

        private string _priceInfo;
        public string PriceInfo
        {
            get => _priceInfo;
            set
            {
                if (string.Equals(_priceInfo, value, StringComparison.Ordinal))
                    return;

                _priceInfo = value;
                OnPropertyChanged();
            }
        }

        private string _type;
        public string Type
        {
            get => _type;
            set
            {
                if (string.Equals(_type, value, StringComparison.Ordinal))
                    return;

                _type = value;
                OnPropertyChanged();
            }
        }

        private bool _isPremiumPlan;
        public bool IsPremiumPlan
        {
            get => _isPremiumPlan;
            set
            {
                if (_isPremiumPlan == value)
                    return;

                _isPremiumPlan = value;
                OnPropertyChanged();
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            // IsSelected follows the same rule: setting it to its current value raises no
            // notification.
            set
            {
                if (_isSelected == value)
                    return;

                _isSelected = value;
                OnPropertyChanged();
            }
        }

        private List<PlanItemDetail> _planDetails;
        public List<PlanItemDetail> PlanDetails
        {
            get => _planDetails;
            set
            {
                // List does not override Equals, so this compares references. Changing items
                // inside the same list, or assigning the same list again, raises nothing; assign a
                // new list to refresh bindings.
                if (Equals(_planDetails, value))
                    return;

                _planDetails = value;
                OnPropertyChanged();
            }
        }
    }

    /// <summary>
    /// Plain line of plan detail text. It raises no change notifications, so changing Description
    /// after binding will not update a bound view.
    /// </summary>
    public class PlanItemDetail
    {
        public string Description { get; set; }
    }
}
