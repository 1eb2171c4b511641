/*
 * View model first navigation: callers name a ViewModelBase type, or pass a Type, with an optional
 * parameter. The service navigates to it, goes back, removes the last entry or the whole back
 * stack, and opens or closes popups and modals.
 */
using FenviLix.Mobile.ViewModels.Base;
using System;
using System.Threading.Tasks;

namespace FenviLix.Mobile.Services.Navigation
{
    public interface INavigationService
    {
        Task InitializeAsync(object parameter=null);
        Task NavigateToAsync<TViewModel>() where TViewModel : ViewModelBase;
        Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase;
        Task NavigateToAsync(Type viewModelType);
        Task NavigateToAsync(Type viewModelType, object parameter);

        Task NavigateBackAsync();
        Task RemoveLastFromBackStackAsync();
        Task RemoveBackStackAsync();

        /// <summary>
        /// The popup's view model must derive from ViewModelWithResult&lt;T&gt;, and OnResultAction
        /// receives the T result it produces.
        /// </summary>
        Task NavigateToPopupWithResultAsync<TViewModel,T>(Action<T> OnResultAction)
            where TViewModel: ViewModelWithResult<T>;

        Task NavigateToPopupAsync<TViewModel>(bool animate) where TViewModel : ViewModelBase;
        Task NavigateToPopupAsync<TViewModel>(object parameter,bool animate) where TViewModel : ViewModelBase;
        Task RemovePopUpFromBackStackAsync();
        Task PopModalAsync();
        /// <summary>
        /// Unlike the popup variant with a result, this call also passes a parameter to the modal's
        /// view model.
        /// </summary>
        Task NavigateToModalWithResultAsync<TViewModel,T>(Action<T> OnResultAction,object parameter) where TViewModel : ViewModelWithResult<T>;
        Task NavigateToModalAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase;
        Task NavigateToModalAsync<TViewModel>() where TViewModel : ViewModelBase;
    }
}
