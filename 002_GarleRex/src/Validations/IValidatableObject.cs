/*
 * Declares a property-change-notifying object with a settable IsValid flag and Validate.
 */
using System.ComponentModel;

namespace GarleRex.Validations
{
    public interface IValidatableObject : INotifyPropertyChanged
    {
        bool IsValid { get; set; }

        bool Validate();
    }
}
