using System;
using Xunit.Runner.InProc.SystemConsole;

static class Program
{
    /// <summary>
    /// Runs the tests and exits at once: under Mono a plain return races the runner's own
    /// thread-pool timer at shutdown and aborts the process.
    /// </summary>
    public static int Main(string[] args)
    {
        int result = ConsoleRunner.Run(args).GetAwaiter().GetResult();
        Environment.Exit(result);
        return result;
    }
}
