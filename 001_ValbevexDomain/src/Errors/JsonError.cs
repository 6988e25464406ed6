/*
 * Wraps a message, a status code and optional details in a nested Error object, so data-contract
 * serialization emits them under one key.
 */
namespace Valbevex.Domain.Errors
{


    using System.Runtime.Serialization;

    [DataContract]
    public class JsonError
    {
        [DataMember]
        public JsonErrorDetails Error { get; private set; }

        /// <summary>
        /// When details are omitted, Details is an empty string rather than null.
        /// </summary>
        public JsonError(string message, int status, string details = "")
        {
            Error = new JsonErrorDetails(message, status, details);
        }
    }

    [DataContract]
    public class JsonErrorDetails
    {
        public JsonErrorDetails(string message, int status, string details = "")
        {
            Message = message;
            Details = details;
            Status = status;
        }

        [DataMember]
        public string Message { get; private set; }

        [DataMember]
        public int Status { get; private set; }

        [DataMember]
        public string Details { get; private set; }
    }
}
