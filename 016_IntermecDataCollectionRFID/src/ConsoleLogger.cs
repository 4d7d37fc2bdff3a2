/*
 * Writes trace messages and reader I/O bytes to CFConsole.Out. Each entry starts on a new line
 * with the time string from the Logger base, followed by a one-character prefix and a space.
 * startLogIO opens an I/O line with "> " for sent data or "< " for received data, and logIO(byte)
 * then writes each byte either as text or as bracketed hex. Every public writer locks on the
 * instance, so the bytes of one logIO(byte[]...) call are not interleaved with other output from
 * this logger; the nested calls re-enter the same monitor. m_fWroteLF records whether the last
 * text byte was a line feed, so the next entry does not add an extra newline.
 */
using System;


namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// Summary description for ConsoleLogger.
	/// </summary>
	/// 
	internal class ConsoleLogger : Logger
	{
		#region Private Member
		/// <summary>
		/// The direction prefixes are written as char arrays, so the marker and its trailing space
		/// go out in one write.
		/// </summary>
		private	char[]				sendPrefix			= new char[]{'>', ' '};
		private	char[] 				recvPrefix			= new char[]{'<', ' '};
		/// <summary>
		/// Only the first character is overwritten, once for each trace, by WriteTracePrefix. The
		/// array is shared, so the lock in logTrace keeps two traces from racing on it.
		/// </summary>
		private	char[] 				tracePrefix			= new char[]{'E', ' '};
		/// <summary>
		/// When true, bytes print as raw characters; when false, non-printable bytes print as [XX]
		/// hex.
		/// </summary>
		private bool				LogResponsesAsText	= false;
		internal System.Text.ASCIIEncoding	ascii		= null;
		private	bool				m_fWroteLF			= false;
		private bool				m_fCodeTrace		= false;
		#endregion
		
		#region Public Properties

		public bool EnableCodeTrace
		{
			set {m_fCodeTrace	= value;}
		}
		
		private int TracePrefixLength		{get {return	tracePrefix.Length;}}

		#endregion

		#region Public Section
		
		public ConsoleLogger(string LogFormat, string sTimeBase) : base(sTimeBase)
		{
			// Only the exact, case-sensitive string "TEXT" selects text mode; any other value,
			// including null, selects hex mode.
			LogResponsesAsText	= ("TEXT" == LogFormat) ? true : false;
			try
			{
				if( LogResponsesAsText )
				{
					ascii = new System.Text.ASCIIEncoding();
				}
			}
			catch(System.NullReferenceException)
			{
				LogResponsesAsText	= true;
			}
			catch(System.Security.SecurityException)
			{
				LogResponsesAsText	= true;
			}
			catch(System.Exception)
			{
				LogResponsesAsText	= true;
			}
		}
	
		// not needed for console logging.
		public override void open()
		{
			// in this case, open is doing nothing. just show that we have an instance.
		}

		public override void logTrace(string traceMsg)
		{
			logTrace(traceMsg, BasicBRIReader.LoggerOptions.TraceSeverityLevels.INFO);
		}

		public override void logTrace(string traceMsg, BasicBRIReader.LoggerOptions.TraceSeverityLevels severity)
		{
			lock(this)
			{
				// Compares the numeric enum values. A message is dropped when its value is below
				// TraceSeverity, which defaults to ERROR in the base.
				if((int)severity >= (int)TraceSeverity)
				{
					// if we haven't terminated the line, do so and set the flag
					if (!m_fWroteLF) 
					{
						CFConsole.Out.Write('\n');
					}

					// Write the time....timestamp or ticks.
					CFConsole.Out.Write(ElapsedTimeString);

					// TraceMessage was logged.
					// write the appropriate message type
					WriteTracePrefix(severity);

					// output the text
					CFConsole.Out.Write(traceMsg);
				}
			}
		}
         
        public override void startLogIO(int dir)
		{
			lock(this)
			{
				// if we haven't terminated the line, do so and set the flag
				if (!m_fWroteLF) 
				{
					CFConsole.Out.Write('\n');
				}

				// Write the time....timestamp or ticks.
				CFConsole.Out.Write(ElapsedTimeString);

                // Write the appropriate message type
                if (dir == Logger.DIR_SEND)
                {
                    CFConsole.Out.Write(sendPrefix);
                }
                else
                {
                    CFConsole.Out.Write(recvPrefix);
                }
			}
		}

		public override void logIO(byte b)
		{
			lock(this)
			{
				int nibbleHigh,nibbleLow;

                if (LogResponsesAsText)
                {
                    // In text mode, printable ASCII and CR are written and clear the flag. LF is
                    // written and sets the flag. Every other byte is dropped without output.
                    if ((b >= 0x20 && b <= 0x7E) || b == 0x0D)
                    {
                        CFConsole.Out.Write((char)b);
                        m_fWroteLF = false;
                    }
                    else if (b == 0x0A)
                    {
                        CFConsole.Out.Write((char)b);
                        m_fWroteLF = true;
                    }
                }
                else
                {
                    // In hex mode, 0x0A prints as "[0A]" and 0x41 prints as 'A'. CR and LF are not
                    // treated specially here, so m_fWroteLF stays false and each new entry starts
                    // with '\n'.
                    if (b < 0x20 || b > 0x7E)
                    {
                        // For example, 0xB7 gives a high nibble of 11 and a low nibble of 7, which
                        // print as "[B7]".
                        nibbleHigh = ((b & 0xF0) >> 4);
                        nibbleLow = (b & 0x0F);

                        CFConsole.Out.Write("[");
                        logIOnibble(nibbleHigh);
                        logIOnibble(nibbleLow);
                        CFConsole.Out.Write("]");
                    }
                    else
                    {
                        CFConsole.Out.Write((char)b);
                    }
                }
			}
		}

		public override void logIO(byte[] data, int offset, int len, int dir)
		{
			lock(this)
			{
				startLogIO(dir);
				// Covers indices offset through offset+len-1 and does not check bounds.
				for(int i = offset; i < offset+len; i++)
				{
					logIO(data[i]);
				}
			}
		}

		public override void logIO(byte[] data, int dir)
		{
			lock(this)
			{
				logIO(data, 0, data.Length, dir);
			}
		}
		#endregion

		#region Private Section

		private	void WriteTracePrefix(BasicBRIReader.LoggerOptions.TraceSeverityLevels severity)
		{
			// Interpret severity value:
			switch(severity)
			{
				case BasicBRIReader.LoggerOptions.TraceSeverityLevels.WARNING:
					tracePrefix[0]	= 'W';
					break;
				case BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR:
					tracePrefix[0]	= 'E';
					break;
				case BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG:
					tracePrefix[0]	= 'D';
					break;
				default:
					// Treat everything else as "Information".
					tracePrefix[0]	= 'I';
					break;
			}
			CFConsole.Out.Write(tracePrefix);
		}

		// Write one hex digit (0-9, A-F).
		private void logIOnibble(int nibble)
		{
			// Takes a value from 0 to 15. For example, 12 gives 'A'+2, which is 'C'.
			if (nibble < 10)
			{
				CFConsole.Out.Write((char)('0' + nibble));
				return;
			}
			CFConsole.Out.Write((char)('A' + nibble - 10));
		}

		#endregion
	}
}
