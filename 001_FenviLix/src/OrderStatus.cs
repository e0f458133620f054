/*
 * Three order states: complete, partial, or blank.
 */
namespace FenviLix
{
    public enum OrderStatus
    {
        Complete,
        Partial,
        Blank
    }
}
