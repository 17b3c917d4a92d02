/*
 * Contract for running a file with an arguments string, returning an integer.
 */
namespace CommonUtils.OsExecute
{
    public interface OsExecuteInterface
    {
        int Run(string openFile, string args);
    }
}
