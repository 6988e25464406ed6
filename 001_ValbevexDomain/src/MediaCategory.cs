/*
 * Kinds of stored media, profile image or gallery item, numbered from zero.
 */
namespace Valbevex.Domain
{
    public enum MediaCategory
    {
        ProfileImage = 0,
        Gallery = 1
    }
}
