using DataLayer.Models.PositionAssignCalendarInfoAll;
using Functional.ClassHelpers;
using Plugin.Badge.Abstractions;
using FenviLix.Core.ViewModels.SchedulePositionAssignCalendarInfoBase;
using FenviLix.Mobile.Services.DialogService;
using FenviLix.Mobile.Services.Helpers;
using FenviLix.Mobile.ViewModels.WorkPermissions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views.TechnicalHelp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScheduledAttendancePlanInfoPage : ContentPage
    {
    }
}
