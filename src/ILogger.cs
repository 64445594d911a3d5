/*
 * Logging contract with a per-message call and a save-to-file call.
 */
namespace alvoLin
{
    public interface ILogger
    {
        void Log(string message);
        void SaveLog(string filename);
    }
}
