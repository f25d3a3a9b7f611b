using System;
using System.Threading;
using System.Windows.Forms;

namespace Branevik.Lib.Gui
{
    /// <summary>
    /// Runs a call on a worker thread while the window stays responsive. Exec returns when the call
    /// ends or the user cancels it; a cancelled call's late result is dropped.
    /// </summary>
    public class BusyControlThreadedRetriever<T>
    {
        private readonly IWin32Window owner;
        private readonly BusyControl busy;
        private readonly ArglessGenericMethod<T> method;

        public T Result { get; private set; }
        public Exception Error { get; private set; }
        public bool Cancelled { get; private set; }

        public BusyControlThreadedRetriever(IWin32Window owner, BusyControl busy, ArglessGenericMethod<T> method)
        {
            this.owner = owner;
            this.busy = busy;
            this.method = method;
        }

        /// <summary>Blocks the caller, pumping window messages, until the call ends or is cancelled.</summary>
        public void Exec()
        {
            T result = default(T);
            Exception error = null;
            ManualResetEvent done = new ManualResetEvent(false);
            Thread worker = new Thread(() =>
            {
                try
                {
                    result = method();
                }
                catch (Exception e)
                {
                    error = e;
                }
                done.Set();
            });
            worker.IsBackground = true;
            worker.Start();
            while (!done.WaitOne(15))
            {
                Application.DoEvents();
                busy.Update();
                if (busy.Cancelled)
                {
                    Cancelled = true;
                    return;
                }
            }
            Result = result;
            Error = error;
        }
    }
}
