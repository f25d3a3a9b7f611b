using System;
using System.Windows.Forms;

namespace Branevik.Lib.Gui
{
    /// <summary>
    /// Shows a busy call on a window's progress bar and its description while it lasts. The call is
    /// reachable from the progress bar's Tag, so the window's cancel command can cancel it.
    /// </summary>
    public class BusyControl : IDisposable
    {
        private readonly ProgressBar progress;
        private readonly Control description;
        private readonly string oldDescription;

        public readonly ProgressData Data = new ProgressData();

        public bool Cancelled { get; private set; }

        public BusyControl(ProgressBar progress, Control description)
        {
            this.progress = progress;
            this.description = description;
            this.oldDescription = description.Text;
            progress.Style = ProgressBarStyle.Marquee;
            progress.Tag = this;
            progress.Visible = true;
            description.Text = "Working.  Press Esc or click Cancel to stop.";
        }

        public void Cancel()
        {
            Cancelled = true;
            Data.Cancel();
        }

        /// <summary>Shows the call's progress in bytes once its total size is known.</summary>
        public void Update()
        {
            long total = Data.TotalSize;
            if (total > 0)
            {
                progress.Style = ProgressBarStyle.Continuous;
                progress.Maximum = 100;
                progress.Value = (int)Math.Min(100, Data.DownloadedSize * 100 / total);
                description.Text = string.Format("Received {0:N0} of {1:N0} KB.  Press Esc or click Cancel to stop.",
                    Data.DownloadedSize / 1024, total / 1024);
            }
        }

        public void Dispose()
        {
            progress.Tag = null;
            progress.Visible = false;
            progress.Style = ProgressBarStyle.Blocks;
            progress.Value = 0;
            description.Text = oldDescription;
        }
    }
}
