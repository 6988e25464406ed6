/*
 * Declares a rule checking a value of type T, with a settable message.
 */
namespace GarleRex.Validations
{
    public interface IValidationRule<T>
    {
        string ValidationMessage { get; set; }

        bool Check(T value);
    }
}
