/*
 * Windows service entry point that runs one HM3Service and traces any unhandled exception in the
 * default application domain.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;

namespace WinServiceHost
{
    internal static class Program
    {
        private static void Main()
        {
            var servicesToRun = new ServiceBase[]
            {
                new HM3Service(),
            };

            var currentDomain = AppDomain.CurrentDomain;
            // Registered before ServiceBase.Run, which blocks until the services stop, so crashes
            // during the run are traced.
            currentDomain.UnhandledException += new UnhandledExceptionEventHandler(currentDomain_UnhandledException);
            ServiceBase.Run(servicesToRun);
        }

        private static void currentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception exception = ((Exception)e.ExceptionObject);
            Trace.WriteLine(String.Format("********* {0:dd-MM-yyyy HH:mm:ss} **********", DateTime.Now));
            Trace.WriteLine("Unhandled exception");
            Trace.WriteLine(exception.Message);
            // Messages are written from the outer exception to the innermost, but only the
            // innermost exception's stack trace is written after the loop.
            while (exception.InnerException != null)
            {
                exception = exception.InnerException;
                Trace.WriteLine(exception.Message);
            }
            Trace.WriteLine(exception.StackTrace);
            Trace.WriteLine("--------------------------------");
        }
    }
}
