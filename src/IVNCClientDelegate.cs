/*
 * Callbacks for the outcome of a start: success with its port, a mutex failure or a general
 * failure.
 */
namespace alvoLin
{
    public interface IVNCClientDelegate
    {
        void startSucceeded(int port);
        void startFailedMutex();
        void startFailedError();
    }
}
