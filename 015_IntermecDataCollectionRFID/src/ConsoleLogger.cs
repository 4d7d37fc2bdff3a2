namespace Intermec.DataCollection.RFID
{
    using System;
    using SM = Intermec.DataCollection.RFID.BasicBRIReader;


	/// <summary> 
	/// Writes trace messages and the raw reader command stream to the console.
	/// 
	/// No formatting is applied - the stream is written in the exact sequence in which
	/// the commands/replies are sent/received.</summary> 
	///
	internal class ConsoleLogger : Logger
	{
		/// <summary>
		/// Turn on/off code trace.
		/// </summary>
		public bool EnableCodeTrace
		{
			// Write-only; there is no getter.
			set
			{
				m_fCodeTrace = value;
			}
		}

		/// <summary>
		/// Length of Tracing Prefix.
		/// </summary>
		private int TracePrefixLength
		{
			get { return tracePrefix.Length; }
		}

		/// <summary>
		/// Write Trace Prefix to stdio.
		/// </summary>
		/// <param name="severity">Keyword describing the severity level (e.g. warning, error).</param>
		private void WriteTracePrefix(SM.LoggerOptions.TraceSeverityLevels severity)
		{
			// Overwrites the first char of the shared tracePrefix buffer, so callers must hold
			// lock(this) as logTrace does. Any severity not listed prints as 'I'.
			switch (severity)
			{
				case SM.LoggerOptions.TraceSeverityLevels.WARNING:
					tracePrefix[0] = 'W';
					break;
				case SM.LoggerOptions.TraceSeverityLevels.ERROR:
					tracePrefix[0] = 'E';
					break;
				case SM.LoggerOptions.TraceSeverityLevels.DEBUG:
					tracePrefix[0] = 'D';
					break;
				case SM.LoggerOptions.TraceSeverityLevels.INFO:
				default:
					tracePrefix[0] = 'I';
					break;
			}
			CFConsole.Out.Write(tracePrefix);
		}

		/// <summary>Prefix for command string</summary>
		private char[] sendPrefix = new char[] {'>', ' '};
		/// <summary>Prefix for response string</summary>
		private char[] recvPrefix = new char[] {'<', ' '};

		/// <summary>
		/// Index 0 is rewritten on every trace; index 1 is the separator space.
		/// </summary>
		private char[] tracePrefix = new char[] {'E', ' '};

		private bool LogResponsesAsText = false;
        /// <summary>
        /// Created only when LogFormat is "TEXT".
        /// </summary>
        internal System.Text.ASCIIEncoding ascii = null;

		/// <summary>Whether we did write a line feed at the end of the last message.</summary>
		/// <remarks>To improve performance, we will accumulate chars in the output 
		/// stream until we receive a line feed char.
		/// 
		/// We need to track whether or not we sent a line feed to the output at the end
		/// of the previous message, so that we can track when we have to insert a line
		/// feed in to indicate the beginning of a new message.</remarks>
		private bool m_fWroteLF = false;

		/// <summary>Enable/disable code trace.</summary>
		private bool m_fCodeTrace = false;

		/// <summary> 
		/// Constructs a new trace object.
		/// </summary>
		/// <param name="LogFormat">Whether to log messages raw or literal</param>
        /// <param name="sTimeBase">A string containing the ticks when the log was started</param>
		public ConsoleLogger(string LogFormat, string sTimeBase)
            : base(sTimeBase)
		{
			// Any exception here falls back to text mode.
			try 
			{
				// The match is exact and case-sensitive. A null LogFormat gives false without
				// throwing, which selects hex mode.
				LogResponsesAsText = LogFormat == "TEXT";
				if (LogResponsesAsText)
				{
                    ascii = new System.Text.ASCIIEncoding();
				}
			}
            catch (NullReferenceException)
			{
				LogResponsesAsText = true;
			}
            catch (System.Security.SecurityException)
			{
				LogResponsesAsText = true;
			}
            catch (System.Exception)
            {
                LogResponsesAsText = true;
            }
		}
        
		/// <summary>Opens the debug trace log.</summary>
		public override void open()
		{
			// nothing to do
		}

		/// <summary> 
		/// Write a debug message to the debug trace log.
        /// Keeping a single atomic trace message on a single output line.
		/// </summary>
		/// <param name="traceMsg">Identifies the source of the debug message.</param>
		public override void logTrace(string traceMsg)
		{
			logTrace(traceMsg, SM.LoggerOptions.TraceSeverityLevels.INFO);
		}

		/// <summary> 
		/// Write a debug message to the debug trace log.
        /// Keeping a single atomic trace message on a single output line.
		/// </summary>
		/// <param name="traceMsg">Identifies the source of the debug message.</param>
		/// <param name="severity">Keyword describing the severity level (e.g. warning, error).</param>
		public override void logTrace(string traceMsg, SM.LoggerOptions.TraceSeverityLevels severity)
		{
			lock(this)
			{
				// Relies on enum order: levels below TraceSeverity are dropped.
				if (severity >= TraceSeverity)
				{
					// Starts a new line unless the last output already ended in a line feed.
					if (!m_fWroteLF)
					{
						CFConsole.Out.Write('\n');
					}
					CFConsole.Out.Write(Logger.ElapsedTimeString);
					WriteTracePrefix(severity);
					CFConsole.Out.Write(traceMsg);
				}
			}
		}

		/// <summary>Start Logging of a message.</summary>
		/// <param name="dir">Whether the message was sent or received
		/// (One of {sent|received}).</param>
		public override void startLogIO(int dir)
		{
			lock(this)
			{
				if (!m_fWroteLF)
				{
					CFConsole.Out.Write('\n');
				}
				CFConsole.Out.Write(Logger.ElapsedTimeString);
				// 2 is the send direction; every other value is logged as received.
				if (dir == 2)
					CFConsole.Out.Write(sendPrefix);
				else
					CFConsole.Out.Write(recvPrefix); // (This condition include dir==Logger.RECEIVED)
			}
		}

		/// <summary> 
		/// Write a data element (byte) to DebugTraceLogfile.
		/// </summary>
		/// <param name="b">Data element.</param>
		public override void logIO(byte b)
		{
			int high, low;

			lock(this)
			{
				if (LogResponsesAsText)
				{
					// Text mode passes printable ASCII and CR and clears the line-feed flag. LF
					// sets the flag, and every other byte is dropped.
					if (
						(b >= 0x20 && b <= 0x7E) ||
						(0x0D == b) 
						)
					{
						CFConsole.Out.Write((char)b);
						m_fWroteLF = false;
					}
					else if (0x0A == b)  // line feeds
					{
						CFConsole.Out.Write((char)b);
						m_fWroteLF = true;
					}
				}
				else
				{
					if (b >= 0x20 && b <= 0x7E)
					{
						CFConsole.Out.Write((char)b);
					}
					else
					{
						// Hex mode writes a non-printable byte as two upper-case hex digits, e.g.
						// 0x0A becomes "[0A]" and 0xFF becomes "[FF]".
						high = (b & 0xF0) >> 4;
						low  = b & 0x0F;
						CFConsole.Out.Write("[");
						logIOnibble(high);
						logIOnibble(low);
						CFConsole.Out.Write("]");
						// don't muck with m_fWroteLF - allow existing value to be preserved
						// allows compacting of multiple <LF> on a single line
					}
				}
			}
		}

		/// <summary>Write data (array of bytes) to log file.</summary>
		/// <param name="data">Data byte array.</param>
		/// <param name="offset">Start offset to write.</param>
		/// <param name="len">Data length to write.</param>
		/// <param name="dir">Direction SEND or RECEIVE</param>
		public override void logIO(byte[] data, int offset, int len, int dir)
		{
			// Monitor locks are re-entrant, so the nested locks in startLogIO and logIO do not
			// deadlock. Holding the lock for the whole call keeps one message's bytes together
			// when several threads log.
			lock(this)
			{
				startLogIO(dir);
				// offset + len must not exceed data.Length, or the loop throws partway through,
				// after the prefix is already written.
				for (int i = offset; i < offset + len; i++)
					logIO(data[i]);
			}
		}

		/// <summary>Write data (array of bytes) to log file.</summary>
		/// <param name="data">Data byte array.</param>
		/// <param name="dir">Direction SEND or RECEIVE</param>
		public override void logIO(byte[] data, int dir)
		{
			lock(this)
			{
				// data must not be null.
				logIO(data, 0, data.Length, dir);
			}
		}

		/// <summary> 
        /// Write a single nibble to the log file.
		/// </summary>
		/// <param name="nibble">Number that will be a four bit hex string.</param>
		private void logIOnibble(int nibble)
		{
			// nibble is 0..15: 10 maps to 'A' and 15 to 'F'.
			if (nibble < 10)
				CFConsole.Out.Write((char) (nibble + '0'));
			else
				CFConsole.Out.Write((char) (nibble + 'A' - 10));
		}
	}
}
