/*
 * Outcome of a service call: an optional error from which HasError is derived, and an optional
 * message. The generic form adds a result value, which can be present together with an error.
 */
using System;

namespace GarleRex.Models
{
    public class ServiceTaskResult : IServiceTaskResult
    {
        /// <summary>
        /// Gives a success with no message.
        /// </summary>
        public ServiceTaskResult() { }
        public ServiceTaskResult(Exception ex = null, string message = null)
        {
            Error = ex;
            Message = message;
        }
        public string Message { get; }
        public bool HasError => Error != null;
        public Exception Error { get; }
    }

    public class ServiceTaskResult<T> : ServiceTaskResult, IServiceTaskResult<T>
    {
        public T Result { get; }
        public ServiceTaskResult(T result, Exception ex = null, string message = null) :
            base(ex, message)
        {
            Result = result;
        }
    }
}
