using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
// NOTE NOTE NOTE -Takes CSControl/TextBox as an Extended Add In,not part of a BRI

/// <summary>
/// Console replacement that collects log messages, stamped with the elapsed time,
/// and writes them to an application TextBox.
/// </summary>
internal class CFConsole
{
	#region Static Local data members

        
	private static TextBox _AppTextBox = null;
	private static System.Text.StringBuilder strCache = null;
	private static ConOut InvokeAppConsole = null;

	private static object Sync = new object();
	private static Thread ct = null;
	private static System.Threading.Timer Timeout = null;

	/// <summary>
	/// Tick intervals in milliseconds are limited to 2 through 500 by the TickInterval setter.
	/// </summary>
	private const uint CFTickMax = 500;
	private const uint CFTickMin = 2;
	/// <summary>
	/// Counts timer callbacks, not milliseconds; elapsed time is estimated as count times interval.
	/// </summary>
	private static ulong CFTick = 0;

	private static uint CFTickInterval = 20;

	internal static TextWriter Error = null;
	#endregion

    #region Local basic delegate and methods
    private delegate void ConOut(string s);

    private static void MyAppConsole(string s)
    {
        lock (Sync)
        {
            if (_AppTextBox != null)
            {
                // Lines are only cached here; they reach the TextBox on Flush, which keeps this
                // call safe on threads other than the UI thread.
                strCache.Append(ElapsedTimeString + ": " + s + "\r\n");
            }
        }
    }

    /// <summary>
    /// In builds without DEBUG, calls to Flush are removed, so cached lines never reach the
    /// TextBox.
    /// </summary>
    [Conditional("DEBUG")]
    public static void Flush()
    {
        lock (Sync)
        {
            try
            {
                if (_AppTextBox != null && strCache != null)
                {
                    // Writes to the control from the calling thread, so Flush should run on the
                    // thread that owns the TextBox.
                    _AppTextBox.Text = _AppTextBox.Text + strCache.ToString();
                    strCache.Remove(0, strCache.Length);
                }
            }
            catch
            {
            }
        }
    }
    #endregion

    #region Configurable Time Keeping options
    /// <summary>
    /// Read/Write UInt32 unsigned value tht represents the CF TickInterval, which is a software estimator of the
    /// number of milliseconds eclipsed since the startup of the CFConsole logging framework - this is used to
    /// timestamp logging messages in limited system halt environments.
    /// </summary>
    public static uint TickInterval
    {
        get
        {
            return CFTickInterval;
        }
        set
        {
            // sanity check to make sure programming logic did not causes us to be in an unknown state
            if (CFTickMin <= value && value <= CFTickMax)
            {
                CFTickInterval = value;
                if (Timeout != null)
                    Timeout.Change(value, value);
            }
        }
    }
    #endregion

	#region External assignment of Text Window Property

	/// <summary>
	///	<para>Set the TextBox Handle for CONSOLE(AppTextBox) debugging </para>
	/// </summary>
	public static TextBox AppConsole
	{
		set
		{
            lock (Sync)
            {
                _AppTextBox = value;
                // Remembers the thread that set the TextBox; this class never reads it back.
                ct = Thread.CurrentThread;
                if ( strCache == null ) strCache = new StringBuilder(2000);
                // The timer is created only once, so setting a new TextBox does not reset the
                // elapsed time.
                if ( Timeout == null) CreateTimer();
                InvokeAppConsole = new ConOut(MyAppConsole);
            }
		}
	}

	#endregion

	#region Public methods

    public static string ElapsedTimeString
    {
        get
        {
            // With 150 ticks at 20 ms this gives "3000"; the estimate drifts when callbacks are
            // late or the interval changes.
            return String.Format("{0}", CFTick * CFTickInterval);        
        }
    }



    /// <summary>
    /// A timer to measure clock ticks on CF platform
    /// </summary>
    /// <param name="stateInfo">Not used at this time</param>
    public static void CFTimeBaseTicker(object stateInfo)
    {
        // Runs on a timer thread without a lock, so the count can lose increments.
        CFTick++;
    }
    /// <summary>
    /// Create a CF timer implementation to tick away milliseconds
    /// </summary>
    private static void CreateTimer()
    {
        TimerCallback tcb = new TimerCallback(CFTimeBaseTicker);

        // (paranoia) Reset it to the uninitialized state
        CFTick = 0;

        // Create a timer that invokes the ticker every CFTickInterval milliseconds,
        // starting after one interval; the timer is kept in a static member
        Timeout = new System.Threading.Timer(tcb, null, CFTickInterval, CFTickInterval);
    }
    #endregion

    #region Out class to mimick Console
    internal class Out
    {
        internal static void Write(char c)
        {

            // Writes before AppConsole is set are dropped.
            if (InvokeAppConsole != null)
            {
                InvokeAppConsole(c.ToString());
            }
        }


        internal static void Write(char[] Msg)
        {

            if (InvokeAppConsole != null)
            {
                // Characters outside ASCII are converted to '?' before the text is built.
                InvokeAppConsole(SupportClass.ToString(Encoding.ASCII.GetBytes(Msg)));
            }
        }


        public static void Write(string sMsg)
        {

            if (InvokeAppConsole != null)
            {
                InvokeAppConsole(sMsg);
            }
        }

        internal static void WriteLine(char[] Msg)
        {

            if (InvokeAppConsole != null)
            {
                InvokeAppConsole(SupportClass.ToString(Encoding.ASCII.GetBytes(Msg)));
            }
        }

        public static void WriteLine(string sMsg)
        {

            if (InvokeAppConsole != null)
            {
                InvokeAppConsole(sMsg);
            }
        }
    }
    #endregion

    #region Write methods

    /// <summary>
	/// <para>Write a string to the current Console target (either an IDE Debug or a text window</para>
	/// </summary>
	internal static void Write(char c)
	{
		if (InvokeAppConsole != null)
		{
			InvokeAppConsole(c.ToString());
		}
	}


	public static void Write(string sMsg)
	{
		if (InvokeAppConsole != null)
		{
			InvokeAppConsole(sMsg);
		}
	}


	/// <summary>
	/// <para>Write a string with new line to the current Console target (either an IDE Debug or a text window</para>
	/// </summary>
	internal static void WriteLine(char[] Msg)
	{

		if (InvokeAppConsole != null)
		{
			InvokeAppConsole(SupportClass.ToString(System.Text.Encoding.ASCII.GetBytes(Msg)));
		}
	}

	public static void WriteLine(string sMsg)
	{

		if (InvokeAppConsole != null)
		{
			InvokeAppConsole(sMsg);
		}
	}
	#endregion
}
