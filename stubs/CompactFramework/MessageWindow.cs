// Stand-in for the Compact Framework's message-only window (Microsoft.WindowsCE.Forms). A native
// stand-in posts (hwnd, msg, wParam, lParam) through PostMessage of libdevicestandin.so, which
// hands it here; WndProc then runs after the native call has returned: on the window's creating
// thread when that thread runs a Windows Forms message loop, else on one worker thread, in order.
// The native library is told the wParam of the message being handled (standin_set_delivering).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public struct Message
    {
        public IntPtr HWnd;
        public int Msg;
        public IntPtr WParam;
        public IntPtr LParam;

        public static Message Create(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
        {
            return new Message { HWnd = hWnd, Msg = msg, WParam = wparam, LParam = lparam };
        }
    }

    public class MessageWindow : IDisposable
    {
        delegate void PostCallback(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("libdevicestandin.so")]
        static extern void standin_set_post_callback(PostCallback callback);

        [DllImport("libdevicestandin.so")]
        static extern void standin_set_delivering(IntPtr wParam);

        static readonly Dictionary<IntPtr, MessageWindow> windows = new Dictionary<IntPtr, MessageWindow>();
        static readonly BlockingCollection<Action> worker = new BlockingCollection<Action>();
        static readonly PostCallback fromNative = (hwnd, msg, wParam, lParam) =>
        {
            var m = Message.Create(hwnd, msg, wParam, lParam);
            PostMessage(ref m);
        };
        static int lastHandle = 0x1000;
        static bool native;

        static MessageWindow()
        {
            try { standin_set_post_callback(fromNative); native = true; }
            catch (DllNotFoundException) { }
            var thread = new Thread(() => { foreach (var action in worker.GetConsumingEnumerable()) action(); });
            thread.IsBackground = true;
            thread.Start();
        }

        readonly SynchronizationContext context;

        public MessageWindow()
        {
            context = SynchronizationContext.Current as WindowsFormsSynchronizationContext;
            lock (windows)
            {
                Hwnd = new IntPtr(Interlocked.Increment(ref lastHandle));
                windows[Hwnd] = this;
            }
        }

        public IntPtr Hwnd { get; }

        protected virtual void WndProc(ref Message m)
        {
        }

        /// <summary>Queues the message for its window; it is lost when the window is gone.</summary>
        public static void PostMessage(ref Message m)
        {
            MessageWindow window;
            lock (windows)
                if (!windows.TryGetValue(m.HWnd, out window)) return;
            var message = m;
            Action deliver = () => window.Deliver(message);
            if (window.context != null) window.context.Post(state => deliver(), null);
            else worker.Add(deliver);
        }

        /// <summary>Runs the window's WndProc at once, on the calling thread.</summary>
        public static void SendMessage(ref Message m)
        {
            MessageWindow window;
            lock (windows)
                if (!windows.TryGetValue(m.HWnd, out window)) return;
            window.WndProc(ref m);
        }

        void Deliver(Message m)
        {
            lock (windows)
                if (!windows.ContainsKey(Hwnd)) return;
            if (native) standin_set_delivering(m.WParam);
            WndProc(ref m);
        }

        public void Dispose()
        {
            lock (windows) windows.Remove(Hwnd);
        }
    }
}
