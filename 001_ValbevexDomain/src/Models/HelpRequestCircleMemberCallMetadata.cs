/*
 * Operation metadata pairing a user Oid with a circle member id, with OperationType fixed to TYPE.
 */
using Valbevex.Domain.Interfaces;
using System;

namespace Valbevex.Domain.Models
{
    public class HelpRequestCircleMemberCallMetadata : IOperationMetadata
    {
        public const string TYPE = "HelpRequestCircleMemberCallMetadata";

        public Guid UserOid { get; set; }
        public Guid CircleMemberId { get; set; }

        public string OperationType => TYPE;
    }
}
