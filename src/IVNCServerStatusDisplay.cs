/*
 * Display callbacks for server start and stop, the search for a server on a port with its found or
 * not-found result, and free-text status label updates.
 */
namespace alvoLin
{
    public interface IVNCServerStatusDisplay
    {
        void serverStarted(int port);
        void serverStopped();
        void serverSearch(int port);
        void serverFound(int port);
        void serverNotFound(int port);

        void updateVNCServerStatusLabel(string message);

    }
}
