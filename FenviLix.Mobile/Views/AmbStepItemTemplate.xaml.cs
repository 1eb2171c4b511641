/*
 * A Xamarin.Forms view for one step in a list of steps. It exposes five bindable command
 * properties and a bindable HasNextStep flag. Its click and tap handlers forward to those
 * commands: the procedure button passes its int CommandParameter, and the image tap passes the
 * image source as text. Below the step it switches between a recommendation label, a
 * technical-help stack and a non-premium stack. Which one shows depends on HasNextStep, or, when
 * that is false, on whether the settings service reports a member user.
 */
using FenviLix.Mobile.Services.Settings;
using FenviLix.Mobile.ViewModels.Base;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AmbStepItemTemplate : ContentView
    {
        /// <summary>
        /// Resolved in the constructor before the helper runs, because
        /// SetStepRecommendationByMemberType reads IsMemberUser through it.
        /// </summary>
        private readonly ISettingsService _settingsService;

        /// <summary>
        /// Defaults to null, and every handler calls its command with ?., so an unbound command
        /// makes the button or tap do nothing.
        /// </summary>
        public static BindableProperty GoToProcedureCommandProperty =
            BindableProperty.Create("GoToProcedureCommand", typeof(ICommand), typeof(AmbStepItemTemplate), null, BindingMode.OneWay);

        public static BindableProperty GoToZoomImageCommandProperty =
            BindableProperty.Create("GoToZoomImageCommand", typeof(ICommand), typeof(AmbStepItemTemplate), null, BindingMode.OneWay);

        public static BindableProperty GoToWaterAnalysisCommandProperty =
            BindableProperty.Create("GoToWaterAnalysisCommand", typeof(ICommand), typeof(AmbStepItemTemplate), null, BindingMode.OneWay);

        public static BindableProperty FinishCommandProperty =
            BindableProperty.Create("FinishCommand", typeof(ICommand), typeof(AmbStepItemTemplate), null, BindingMode.OneWay);

        public static BindableProperty TechnicalHelpCommandProperty =
            BindableProperty.Create("TechnicalHelpCommand", typeof(ICommand), typeof(AmbStepItemTemplate), null, BindingMode.OneWay);

        public AmbStepItemTemplate()
        {
            InitializeComponent();
            _settingsService = Locator.Instance.Resolve<ISettingsService>();
            finishStackMessageForNonPremium.IsVisible = false;
            // HasNextStep starts at its default of false, and a bindable default does not raise
            // the changed callback, so the initial member or non-member layout is applied here.
            SetStepRecommendationByMemberType(this);
        }

        #region props

        /// <summary>
        /// TwoWay, with HasNextStepPropertyChanged reapplying the recommendation layout each time
        /// the value actually changes.
        /// </summary>
        public static BindableProperty HasNextStepProperty =
            BindableProperty.Create("HasNextStep", typeof(bool), typeof(AmbStepItemTemplate), false, BindingMode.TwoWay, null, HasNextStepPropertyChanged);

        /// <summary>
        /// True hides both the non-premium and help stacks and shows the advance text. False
        /// delegates to the member-type helper, so layout always follows the latest value.
        /// </summary>
        private static void HasNextStepPropertyChanged(BindableObject bindable, object oldvalue, object newValue)
        {
            var sender = bindable as AmbStepItemTemplate;
            if (sender == null)
                return;

            var hasNextStep = (bool)newValue;
            if (hasNextStep)
            {
                sender.finishStackMessageForNonPremium.IsVisible = false;
                sender.StepRecomendationLabel.IsVisible = true;
                sender.GoToTechnicalHelpStack.IsVisible = false;
                sender.StepRecomendationLabel.Text = "Si está todo bien, AVANZA.";
            }
            else
                sender.SetStepRecommendationByMemberType(sender);
        }

        /// <summary>
        /// The setter compares with the current value first, so assigning the same value neither
        /// stores it nor raises a change notification.
        /// </summary>
        public bool HasNextStep
        {
            set
            {
                if (HasNextStep != value)
                {
                    SetValue(HasNextStepProperty, value);
                    OnPropertyChanged("HasNextStep");
                }
            }
            get { return (bool)GetValue(HasNextStepProperty); }
        }
        #endregion

        #region commands
        public ICommand GoToProcedureCommand
        {
            set
            {
                // object.Equals treats two nulls as equal and tolerates a null on either side, so
                // clearing an already unbound command is a no-op.
                if (!object.Equals(GoToProcedureCommand, value))
                {
                    SetValue(GoToProcedureCommandProperty, value);
                    OnPropertyChanged("GoToProcedureCommand");
                }

            }
            get { return (ICommand)GetValue(GoToProcedureCommandProperty); }
        }

        public ICommand GoToZoomImageCommand
        {
            set
            {
                if (!object.Equals(GoToZoomImageCommand, value))
                {
                    SetValue(GoToZoomImageCommandProperty, value);
                    OnPropertyChanged("GoToZoomImageCommand");
                }

            }
            get { return (ICommand)GetValue(GoToZoomImageCommandProperty); }
        }

        public ICommand GoToWaterAnalysisCommand
        {
            set
            {
                if (!object.Equals(GoToWaterAnalysisCommand, value))
                {
                    SetValue(GoToWaterAnalysisCommandProperty, value);
                    OnPropertyChanged("GoToWaterAnalysisCommand");
                }

            }
            get { return (ICommand)GetValue(GoToWaterAnalysisCommandProperty); }
        }

        public ICommand FinishCommand
        {
            set
            {
                if (!object.Equals(FinishCommand, value))
                {
                    SetValue(FinishCommandProperty, value);
                    OnPropertyChanged("FinishCommand");
                }

            }
            get { return (ICommand)GetValue(FinishCommandProperty); }
        }

        public ICommand TechnicalHelpCommand
        {
            set
            {
                if (!object.Equals(TechnicalHelpCommand, value))
                {
                    SetValue(TechnicalHelpCommandProperty, value);
                    OnPropertyChanged("TechnicalHelpCommand");
                }

            }
            get { return (ICommand)GetValue(TechnicalHelpCommandProperty); }
        }
        #endregion

        #region Get ICommand For Buttons with disabled callback

        /// <summary>
        /// Expects the sender to be a Button whose CommandParameter holds a boxed int. A null
        /// parameter skips the command, but any other type fails the cast.
        /// </summary>
        private void GoToProcedure_Clicked(object sender, EventArgs e)
        {
            var currentSender = sender as Button;
            if(currentSender.CommandParameter != null)
            {
                var ambProcedureId = (int)currentSender.CommandParameter;

                GoToProcedureCommand?.Execute(ambProcedureId);
            }
        }

        private void ZoomImage_Tapped(object sender, EventArgs e)
        {
            // The source's text form is used as the URL. For example, a file source printing as
            // "File: /img/a.png" becomes "/img/a.png" after the prefix is removed.
            var imageUrl = (sender as FFImageLoading.Forms.CachedImage)?.Source?.ToString();

            imageUrl = imageUrl?.Replace("File: ", "");

            // A missing image or source leaves imageUrl null, so no zoom command runs.
            if(imageUrl != null)
            {
                GoToZoomImageCommand?.Execute(imageUrl);
            }
        }

        private void GoToWaterAnalysis_Clicked(object sender, EventArgs e)
        {
            GoToWaterAnalysisCommand?.Execute(null);
        }

        /// <summary>
        /// Despite the handler name, this runs FinishCommand with no parameter.
        /// </summary>
        private void ShowNonPremiumMessage_Clicked(object sender, EventArgs e)
        {
            FinishCommand?.Execute(null);
        }

        private void GoToTechnicalHelp_Clicked(object sender, EventArgs e)
        {
            TechnicalHelpCommand?.Execute(null);
        }

        #endregion

        #region helper

        /// <summary>
        /// For members, it shows the label with the finish text and the help stack. For others, it
        /// hides the label and shows the non-premium stack but leaves the help stack as it was. For
        /// example, a non-member whose HasNextStep goes from true to false keeps the help stack
        /// hidden from the true branch.
        /// </summary>
        private void SetStepRecommendationByMemberType(AmbStepItemTemplate sender)
        {
            // Read on every call, so a change in membership only shows the next time this helper
            // runs.
            if (_settingsService.IsMemberUser)
            {
                sender.finishStackMessageForNonPremium.IsVisible = false;
                sender.StepRecomendationLabel.IsVisible = true;
                sender.StepRecomendationLabel.Text = "Si está todo bien, has FINALIZADO.";
                sender.GoToTechnicalHelpStack.IsVisible = true;
            }
            else
            {
                sender.StepRecomendationLabel.IsVisible = false;
                sender.finishStackMessageForNonPremium.IsVisible = true;
            }
        }

        #endregion
    }
}
