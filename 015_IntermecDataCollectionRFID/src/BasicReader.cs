using System;
using System.Collections;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Intermec.DataCollection.RFID
{
	/// <deprecated>
    /// The BasicEPCReader is gone as well, one uses the BasicBRIReader from now on.
    /// </deprecated>
	[Obsolete]
	public class BasicEPCReader:BasicBRIReader
	{
		
        /// <summary>
        /// The handshake always uses the text/text pair, whatever format was set.
        /// </summary>
        private string SenderHandshakeMsg
		{
			get
			{
				return SENDER_HANDSHAKE_TEXTFORMAT;
			}
		}
		
        private string ReceiverHandshakeMsg
		{
			get
			{
				return RECEIVER_HANDSHAKE_TEXTFORMAT;
			}
		}
		
		private const System.String SENDER_HANDSHAKE_TEXTFORMAT = "RPS110T1T1NA0000END1";
		private const System.String SENDER_HANDSHAKE_XMLFORMAT		= "RPS110X1X1NA0000END1";
		private const System.String SENDER_HANDSHAKE_T1X1 =		"RPS110T1X1NA0000END1";
		private const System.String SENDER_HANDSHAKE_X1T1 =		"RPS110X1T1NA0000END1";
		private const System.String RECEIVER_HANDSHAKE_TEXTFORMAT = "RPR1OK10T1T1OK00END1";

		/// <summary>
		/// This constructor fixes both formats to EPC text and the default TCP port to 4684.
		/// </summary>
		public BasicEPCReader(System.Windows.Forms.Control OwnerCaller) : base(OwnerCaller)
		{
			m_CommandFormat = IBasicRFIDReader_Fields.MSG_FORMAT_EPCTEXT;
			m_ResponseFormat = IBasicRFIDReader_Fields.MSG_FORMAT_EPCTEXT;
			m_DefaultTCPPort = 4684;
		}
		
		/// <summary>
		/// This overload fixes both formats to EPC text and leaves the default port to the base
		/// constructor.
		/// </summary>
		public BasicEPCReader(System.Windows.Forms.Control OwnerCaller, int aReadBufferSize):base(OwnerCaller, aReadBufferSize)
		{
			m_CommandFormat = IBasicRFIDReader_Fields.MSG_FORMAT_EPCTEXT;
			m_ResponseFormat = IBasicRFIDReader_Fields.MSG_FORMAT_EPCTEXT;
		}
		
		
		
		/// <summary>
		/// Only one connection per instance; a second Open without closing throws
		/// BEX_READER_ALREADY_OPEN before the URI is parsed.
		/// </summary>
		public override void  Open(System.String aReaderURI)
		{
			
			if (conn != null)
				throw new BasicReaderException(BasicReaderException.BEX_READER_ALREADY_OPEN);
			
			connInfo = new ConnectionInfo(this);
			
			parseURI(aReaderURI);
			
			openConnection();
		}
		
        /// <summary>
        /// This method only validates its arguments and stores nothing: any format other than EPC
        /// text in either direction throws.
        /// </summary>
        public override void SetMessageFormat(int aCmdFormat, int aRespFormat)
		{
			if (aCmdFormat != IBasicRFIDReader_Fields.MSG_FORMAT_EPCTEXT || aRespFormat != IBasicRFIDReader_Fields.MSG_FORMAT_EPCTEXT)
			{
				throw new BasicReaderException(BasicReaderException.BEX_MSG_FORMAT_UNSUPPORTED);
			}
		}
		
        /// <summary>
        /// A failed handshake after reconnecting is only logged, so the reopened connection is
        /// still returned and used.
        /// </summary>
        internal override IReaderConnection reopen()
		{
            conn = base.reopen();

			if (conn != null)
			{
				try
				{
					
					bool hs = handshake(SenderHandshakeMsg, ReceiverHandshakeMsg);
					
					if (!hs)
					{
						logger.logTrace("BasicEPCReader - reopen handshaking failed", BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
					}
				}
				catch (BasicReaderException brx)
				{
					logger.logTrace("BasicEPCReader - reopen handshaking error, " + brx.Message, BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
				}
			}
        return conn;
		}
	
		/// <summary>
		/// Sends the handshake and reads exactly as many bytes as the expected reply holds, then
		/// compares without regard to case.
		/// </summary>
		private bool handshake(System.String aSenderHandshakeMsg, System.String aExpectedResponse)
		{
			// Holding the lock keeps other senders from interleaving bytes with the handshake
			// exchange.
			lock (this)
			{
				
				if (conn == null)
					throw new BasicReaderException(BasicReaderException.BEX_NO_CONNECTION);
				
				byte[] response = new byte[aExpectedResponse.Length];
				int startIndex = 0;
				
				conn.send(SupportClass.ToByteArray(aSenderHandshakeMsg));
				
				//wait for reply
				while (startIndex < response.Length)
				{
					// The cast assumes a TCP connection, the only transport openConnection
					// creates.
					int length = ((TCPReaderConnection) conn).receive(response, startIndex, response.Length - startIndex, DefaultResponseTimeout);
					// A negative length means the stream closed; a short read leaves startIndex
					// below the length, so the result is false.
					if (length < 0)
						break;
					else
					{
						startIndex += length;
					}
				}
				
				if (startIndex == response.Length)
				{
					System.String str = SupportClass.ToString(response);
					return str != null && str.ToUpper().Equals(aExpectedResponse.ToUpper());
				}
				
				return false;
			}
		}
		
        /// <summary>
        /// Order matters: transport, then handshake, then queue and processors, then the read
        /// thread before the event thread.
        /// </summary>
        private void openConnection()
		{
			switch (connInfo.iProtocolType)
			{
				
                // TCP is the only transport accepted; any other value throws
                // BEX_UNSUPPORTED_TRANSPORT.
                case PROTOCOL_TCP:  conn = new TCPReaderConnection(connInfo.sAddress, connInfo.iPortNumber, logger); break;
				
				default: 
					
					throw new BasicReaderException(BasicReaderException.BEX_UNSUPPORTED_TRANSPORT);
				
			}
			
			bool hs = false;
			try
			{
				conn.open();
				hs = handshake(SenderHandshakeMsg, ReceiverHandshakeMsg);
			}
			finally
			{
				if (!hs)
				{
					IReaderConnection failedConn = conn;
					conn = null;
					failedConn.close();
				}
			}
			if (hs)
			{
				// The queue must exist before the processors are built and started, since they are
				// handed this reader.
				eventQueue = new ArrayList();
				QueueEvent = new AutoResetEvent(false);
				
				eventProcessor = new EventProcessor(this);
				readProcessor = new ReadProcessor(this);
    
				//startup read and event threads
				ReadThreadStatus = false;
				readProcessor.start();
				try
				{
					// Polls up to 100 times at 100 ms, roughly 10 seconds, for the read thread to
					// set ReadThreadStatus. Startup time reported is (100 - x) * 100 ms, for
					// example x = 97 gives 300 ms.
					int x = 100;
					while (ReadThreadStatus == false && 0 < x--)
					{
						Thread.Sleep(100);
					}
					if (ReadThreadStatus == false)
						throw new BasicReaderException(BasicReaderException.BEX_READ_THREAD_FAILED_STARTUP);
					System.Console.WriteLine("Read Thread startup time = {0}ms", ((100 - x) * 100));
				}
				catch (ThreadInterruptedException te)
				{
					SupportClass.WriteStackTrace(te,CFConsole.Error);
				}

				EventThreadStatus = false;
				eventProcessor.start();
				try
				{
					// Same 10 second budget for the event thread through EventThreadStatus.
					int x = 100;
					while (EventThreadStatus == false && 0 < x--)
					{
						Thread.Sleep(100);
					}
					if (EventThreadStatus == false)
						throw new BasicReaderException(BasicReaderException.BEX_EVENT_THREAD_FAILED_STARTUP);
					System.Console.WriteLine("Event Thread startup time = {0}ms", ((100 - x) * 100));
				}
				catch (ThreadInterruptedException te)
				{
					SupportClass.WriteStackTrace(te, CFConsole.Error);
				}
			}
			else
			{
				throw new BasicReaderException(BasicReaderException.BEX_READER_HANDSHAKE_FAILED);
			}
		}
		
		internal static readonly byte[] EOM = SupportClass.ToByteArray(">");
	}
}
/// <summary>
/// Debug console that buffers text for a TextBox and stamps each line with a tick-based elapsed
/// time.
/// </summary>
internal class CFConsole
{
    private const uint CFTickMax = 500;
    private const uint CFTickMin = 2;

    private static void MyAppConsole(string s)
    {
        lock (Sync)
        {
            if (null != _AppTextBox)
            {
                strCache.Append(ElapsedTimeString + ": " + s + "\r\n");
                // The text box is written directly only on the thread that set AppConsole; other
                // threads just buffer until Flush is called from there.
                if (System.Threading.Thread.CurrentThread.Equals(ct)) { Flush(); }
            }
        }
    }

    /// <summary>
    /// With the Conditional attribute, calls to Flush are removed from builds that do not define
    /// DEBUG.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    public static void Flush()
    {
        lock (Sync)
        {
            try
            {
                if (null != _AppTextBox
                    && null != strCache)
                {
                    _AppTextBox.Text += strCache.ToString();
                    strCache.Remove(0, strCache.Length);
                }
            }
            catch { }
        }
    }

    public static uint TickInterval
    {
        get { return CFTickInterval; }
        set
        {
            // Values outside 2 to 500 ms are ignored silently and the old interval stays.
            if (CFTickMin <= value && value <= CFTickMax)
            {
                CFTickInterval = value;
                if (null != Timeout) Timeout.Change(value, value);
            }
        }
    }

    public static System.Windows.Forms.TextBox AppConsole
    {
        set
        {
            lock (Sync)
            {
                _AppTextBox = value;
                ct = System.Threading.Thread.CurrentThread;
                if (null == strCache) strCache = new System.Text.StringBuilder(2000);
                if (null == Timeout) CreateTimer();
                InvokeAppConsole = new ConOut(MyAppConsole);
            }
        }
    }

    public static string ElapsedTimeString
    {
        get
        {
            // Elapsed time is ticks times the current interval, so changing the interval rescales
            // past time as well.
            return string.Format("{0}", CFTick * CFTickInterval);
        }
    }

    public static void CFTimeBaseTicker(Object stateInfo)
    {
        // The timer callback increments without locking.
        CFTick++;
    }

    private static void CreateTimer()
    {
        System.Threading.TimerCallback ProcTimerDelegate = new System.Threading.TimerCallback(CFTimeBaseTicker);
        CFTick = 0;
        Timeout = new System.Threading.Timer(ProcTimerDelegate, null, CFTickInterval, CFTickInterval);
    }

    internal static System.IO.TextWriter Error = System.Console.Out;

    internal static void Write(Char c)
    {
        System.Console.Out.Write(c);
    }

    internal static void Write(string sMsg)
    {
        System.Console.Out.Write(sMsg);
    }

    internal static void WriteLine(Char[] Msg)
    {
        System.Console.Out.WriteLine(Msg);
    }

    internal static void WriteLine(string sMsg)
    {
        System.Console.Out.WriteLine(sMsg);
    }

    internal class Out
    {
        internal static void Write(Char c) { System.Console.Out.Write(c); }
        internal static void Write(Char[] Msg) { System.Console.Out.Write(Msg); }
        internal static void Write(string sMsg) { System.Console.Out.Write(sMsg); }
        internal static void WriteLine(Char[] Msg) { System.Console.Out.WriteLine(Msg); }
        internal static void WriteLine(string sMsg) { System.Console.Out.WriteLine(sMsg); }
    }

    private static TextBox _AppTextBox = null;
    private static StringBuilder strCache = null;
    private delegate void ConOut(string s);
    private static ConOut InvokeAppConsole = null;
    private static Object Sync = new object();
    private static System.Threading.Thread ct = null;
    private static System.Threading.Timer Timeout = null;
    private static ulong CFTick = 0;
    private static uint CFTickInterval = 20;

}// Class CFConsole

internal class SupportClass
{
	public static void  WriteStackTrace(System.Exception throwable, System.IO.TextWriter stream)
	{
		if (stream != null)
		{
			stream.Write(throwable.StackTrace);
			stream.Flush();
		}
	}
	
	/*******************************/

    /// <summary>
    /// Converts a byte array to a string and assumes an ASCII string.
    /// </summary>
    /// <param name="bData"></param>
    public static string ToString(byte[] bData)
    {
        if (bData != null && bData.Length > 0)
        {
            // Null or empty input returns null, not an empty string; bytes are decoded as ASCII.
            return new System.String(System.Text.Encoding.ASCII.GetChars(bData));
        }
        return null;
    }//ToString

    /*******************************/

    /// <summary>
    /// Converts a byte array to a string and assumes an ASCII string.
    /// </summary>
    /// <param name="bData"></param>
    /// <param name="iLen"></param>
    /// <returns></returns>
    public static string ToString(byte[] bData, int iLen)
    {
        // A zero or negative length returns null.
        if (iLen > 0)
        {
            return new System.String(System.Text.Encoding.ASCII.GetChars(bData, 0, iLen));
        }
        return null;
    }//ToString

    /*******************************/

    /// <summary>
    /// Converts a byte array to a string and assumes an ASCII string.
    /// </summary>
    /// <param name="bData"></param>
    /// <param name="iLen"></param>
    /// <returns></returns>
    public static string ToString(byte[] bData, int iStart, int iLen)
    {
        if (iLen > 0)
        {
            return new System.String(System.Text.Encoding.ASCII.GetChars(bData, iStart, iLen));
        }
        return null;
    }//ToString(byte[])

    /*******************************/

    /// <summary>
    /// Helper method that mimics the Java casting to byte[].
    /// </summary>
    /// <param name="tempObjectArray"></param>
    /// <returns></returns>
    public static byte[] ToByteArray(System.Object[] tempObjectArray)
    {
        byte[] byteArray = null;
        if (tempObjectArray != null)
        {
            byteArray = new byte[tempObjectArray.Length];
            for (int index = 0; index < tempObjectArray.Length; index++)
                byteArray[index] = (byte)tempObjectArray[index];
        }
        return byteArray;
    }

    /*******************************/

    /// <summary>
    /// Helper method that mimics the Java casting to byte[].
    /// </summary>
    /// <param name="sourceString"></param>
    /// <returns></returns>
    public static byte[] ToByteArray(System.String sourceString)
    {
        // Strings are encoded as UTF-8, while the ToString methods decode as ASCII; they agree
        // only for ASCII text.
        return System.Text.Encoding.UTF8.GetBytes(sourceString);
    }

    /*******************************/

    /// <summary>
    /// Converts a byte array to a char array using UTF-8.
    /// </summary>
    /// <param name="byteArray"></param>
    /// <returns></returns>
    public static char[] ToCharArray(byte[] byteArray)
    {
        return System.Text.Encoding.UTF8.GetChars(byteArray);
    }

    /// <summary>
    /// Throws a BasicReaderException if unable to read from the stream
    /// </summary>
    public static int ReadInput(System.IO.Stream sourceStream, ref byte[] target, int start, int count)
	{
		// Returns 0 bytes if not enough space in target
		int readBytes = 0;
        try
        {
            // An empty target returns 0, and a stream end (Read returning 0) is reported as -1.
            if (target == null || target.Length == 0)
                return 0;
            readBytes = sourceStream.Read(target, start, count);
            if (readBytes == 0)
                return (- 1);
        }
        catch (ArgumentOutOfRangeException)
        {
            throw new Intermec.DataCollection.RFID.BasicReaderException(Intermec.DataCollection.RFID.BasicReaderException.BEX_ILLEGAL_ARGUMENT_EXCEPTION);
        }
        catch (ArgumentException)
        {
            throw new Intermec.DataCollection.RFID.BasicReaderException(Intermec.DataCollection.RFID.BasicReaderException.BEX_READ_BUFFER_OVERFLOW);
        }
		return readBytes;
    }//ReadInput
	
	/*******************************/

    /// <summary>
    /// Reads from the stream into target, starting at start.
    /// </summary>
    public static int ReadInput(System.IO.Stream sourceStream, byte[] target, int start, int count)
    {
        byte[] bData;
        int iDataLen;
        // Returns 0 bytes if not enough space in target
        if (target.Length == 0)
            return 0;
        // The scratch buffer has the target's size, so start plus count must fit within
        // target.Length.
        bData = new byte[target.Length];
        iDataLen = sourceStream.Read(bData, start, count);
        if (iDataLen == 0)
            return (- 1);

        for (int iCnt = start; iCnt < start + iDataLen; iCnt++)
            target[iCnt] = bData[iCnt];

        return iDataLen;
    }//ReadInput
	
	/*******************************/
    public class ThreadClass : IThreadRunnable
    {
        /// <summary>
        /// The instance of System.Threading.Thread
        /// </summary>
        private System.Threading.Thread threadField;

        /// <summary>
        /// Initializes a new instance of the ThreadClass class
        /// </summary>
        public ThreadClass()
        {
            // Default thread runs the virtual Run, so subclasses override Run to give the thread
            // work.
            threadField = new System.Threading.Thread(new System.Threading.ThreadStart(Run));
        }

        public const System.String INTERRUPT = "interrupt";

        /// <summary>
        /// Initializes a new instance of the ThreadClass class
        /// </summary>
        /// <param name="Name">The name of the thread</param>
        public ThreadClass(System.String Name)
        {
            threadField = new System.Threading.Thread(new System.Threading.ThreadStart(Run));
            this.Name = Name;
        }

        /// <summary>
        /// Initializes a new instance of the ThreadClass class
        /// </summary>
        /// <param name="Start">A ThreadStart delegate that references the methods to be invoked when this thread begins executing</param>
        public ThreadClass(System.Threading.ThreadStart Start)
        {
            threadField = new System.Threading.Thread(Start);
        }

        /// <summary>
        /// Initializes a new instance of the ThreadClass class
        /// </summary>
        /// <param name="Start">A ThreadStart delegate that references the methods to be invoked when this thread begins executing</param>
        /// <param name="Name">The name of the thread</param>
        public ThreadClass(System.Threading.ThreadStart Start, System.String Name)
        {
            threadField = new System.Threading.Thread(Start);
            this.Name = Name;
        }

        /// <summary>
        /// This method has no functionality unless the method is overridden
        /// </summary>
        public virtual void Run()
        {
        }

        /// <summary>
        /// Causes the operating system to change the state of the current thread instance to ThreadState.Running
        /// </summary>
        public virtual void Start()
        {
            threadField.Start();
        }

        /// <summary>
        /// Aborts the thread
        /// </summary>
        public virtual void Interrupt()
        {
            // Interrupt aborts the thread rather than calling Thread.Interrupt.
            threadField.Abort();
        }

        /// <summary>
        /// Gets the current thread instance
        /// </summary>
        public System.Threading.Thread Instance
        {
            get
            {
                return threadField;
            }
            set
            {
                threadField = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the thread
        /// </summary>
        public System.String Name
        {
            get
            {
                return threadField.Name;
            }
            set
            {
                // A thread name can be set only once, so later assignments are ignored.
                if (threadField.Name == null)
                    threadField.Name = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the scheduling priority of a thread
        /// </summary>
        public System.Threading.ThreadPriority Priority
        {
            get
            {
                return threadField.Priority;
            }
            set
            {
                threadField.Priority = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not a thread is a background thread.
        /// </summary>
        public bool IsBackground
        {
            get
            {
                return threadField.IsBackground;
            }
            set
            {
                threadField.IsBackground = value;
            }
        }

        /// <summary>
        /// Blocks the calling thread until a thread terminates
        /// </summary>
        public void Join()
        {
            threadField.Join();
        }

        /// <summary>
        /// Raises a ThreadAbortException in the thread on which it is invoked, 
        /// to begin the process of terminating the thread. Calling this method 
        /// usually terminates the thread
        /// </summary>
        public void Abort()
        {
            threadField.Abort();
        }

        /// <summary>
        /// Raises a ThreadAbortException in the thread on which it is invoked, 
        /// to begin the process of terminating the thread while also providing
        /// exception information about the thread termination. 
        /// Calling this method usually terminates the thread.
        /// </summary>
        /// <param name="stateInfo">An object that contains application-specific information, such as state, which can be used by the thread being aborted</param>
        public void Abort(System.Object stateInfo)
        {
            lock (this)
            {
                threadField.Abort(stateInfo);
            }
        }

        /// <summary>
        /// Obtain a String that represents the current Object
        /// </summary>
        /// <returns>A String that represents the current Object</returns>
        public override System.String ToString()
        {
            return "Thread[" + Name + "," + Priority.ToString() + ",]";
        }

        /// <summary>
        /// Support class used to handle threads
        /// </summary>
        public static ThreadClass Current()
        {
            // Wraps the calling thread; the thread created by the constructor is replaced and
            // never started.
            ThreadClass CurrentThread = new ThreadClass();
            CurrentThread.Instance = System.Threading.Thread.CurrentThread;
            return CurrentThread;
        }
    }
    /*******************************/
}
