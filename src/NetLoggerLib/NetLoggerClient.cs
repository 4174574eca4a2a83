namespace NetLoggerLib
{
    public class NetLoggerClient
    {
        public interface IListener
        {
            void OnInit(int clientId);
            void OnInitError();
        }
    }
}
