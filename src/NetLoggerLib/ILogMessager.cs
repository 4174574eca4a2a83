/*
 * Declares ILogMessager, an interface with no members.
 */
namespace NetLoggerLib
{
    public interface ILogMessager
    {
    }
}
