using System.Windows.Forms;
using System.Threading;

namespace Branevik.Lib.Gui
{
    /// <summary>
    /// The progress of one busy call: sizes set from any thread, read by the busy indicator, and
    /// the cancel request passed on to whoever listens to CancelEvent.
    /// </summary>
    public class ProgressData
    {
        private long totalSize = -1;
        private long downloadedSize;

        /// <summary>Raised once when the user cancels the call.</summary>
        public event MethodInvoker CancelEvent;

        /// <summary>The size to expect, or -1 while unknown.</summary>
        public long TotalSize
        {
            get { return Interlocked.Read(ref totalSize); }
        }

        public long DownloadedSize
        {
            get { return Interlocked.Read(ref downloadedSize); }
        }

        public void SetTotalSize(long size)
        {
            Interlocked.Exchange(ref totalSize, size);
        }

        public void SetDownloadedSize(long size)
        {
            Interlocked.Exchange(ref downloadedSize, size);
        }

        public void Cancel()
        {
            MethodInvoker handler = CancelEvent;
            CancelEvent = null;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
