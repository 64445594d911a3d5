/*
 * Contract for a poller that is started with a username and client type, stopped, and told when a
 * user agrees or declines.
 */
namespace alvoLin
{
    public interface IAppPoller
    {
        void Start(string username, string clientType);
        void Stop();

        void ReportAgree(string username);
        void ReportDecline(string username);
    }
}
