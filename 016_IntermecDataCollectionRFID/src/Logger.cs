/*
 * Serves as the base for trace and I/O logging. Its logging methods do nothing, so an instance
 * made with the parameterless constructor acts as a disabled logger and subclasses supply the
 * output. The time-base string chooses what ElapsedTimeString returns: "TIMESTAMP" gives
 * DateTime.Now, "MILLISECONDS" gives the count from a shared TimeBase, and any other value gives
 * an empty string. Both option flags and the TimeBase are static, so the most recently constructed
 * logger sets them for all loggers.
 */
using System;


namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// Base class for trace and I/O logging.
	/// </summary>
	/// 
	internal class Logger
	{
		#region Public Constants
		public const int	DIR_RECV	= 1;
		public const int	DIR_SEND	= 2;
		#endregion

		#region Private Member
		/// <summary>
		/// Shared by all instances. Each constructor that uses ticks disposes and replaces it, and
		/// Dispose on any instance clears it for every logger.
		/// </summary>
		private static TimeBase		cfTicks				= null;
		public static bool			s_fOptTimeStamp		= true;
		public static bool			s_fOptTick			= true;
		private static string		NullString			= "";

		private string				sTimeBase			= "";
		protected internal bool		logEnabled			= false;
		protected BasicBRIReader.LoggerOptions.TraceSeverityLevels	m_TraceSeverity	= BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR;
		#endregion

		#region Public Section

		public Logger()
		{
			logEnabled	= false;
		}

		public Logger(string sTimeBase)
		{
			logEnabled		= true;
			this.sTimeBase	= sTimeBase;
			// Overwrites the static options with this instance's choice. Before any such
			// constructor runs, both flags default to true, so timestamps win.
			s_fOptTimeStamp	= IsTimeStampEnabled;
			s_fOptTick		= IsTickEnabled;
			if (s_fOptTick)
			{
				try
				{
					if (cfTicks != null)
					{
						cfTicks.Dispose();
					}
					cfTicks	= new TimeBase();
				}
				catch {}
			}
		}

		public virtual void Dispose()
		{
			try
			{
				if (cfTicks != null)
				{
					cfTicks.Dispose();
					cfTicks	= null;
				}
			}
			catch {}
		}

		#endregion

		#region Public Properties

		public static string ElapsedTimeString
		{
			get
			{
				// A timestamp takes precedence over ticks when both flags are set.
				if (s_fOptTimeStamp)
				{
					return DateTime.Now.ToString();
				}
				if (s_fOptTick)
				{
					long ms	= 0L;
					// If no TimeBase exists, the prefix is "0: ".
					if (cfTicks != null)
					{
						ms	= cfTicks.Milliseconds;
					}
					return string.Format("{0}: ", ms);
				}
				return NullString;
			}
		}

		protected bool IsTickEnabled
		{
			// Needs an exact, case-sensitive match.
			get {return ("MILLISECONDS" == sTimeBase);}
		}

		protected bool IsTimeStampEnabled
		{
			get {return ("TIMESTAMP" == sTimeBase);}
		}

		public virtual BasicBRIReader.LoggerOptions.TraceSeverityLevels TraceSeverity
		{
			get {return m_TraceSeverity;}
			set {m_TraceSeverity	= value;}
		}

		#endregion

		#region Logging Members

		public virtual void open()
		{
		}

		public virtual void close()
		{
		}

		public virtual void logTrace(string traceMsg)
		{
		}

		public virtual void logTrace(string traceMsg, BasicBRIReader.LoggerOptions.TraceSeverityLevels severity)
		{
		}

		public virtual void startLogIO(int dir)
		{
		}

		public virtual void logIO(byte b)
		{
		}

		public virtual void logIO(byte[] data, int offset, int len, int dir)
		{
		}

		public virtual void logIO(byte[] data, int dir)
		{
		}

		#endregion
	}
}
