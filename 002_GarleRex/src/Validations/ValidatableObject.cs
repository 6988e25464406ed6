/*
 * Holds a value together with its rules and records which rules it breaks. Setting Value never
 * checks it: the caller must call Validate. Validate runs every rule on the current Value,
 * replaces Errors with the messages of the rules that failed, and sets IsValid from that list.
 * Each property raises PropertyChanged through SetProperty only when its value really changes, so
 * bindings to Errors, IsValid and FirstError refresh after each check.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GarleRex.Validations
{
    /// <summary>
    /// A value with its validation rules; Errors holds the messages of the rules that failed.
    /// </summary>
    public class ValidatableObject<T> : IValidatableObject
    {
        private T _value;
        /// <summary>
        /// Starts valid, so a value is not flagged before Validate first runs.
        /// </summary>
        private bool _isValid = true;
        private List<string> _errors = new List<string>();

        public event PropertyChangedEventHandler PropertyChanged;

        public List<IValidationRule<T>> Validations { get; } = new List<IValidationRule<T>>();

        public T Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        public bool IsValid
        {
            get => _isValid;
            set => SetProperty(ref _isValid, value);
        }

        public List<string> Errors
        {
            get => _errors;
            private set => SetProperty(ref _errors, value);
        }

        public string FirstError => Errors.FirstOrDefault();

        public bool Validate()
        {
            // Every rule runs and none stops the others, so Errors keeps all failing messages in
            // the order of Validations; with no rules the list is empty and IsValid becomes true.
            Errors = Validations.Where(v => !v.Check(Value)).Select(v => v.ValidationMessage).ToList();
            IsValid = !Errors.Any();
            // FirstError has no setter and SetProperty never raises it, so its change is raised by
            // hand after Errors is replaced.
            OnPropertyChanged(nameof(FirstError));
            return IsValid;
        }

        private void SetProperty<TValue>(ref TValue backingStore, TValue value, [CallerMemberName] string propertyName = "")
        {
            // For Errors this compares list references, and ToList always returns a new list, so
            // every Validate raises a change for Errors.
            if (EqualityComparer<TValue>.Default.Equals(backingStore, value))
                return;

            backingStore = value;
            OnPropertyChanged(propertyName);
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
