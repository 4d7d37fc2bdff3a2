/*
 * Collects diagnostic text in memory with a coarse timestamp and copies it into a Windows Forms
 * TextBox on demand. Setting AppConsole installs the TextBox, creates the tick timer once and
 * enables the Write methods; until then every Write call does nothing. Each message is stamped
 * with ticks times the tick interval and buffered. Flush appends the buffer to the TextBox and
 * empties it, and calls to Flush compile only in DEBUG builds.
 */
using System.Text;
using System.Threading;
using System.Windows.Forms;

internal class CFConsole
{
    private delegate void ConOut(string s);

    internal static System.IO.TextWriter Error = null;

    private static object Sync = new object();
    private static TextBox _AppTextBox = null;
    private static StringBuilder strCache = null;
    private static ConOut InvokeAppConsole = null;
    private static Thread ct = null;
    private static System.Threading.Timer Timeout = null;
    private static ulong CFTick = 0;		// provide a cheap time base for console messages
    /// <summary>
    /// This is the timer period in ms. TickInterval accepts only 2 to 500, silently ignores other
    /// values, and retimes a timer that is already running.
    /// </summary>
    private static uint CFTickInterval = 20;
    private const uint CFTickMax = 500;
    private const uint CFTickMin = 2;

    public static uint TickInterval
    { 
        get { return CFTickInterval; }
        set
        {
            if ((value >= CFTickMin) && (value <= CFTickMax))
            {
                CFTickInterval = value;
                if (Timeout != null) { Timeout.Change(value, value); }
            }
        }
    }

    /// <summary>
    /// Mirrors the outer Write methods so calls can be written as CFConsole.Out.Write. All of them
    /// go through the same InvokeAppConsole delegate.
    /// </summary>
    internal class Out
    {
        internal static void Write(char c)
        {
            if (InvokeAppConsole != null)
                InvokeAppConsole(c.ToString());
        }

        internal static void Write(char[] Msg)
        {
            if (InvokeAppConsole != null)
                InvokeAppConsole(SupportClass.ToString(System.Text.Encoding.ASCII.GetBytes(Msg)));
        }

        public static void Write(string sMsg)
        {
            if (InvokeAppConsole != null)
                InvokeAppConsole(sMsg);
        }

        internal static void WriteLine(char[] Msg)
        {
            if (InvokeAppConsole != null)
                InvokeAppConsole(SupportClass.ToString(System.Text.Encoding.ASCII.GetBytes(Msg)));
        }

        public static void WriteLine(string sMsg)
        {
            if (InvokeAppConsole != null)
                InvokeAppConsole(sMsg);
        }
    }

    public static TextBox AppConsole
    {
        set
        {
            lock (Sync)
            {
                _AppTextBox = value;
                ct = Thread.CurrentThread;
                // The cache and timer are created only on the first assignment. Later assignments
                // only swap the target TextBox and keep the buffered text and the running tick
                // count.
                if (strCache == null) strCache = new StringBuilder(2000);
                if (Timeout == null) CreateTimer();
                InvokeAppConsole = new ConOut(MyAppConsole);
            }
        }
    }

    public static string ElapsedTimeString
    {
        // Multiplies the total tick count by the current interval, so 50 ticks at 20 ms gives
        // "1000". After an interval change, earlier ticks are scaled by the new value.
        get { return string.Format("{0}", CFTick * CFTickInterval); }
    }

    private static void MyAppConsole(string s)
    {
        lock (Sync)
        {
            if (_AppTextBox != null)
            {
                // Only appends to the cache under Sync, so nothing reaches the TextBox until
                // Flush. When the TextBox is null the message is dropped.
                strCache.Append(ElapsedTimeString + ": " + s + "\r\n");
            }
        }
    }

    public static void CFTimeBaseTicker(object stateInfo)
    {
        // called every timer tick
        // just increment tick counter every time called.
        CFTick++;
    }

    private static void CreateTimer()
    {
        // Create a timer that signal every tick of the time base. Ticks are 20 milliseconds duration default.
        // start it ticking until the process exits. It doesn't do anything but keep the time base rolling.
        TimerCallback timerDelegate = new TimerCallback(CFTimeBaseTicker);

        CFTick = 0;
        Timeout = new System.Threading.Timer(timerDelegate, null, CFTickInterval, CFTickInterval);
    }

    [System.Diagnostics.Conditional("DEBUG")]
    public static void Flush()
    {
        lock (Sync)
        {
            try
            {
                if (_AppTextBox != null)
                {
                    if (strCache != null)
                    {
                        // If this assignment throws, the catch below swallows the exception before
                        // Remove runs. The cache is kept and the text is tried again at the next
                        // Flush.
                        _AppTextBox.Text += strCache.ToString();
                        strCache.Remove(0, strCache.Length);
                    }
                }
            }
            catch
            {
                // nothing.
            }
        }
    }

    internal static void Write(char c)
    {
        if (InvokeAppConsole != null)
            InvokeAppConsole(c.ToString());
    }

    public static void Write(string sMsg)
    {
        if (InvokeAppConsole != null)
            InvokeAppConsole(sMsg);
    }

    internal static void WriteLine(char[] Msg)
    {
        if (InvokeAppConsole != null)
            InvokeAppConsole(SupportClass.ToString(System.Text.Encoding.ASCII.GetBytes(Msg)));
    }

    public static void WriteLine(string sMsg)
    {
        if (InvokeAppConsole != null)
            InvokeAppConsole(sMsg);
    }
}
