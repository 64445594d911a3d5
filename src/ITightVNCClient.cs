/*
 * Client contract wired to an IVNCClientDelegate and an IOptionsManager, then started on a port
 * and stopped.
 */
namespace alvoLin
{
    public interface ITightVNCClient
    {
        void setDelegates( IVNCClientDelegate del, IOptionsManager om );
        void Start(int port);
        void Stop();
        bool isStarted { get; }
        int GetPort();
    }
}
