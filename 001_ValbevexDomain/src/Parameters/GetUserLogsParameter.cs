/*
 * Wraps the paging settings for fetching a user's logs.
 */
namespace Valbevex.Domain.Parameters;

public class GetUserLogsParameter
{
    public PagingParameter PagingParameter { get; set; }
}
