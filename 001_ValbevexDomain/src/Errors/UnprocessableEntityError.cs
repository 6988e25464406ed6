/*
 * Gathers a top-level message and a list of field validation errors, and flattens them into one
 * newline-separated text.
 */
using System.Collections.Generic;

namespace Valbevex.Domain.Errors
{
    public class UnprocessableEntityError 
    { 
        public string Message { get; set; }

        /// <summary>
        /// Each error adds a line that starts with a newline. The localized text is preferred, and
        /// the raw message is used when the localized text is blank. With no errors, only Message
        /// is returned.
        /// </summary>
        public override string ToString()
        {
            string response = "";

            foreach(var error in Errors)
            {
                if (string.IsNullOrWhiteSpace(error.LocalizedMessage))
                {
                    response += "\n" + error.Message;
                }
                else
                {
                    response += "\n" + error.LocalizedMessage;
                }
                
            }

            return Message + response;
        }

        public IEnumerable<ValidationError> Errors { get; set; } = new List<ValidationError>();

    }

    public class ValidationError
    {
        public string Field { get; set; }

        public string Message { get; set; }

        public string LocalizedMessage { get; set; }
    }
}
