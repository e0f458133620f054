/*
 * Declares a toast message display with a numeric length defaulting to 1.
 */
namespace FenviLix
{
    public interface IToast
    {
       void MakeText(string msg, int length = 1);
    }
}
