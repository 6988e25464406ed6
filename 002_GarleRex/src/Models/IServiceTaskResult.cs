/*
 * Describes a service call outcome: message, error flag and exception, plus a typed result in the
 * generic form.
 */
using System;

namespace GarleRex.Models
{
    public interface IServiceTaskResult
    {
        string Message { get; }
        bool HasError { get; }
        Exception Error { get; }
    }

    public interface IServiceTaskResult<T> :IServiceTaskResult
    {
        T Result { get; }
    }
}
