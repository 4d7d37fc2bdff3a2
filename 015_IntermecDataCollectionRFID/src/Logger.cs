using System;
using LoggerOptions = Intermec.DataCollection.RFID.BasicBRIReader.LoggerOptions;
/// <summary> The Logger class is not thread-safe, so instances of Logger. 
/// should only be used in synchronized context.
/// </summary>
namespace Intermec.DataCollection.RFID
{
	
	/// <summary>
	/// Base logger that writes nothing; every log method is a no-op, so a reader can hold one
	/// instance and call it whether or not logging is on.
	/// </summary>
	internal class Logger
	{

		public const int DIR_RECV = 1;
		public const int DIR_SEND = 2;

		public virtual void Dispose()
		{
		}

		protected internal static long startTime;
		
		private System.String sTimeBase = "";
		
		public Logger()
		{
			logEnabled = false;
		}
		
		public Logger(System.String sTimeBase)
		{
			logEnabled = true;
			this.sTimeBase = sTimeBase;

			s_fOptTimeStamp = IsTimeStampEnabled;
			s_fOptTick = IsTickEnabled;

			// The constant is the tick count of 1970-01-01, so startTime is milliseconds since the
			// Unix epoch; each tick is 100 ns, so dividing by 10000 gives milliseconds.
			if (s_fOptTick) 
			{
				// .Net Compact Framework uses ticks that are 100 ns (ten millionth of a second)
				startTime = (DateTime.Now.Ticks - 621355968000000000L) / 10000L; // Convert to millisecond ticks
			}
		}

		private static System.String NullString = "";

		/// <summary>
		/// Returns a string representing the elapsed time since the class was initialized in milliseconds
		/// </summary>
		public static string ElapsedTimeString  
		{
			get
			{
				// TIMESTAMP wins over MILLISECONDS; only one of the two flags is true after either
				// constructor with a time base.
				if (s_fOptTimeStamp)
				{
					return DateTime.Now.ToString();
				}
				
				if (s_fOptTick) 
				{
					// Same epoch conversion as startTime, so the result is milliseconds since
					// construction, e.g. "1500: " after 1.5 s.
					long lTime = (DateTime.Now.Ticks - 621355968000000000L) / 10000L - startTime;
					return System.String.Format("{0}: ", lTime);
				} 
					
				return NullString;
			}
		}

		protected bool IsTickEnabled 
		{
			get
			{
				return ("MILLISECONDS" == sTimeBase);
			}
		}


		protected bool IsTimeStampEnabled 
		{
			get
			{
				return ("TIMESTAMP" == sTimeBase);
			}
		}

		
		/// <summary>
		/// These flags are static, so the last Logger built with a time base sets the prefix style
		/// for every logger.
		/// </summary>
		public static bool s_fOptTimeStamp = true;
		public static bool s_fOptTick = true;
		protected internal bool logEnabled = false;
		
		protected LoggerOptions.TraceSeverityLevels m_TraceSeverity = LoggerOptions.TraceSeverityLevels.ERROR;
		
		public virtual LoggerOptions.TraceSeverityLevels TraceSeverity 
		{
			get
			{
				return m_TraceSeverity;
			}
			set
			{
				m_TraceSeverity = value;
			}
		}
		
		public virtual void open()
		{
			return ;
		}
		
		public virtual void close()
		{
			return ;
		}
		
		public virtual void  logTrace(System.String traceMsg)
		{
			return ;
		}

        public virtual void logTrace(System.String traceMsg, LoggerOptions.TraceSeverityLevels severity)
		{
			return ;
		}

		public virtual void startLogIO(int dir)
		{
			return ;
		}

		public virtual void logIO(byte b)
		{
			return ;
		}

		public virtual void logIO(byte[] data, int offset, int len, int dir)
		{
			return ;
		}

		public virtual void logIO(byte[] data, int dir)
		{
			return ;
		}
	}
}
