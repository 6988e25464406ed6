/*
 * Operation metadata for deleting files: a list of Guid and string pairs, a nullable
 * DeleteAllForUserOid, and the fixed DeleteFiles type.
 */
using Valbevex.Domain.Interfaces;
using System;
using System.Collections.Generic;

namespace Valbevex.Domain.Models
{
    public class DeleteFilesMetadata : IOperationMetadata
    {
        public const string TYPE = "DeleteFiles";

        public List<Tuple<Guid, string>>? Files { get; set; }
        public Guid? DeleteAllForUserOid { get; set; }

        public string OperationType => TYPE;
    }
}
