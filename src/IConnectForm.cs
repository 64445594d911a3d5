/*
 * Callbacks a form exposes for state-change notices, three kinds of messages, and a check for
 * whether it is quitting.
 */
namespace alvoLin
{
    public interface IConnectForm
    {
        void connectionStateChanged();
        void showWarning(string warning);
        void showInformation(string information);
        void showError(string error);
        bool formIsQuitting();
    }
}
