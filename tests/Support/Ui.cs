using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Branevik.Tests
{
    /// <summary>
    /// Runs a scenario on its own STA thread with a Windows Forms message loop, as the programs do.
    /// Message boxes that the code under test opens are closed by a timer and their texts kept in
    /// Dialogs, in the order they were shown.
    /// </summary>
    public static class Ui
    {
        public static readonly List<string> Dialogs = new List<string>();

        public static void Run(Action scenario, int timeoutMs = 120000)
        {
            Exception failure = null;
            Thread thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                // Mono posts every WindowsFormsSynchronizationContext through one control made on the
                // first UI thread, which a later Run no longer pumps: give this thread its own.
                Control marshal = new Control();
                marshal.CreateControl();
                typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, marshal);
                System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 50 };
                closer.Tick += (s, e) => CloseMessageBoxes();
                closer.Start();
                try
                {
                    scenario();
                }
                catch (Exception e)
                {
                    failure = e;
                }
                finally
                {
                    closer.Dispose();
                }
            });
            lock (Dialogs) Dialogs.Clear();
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(timeoutMs), "The scenario did not end in time.");
            if (failure != null)
            {
                throw new Exception("Scenario failed: " + failure.Message, failure);
            }
        }

        /// <summary>Pumps messages until the condition holds; fails after the timeout.</summary>
        public static void WaitFor(Func<bool> condition, int timeoutMs = 30000)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "Timed out waiting for a condition.");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>Pumps messages for a while.</summary>
        public static void Pump(int ms)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(ms);
            while (DateTime.UtcNow < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static string LastDialog
        {
            get { lock (Dialogs) return Dialogs.Count == 0 ? null : Dialogs[Dialogs.Count - 1]; }
        }

        private static void CloseMessageBoxes()
        {
            foreach (Form form in new List<Form>(EnumerateForms()))
            {
                if (form.GetType().Name == "MessageBoxForm")
                {
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    lock (Dialogs) Dialogs.Add(text == null ? form.Text : (string)text.GetValue(form));
                    form.Close();
                }
            }
        }

        private static IEnumerable<Form> EnumerateForms()
        {
            foreach (Form f in Application.OpenForms) yield return f;
        }

        /// <summary>A free TCP port on 127.0.0.1.</summary>
        public static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>A fresh TRA folder (TRA_DIR) for one test.</summary>
        public static string NewTraDir()
        {
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "tra-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("TRA_DIR", dir);
            return dir;
        }
    }
}
