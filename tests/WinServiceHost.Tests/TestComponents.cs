namespace WinServiceHost.Tests
{
    using System;
    using System.Diagnostics;
    using System.Threading;
    using Minotia.Configuration;

    /// <summary>
    /// Writes to the trace log the "Label" of the settings it was given when it starts.
    /// </summary>
    public class RecordingComponent : IService
    {
        private string label = "no settings";

        /// <inheritdoc />
        public void SetConfiguration(System.Configuration.Configuration configuration)
        {
            this.label = configuration.AppSettings.Settings["Label"].Value;
        }

        /// <inheritdoc />
        public void StartService()
        {
            Trace.WriteLine("started with " + this.label);
        }

        /// <inheritdoc />
        public void StopService()
        {
        }
    }

    /// <summary>
    /// A component whose stop fails.
    /// </summary>
    public class FailingStopComponent : RecordingComponent, IService
    {
        /// <inheritdoc />
        void IService.StopService()
        {
            throw new InvalidOperationException("stop refused");
        }
    }

    /// <summary>
    /// A plain entry's type that is no IService; it writes to the trace log when created.
    /// </summary>
    public class NotAService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotAService"/> class.
        /// </summary>
        public NotAService()
        {
            Trace.WriteLine("NotAService created");
        }
    }

    /// <summary>
    /// Throws on a thread of its own once started.
    /// </summary>
    public class ThreadThrowingComponent : IService
    {
        /// <inheritdoc />
        public void SetConfiguration(System.Configuration.Configuration configuration)
        {
        }

        /// <inheritdoc />
        public void StartService()
        {
            new Thread(() => throw new InvalidOperationException("outer failure", new ArgumentException("inner failure"))).Start();
        }

        /// <inheritdoc />
        public void StopService()
        {
        }
    }
}
