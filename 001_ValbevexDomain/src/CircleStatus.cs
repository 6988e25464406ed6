/*
 * States of a circle entry; values start at one, leaving zero undefined.
 */
namespace Valbevex.Domain
{
    public enum CircleStatus
    {
        Pending = 1,
        Accepted = 2,
        Declined = 3,
    }
}
