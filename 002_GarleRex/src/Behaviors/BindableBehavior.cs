/*
 * Keeps a behavior's binding context equal to that of the element it is attached to, so bindings
 * declared on the behavior resolve against the element's view model. Attaching stores the element
 * and copies any existing context, and each later BindingContextChanged on the element copies it
 * again until detaching unhooks the handler.
 */
using System;
using Xamarin.Forms;

namespace GarleRex.Behaviors
{
    public class BindableBehavior<T> : Behavior<T> where T : BindableObject
    {
        #region Properties

        public T AssociatedObject { get; private set; }

        #endregion


        #region Overrides

        protected override void OnAttachedTo(T visualElement)
        {
            base.OnAttachedTo(visualElement);
            AssociatedObject = visualElement;

            if (visualElement.BindingContext != null)
            {
                BindingContext = visualElement.BindingContext;
            }

            visualElement.BindingContextChanged += OnBindingContextChanged;
        }

        /// <summary>
        /// Adapts the event signature to the parameterless override below.
        /// </summary>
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
            BindingContext = AssociatedObject.BindingContext;
        }

        #endregion
    }
}
