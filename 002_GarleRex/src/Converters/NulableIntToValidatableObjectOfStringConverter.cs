/*
 * AutoMapper converter that writes a nullable int as text into a ValidatableObject<string>,
 * turning null into an empty string rather than null.
 */
using AutoMapper;
using GarleRex.Validations;

namespace GarleRex.Converters
{
    public class NulableIntToValidatableObjectOfStringConverter : ITypeConverter<int?, ValidatableObject<string>>
    {
        public ValidatableObject<string> Convert(int? source, ValidatableObject<string> destination, ResolutionContext context)
        {
            if (destination == null)
            {
                return new ValidatableObject<string> { Value = (source.HasValue ? source.ToString() : string.Empty) };
            }

            // Reuses an existing destination in place; for example, 7 sets "7" and null clears the
            // value to empty.
            destination.Value = source.HasValue ? source.ToString() : string.Empty;
            return destination;
        }
    }
}
