/*
 * AutoMapper converter that writes an int as its decimal text into a ValidatableObject<string>;
 * for example, 42 becomes Value "42".
 */
using AutoMapper;
using GarleRex.Validations;

namespace GarleRex.Converters
{
    public class IntToValidatableObjectOfStringConverter : ITypeConverter<int, ValidatableObject<string> >
    {
        public ValidatableObject<string> Convert(int source, ValidatableObject<string> destination, ResolutionContext context)
        {
            if (destination == null)
            {
                return new ValidatableObject<string> { Value = source.ToString() };
            }

            // An existing destination is updated in place rather than replaced, so the rest of its
            // state is kept.
            destination.Value = source.ToString();
            return destination;
        }
    }
}
