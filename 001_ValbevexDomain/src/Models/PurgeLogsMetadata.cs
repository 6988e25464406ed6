/*
 * Operation metadata for purging logs, with an optional user Oid and a page number.
 */
using Valbevex.Domain.Interfaces;
using System;

namespace Valbevex.Domain.Models;

public class PurgeLogsMetadata : IOperationMetadata
{
    public const string TYPE = "PurgeLogs";

    public Guid? PurgeAllForUserOid { get; set; }
    public int PageNumber { get; set; }

    public string OperationType => TYPE;
}
