/*
 * Carries one media item: ids, creation time, ETag, file path, an optional content stream with its
 * type, and a fetch option. The three constants name headers for the id, ETag and creation time.
 */
using System;
using System.IO;

namespace Valbevex.Domain.Models;

public class UserMediaDto
{
    public const string EIdHeader = "X-EId";
    public const string ETagHeader = "X-ETag";
    public const string ECreatedHeader = "X-ECreated";

    public Guid Id { get; set; }
    public Guid Oid { get; set; }
    public DateTime Created { get; set; }

    public string? ETag { get; set; }
    public string? FilePath { get; set; }
    public Stream? Media { get; set; }
    public string? ContentType { get; set; }
    public MediaFetch FetchOption { get; set; }
}
