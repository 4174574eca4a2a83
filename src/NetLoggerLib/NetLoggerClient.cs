/*
 * Declares NetLoggerClient, containing a nested IListener interface; neither has any members.
 */
namespace NetLoggerLib
{
    public class NetLoggerClient
    {
        public interface IListener
        {
        }
    }
}
