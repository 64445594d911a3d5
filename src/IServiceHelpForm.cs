/*
 * Contract for a form that can show help on request.
 */
namespace alvoLin
{
    public interface IServiceHelpForm
    {
        void ShowHelp();
    }
}
