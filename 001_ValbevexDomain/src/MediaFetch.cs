/*
 * Which version of a media item to fetch: the original or a thumbnail.
 */
namespace Valbevex.Domain
{
    public enum MediaFetch
    {
        Original = 0,
        Thumbnail = 1
    }
}
