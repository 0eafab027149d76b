using System;

/// <summary>
/// Process entry point that runs the Java-style uploadpics.main inside the IKVM runtime.
/// </summary>
internal class Module
{
    [STAThread]
    public static int Main(string[] args)
    {
        int exitCode = 0;
        // Any escaping exception is reported through the current thread group, as a JVM would
        // report it, and the process exit code becomes 1.
        try
        {
            global::ikvm.runtime.Startup.enterMainThread();
            global::uploadpics.main(global::ikvm.runtime.Startup.glob(args, 0));
        }
        catch (global::System.Exception ex)
        {
            global::System.Exception e = global::ikvm.runtime.Util.mapException(ex);
            global::java.lang.Thread thread = global::java.lang.Thread.currentThread();
            thread.getThreadGroup().uncaughtException(thread, e);
            exitCode = 1;
        }
        finally
        {
            // Runs whether main succeeded or threw.
            global::ikvm.runtime.Startup.exitMainThread();
        }
        return exitCode;
    }
}
