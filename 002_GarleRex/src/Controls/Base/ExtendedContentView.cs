/*
 * A content view base that adds a change-checked property setter and a one-shot asynchronous
 * dispose flag.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using GarleRex.Models;
using GarleRex.Services;

namespace GarleRex.Controls.Base
{
    public class ExtendedContentView : ContentView, INotifyPropertyChanged, IDisposableAsync
    {
        #region Methods

        /// <summary>
        /// Returns false and raises nothing when the default comparer finds the values equal;
        /// otherwise it stores the value, runs onChanged before the change notification, and
        /// returns true. The property name defaults to the caller's member name.
        /// </summary>
        protected bool SetProperty<T>(
            ref T backingStore, T value,
            [CallerMemberName]string propertyName = "",
            Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
            { return false; }

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        #endregion

        #region Properties

        public bool WasDisposed { get; set; }

        #endregion

        #region Destructors/Finalizers/Dispose


        /// <summary>
        /// Second and later calls return at once; the base only sets the flag and finishes
        /// synchronously.
        /// </summary>
        public virtual async Task DisposeAsync()
        {
            if (WasDisposed)
                return;

            WasDisposed = true;

            await Task.FromResult(0);
        }

        #endregion
    }
}
