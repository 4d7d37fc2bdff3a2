/*
 * Writes reader trace messages, and the raw bytes sent to or received from the reader, to
 * CFConsole.Out. Each entry starts on a fresh line with the elapsed time from the Logger base and
 * a two-character marker: '> ' for sent data, '< ' for received data, or a severity letter for
 * traces. In TEXT format bytes appear as characters; otherwise control and non-ASCII bytes appear
 * as bracketed hex. All output happens under a lock on the instance.
 */
using System;

namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// Summary description for ConsoleLogger.
	/// </summary>
	internal class ConsoleLogger: Logger
	{
		bool LogResponsesAsText;
		internal System.Text.ASCIIEncoding ascii = null;
		bool m_fWroteLF;
		bool m_fCodeTrace;
		public bool EnableCodeTrace{set{m_fCodeTrace=value;}}
		char[] sendPrefix = new char[]{'>', ' '};
		char[] recvPrefix = new char[]{'<', ' '};
		char[] tracePrefix = new char[]{'E', ' '};

        public ConsoleLogger(String LogFormat, String sTimeBase)
			: base(sTimeBase)
		{
			try
			{
				// Any format other than "TEXT", including null, selects the hex code form; any
				// exception here falls back to text.
				LogResponsesAsText = LogFormat == "TEXT";
				if (LogResponsesAsText)
				{
					ascii = new System.Text.ASCIIEncoding();
				}
			}
			catch(System.NullReferenceException)
			{
				LogResponsesAsText = true;
			}
			catch(System.Security.SecurityException)
			{
				LogResponsesAsText = true;
			}
			catch(System.Exception)
			{
				LogResponsesAsText = true;
			}
		}
		public override void open()
		{
			// nothing to do.
		}
		public override void logTrace(String traceMsg)
		{
			logTrace(traceMsg, BasicBRIReader.LoggerOptions.TraceSeverityLevels.INFO);
		}
		public override void logTrace(String traceMsg, BasicBRIReader.LoggerOptions.TraceSeverityLevels severity)
		{
			lock(this)
			{
				// Messages below the configured TraceSeverity are dropped.
				if (severity >= TraceSeverity)
				{
					if (!m_fWroteLF)
					{
						CFConsole.Out.Write('\n');
					}
					CFConsole.Out.Write(ElapsedTimeString);
					WriteTracePrefix(severity);
					CFConsole.Out.Write(traceMsg);
				}
			}
		}
		private int TracePrefixLength
		{
			get
			{
				return tracePrefix.Length;
			}
		}
		private void WriteTracePrefix(BasicBRIReader.LoggerOptions.TraceSeverityLevels severity)
		{
			// Get the appropriate prefix for the given log type.
			switch (severity)
			{
				case BasicBRIReader.LoggerOptions.TraceSeverityLevels.WARNING:
					// Only the first character of the shared prefix array is rewritten. logTrace
					// holds the lock around this call, so one trace's prefix change cannot
					// interleave with another's.
					tracePrefix[0] = 'W';
					break;
				case BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR:
					tracePrefix[0] = 'E';
					break;
				case BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG:
					tracePrefix[0] = 'D';
					break;
				default:
					tracePrefix[0] = 'I';
					break;
			}
			CFConsole.Out.Write(tracePrefix);
		}
		public override void startLogIO(int dir)
		{
			lock(this)
			{
				if (!m_fWroteLF)
				{
					CFConsole.Out.Write('\n');
				}

				CFConsole.Out.Write(ElapsedTimeString);
				// SerialReaderConnection passes 2 when sending and 1 when receiving; any value
				// other than 2 is shown as received.
				if (2 == dir)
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
				int topNibble, botNibble;
				if (LogResponsesAsText)
				{
					// In text mode, bytes outside printable 0x20-0x7E are dropped except CR and
					// LF. Only LF sets m_fWroteLF, so after "OK>\r\n" the next entry adds no extra
					// newline. The hex form never updates the flag.
					if ( (b >= 0x20 &&  b <= 0x7e) || b == 0x0d)
					{
						CFConsole.Out.Write((char)b);
						m_fWroteLF = false;
					}
					else if(b == 0x0a)
					{
						CFConsole.Out.Write((char)b);
						m_fWroteLF = true;
					}
				}
				else // Log the response as codes
				{
					if ( (b < 0x20) || (b > 0x7e) )
					{
						// Example: 0x0D splits into nibbles 0 and 13 and prints "[0D]".
						topNibble = (b & 0xf0) >> 4;
						botNibble = (b & 0x0f);
						CFConsole.Out.Write("[");
						logIOnibble(topNibble);
						logIOnibble(botNibble);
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
				// The lock is held for the whole buffer (Monitor locks are re-entrant), so another
				// thread's entry cannot split one buffer's output.
				startLogIO(dir);
				for (int i = offset; i < (offset+len); i++)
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
		private void logIOnibble(int nibble)
		{
			// Values 0-9 map to '0'..'9' by adding 0x30. Values 10-15 add 0x37, e.g. 11 + 0x37 =
			// 0x42, which is 'B'.
			if (nibble < 0xa)
			{
				// Write the numeric digit as a numeric
				CFConsole.Out.Write((char)(0x30 + nibble));
			}
			else
			{
				// Write the hex digit as a hex
				CFConsole.Out.Write((char)(0x37 + nibble));
			}
		}
	}
}
