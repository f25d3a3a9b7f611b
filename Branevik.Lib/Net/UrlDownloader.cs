using System;
using System.IO;
using System.Net;

namespace Branevik.Lib.Net
{
    /// <summary>Receives a size in bytes.</summary>
    public delegate void SetSizeEventHandler(long size);

    /// <summary>
    /// Downloads a URL into memory, reporting the total and the received size as it goes; Cancel
    /// from any thread stops it.
    /// </summary>
    public class UrlDownloader
    {
        private readonly string url;
        private readonly string proxy;
        private volatile bool cancelled;
        private volatile WebRequest request;

        public event SetSizeEventHandler SetTotalSizeEvent;
        public event SetSizeEventHandler SetDownloadedSizeEvent;

        /// <param name="proxy">The proxy's URL, or empty for none.</param>
        public UrlDownloader(string url, string proxy)
        {
            this.url = url;
            this.proxy = proxy;
        }

        /// <summary>The downloaded bytes; throws WebException (RequestCanceled) once cancelled.</summary>
        public byte[] Download()
        {
            WebRequest r = WebRequest.Create(url);
            if (!string.IsNullOrEmpty(proxy))
            {
                r.Proxy = new WebProxy(proxy);
            }
            request = r;
            if (cancelled)
            {
                r.Abort();
            }
            using (WebResponse response = r.GetResponse())
            using (Stream s = response.GetResponseStream())
            using (MemoryStream m = new MemoryStream())
            {
                SetTotalSizeEvent?.Invoke(response.ContentLength);
                byte[] buffer = new byte[8192];
                int n;
                while ((n = s.Read(buffer, 0, buffer.Length)) > 0)
                {
                    if (cancelled)
                    {
                        throw new WebException("The download was cancelled.", WebExceptionStatus.RequestCanceled);
                    }
                    m.Write(buffer, 0, n);
                    SetDownloadedSizeEvent?.Invoke(m.Length);
                }
                return m.ToArray();
            }
        }

        public void Cancel()
        {
            cancelled = true;
            WebRequest r = request;
            if (r != null)
            {
                r.Abort();
            }
        }
    }
}
