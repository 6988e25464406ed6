/*
 * Converts a string into a ValidatableObject<string> for AutoMapper by writing the source into
 * Value, creating the wrapper only when no destination is supplied.
 */
using AutoMapper;
using GarleRex.Validations;
using System;

namespace GarleRex.Converters
{
    public class StringtoValidatableObjectOfStringConverter : ITypeConverter<string, ValidatableObject<string>>
    {
        public ValidatableObject<string> Convert(string source, ValidatableObject<string> destination, ResolutionContext context)
        {
            // A null destination means there is no existing instance to update, so a new one is
            // returned.
            if (destination == null)
            {
                return new ValidatableObject<string>()
                {
                    Value = source
                };
            }

            destination.Value = source;
            return destination;
        }
    }
}
