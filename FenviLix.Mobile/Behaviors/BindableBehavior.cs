/*
 * Makes a behavior follow the binding context of the element it is attached to, so bindings
 * declared on the behavior resolve against that element's data. The context is copied on attach
 * and copied again whenever the element raises BindingContextChanged, until detaching
 * unsubscribes.
 */
using System;
using Xamarin.Forms;

namespace FenviLix.Mobile.Behaviors
{
    public class BindableBehavior<T> : Behavior<T> where T : BindableObject
    {
        private T _associatedObject;
        public T AssociatedObject
        {
            get => _associatedObject;
            private set
            {
                // Skips the change notification when the same element is assigned again.
                if (Equals(_associatedObject, value))
                    return;

                _associatedObject = value;
                OnPropertyChanged("AssociatedObject");
            }
        }

        protected override void OnAttachedTo(T visualElement)
        {
            base.OnAttachedTo(visualElement);
            AssociatedObject = visualElement;
            // A null context at attach time is not copied; a later BindingContextChanged event
            // fills it in.
            if (visualElement.BindingContext != null)
                BindingContext = visualElement.BindingContext;
            visualElement.BindingContextChanged += OnBindingContextChanged;
        }

        void OnBindingContextChanged(object sender, EventArgs e)
        {
            OnBindingContextChanged();
        }

        protected override void OnDetachingFrom(T view)
        {
            view.BindingContextChanged -= OnBindingContextChanged;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Reads the context from the stored element, so AssociatedObject must already be set,
            // which OnAttachedTo does before subscribing.
            BindingContext = AssociatedObject.BindingContext;
        }
    }
}
