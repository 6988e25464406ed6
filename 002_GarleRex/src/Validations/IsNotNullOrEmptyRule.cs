/*
 * Validation rule that passes only strings with at least one non-whitespace character; null and
 * every non-string value fail, because the string cast gives null.
 */
namespace GarleRex.Validations
{
    public class IsNotNullOrEmptyRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            if (value == null)
                return false;
            return !string.IsNullOrWhiteSpace(value as string);
        }
    }
}
