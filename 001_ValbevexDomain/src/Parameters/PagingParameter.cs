/*
 * The page number defaults to 1 and must be at least 1; the page size defaults to 100 and must be
 * from 1 to MaxPageSize, which is 250.
 */
using System.ComponentModel.DataAnnotations;

namespace Valbevex.Domain.Parameters;

public class PagingParameter
{
    public const int MaxPageSize = 250;

    [Range(1, int.MaxValue, ErrorMessage = "PageNumber must be 1 or greater")]
    public int PageNumber { get; set; } = 1;

    [Range(1, MaxPageSize, ErrorMessage = "PageSize must between 1 and 250")]
    public int PageSize { get; set; } = 100;
}
