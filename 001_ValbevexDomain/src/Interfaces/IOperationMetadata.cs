/*
 * Tags an operation payload with a string naming its kind.
 */
namespace Valbevex.Domain.Interfaces
{
    public interface IOperationMetadata
    {
        string OperationType { get; }
    }
}
