/*
 * The outcome of running a script; zero, the default, means not yet run.
 */
namespace IXRIVAN.Enum
{
    internal enum ScriptExecutionStatus
    {
        NotExecuted = 0,
        ExecuteSuccessful = 1,
        ExecuteFailed = 2,
    }
}
