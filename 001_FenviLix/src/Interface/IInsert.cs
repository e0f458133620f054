/*
 * Declares a setter that records a user attribute as a key and value.
 */
namespace FenviLix.Interface
{
    public interface IInsert
    {
        void setUserAttribute(string key, string value);
    }
}
