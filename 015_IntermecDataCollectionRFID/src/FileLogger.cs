/*
 * Writes an RFID reader's trace messages and raw sent or received bytes to a log file, rolling it
 * over to a ".old" copy when it passes a size cap. open finds and opens the file in append mode
 * and writes a session header once. Every write path first estimates its byte count and calls
 * backupIfNeeded, so a rollover happens before the bytes land. It then adds that count to the
 * running lCurrentFileSize. The stream, the size counter and the line-feed flag are shared state,
 * guarded by locking on the instance; startLogIO begins each I/O line and logIO(byte) appends its
 * bytes.
 */
using System;
using Intermec.Support;
using LoggerOptions = Intermec.DataCollection.RFID.BasicBRIReader.LoggerOptions;

namespace Intermec.DataCollection.RFID
{

	
	internal class FileLogger:Logger
	{
		/* ASCII -- American Standard Code for Information Interchange */
		public static readonly byte ASCII_LEFT  = 0x5b;			// [
		public static readonly byte ASCII_RIGHT = 0x5d;			// ]
		
		/// <summary>
		/// Holds a single path, or at first open a comma or space separated list of candidates.
		/// Once a list is resolved it holds the chosen file's full path, and backupIfNeeded builds
		/// the backup name from it.
		/// </summary>
		private System.String logFile;
		private bool unixLogFile;
		/// <summary>
		/// Rollover threshold in bytes, compared against lCurrentFileSize plus the bytes about to
		/// be written.
		/// </summary>
		private long m_MaxLogfileSize = 0;

		private byte[] winLineTerm  = new byte[]{0x0D, 0x0A}; // CRLF for Win files
		private byte[]      unixLineTerm = new byte[]{0x0A};     // LF for UNIX files
		/// <summary>
		/// Set once in the constructor from unixLogFile; every size estimate counts its length of 1
		/// or 2 bytes.
		/// </summary>
		private byte[]      lineTerm = null;					 // determined at runtime

		private byte[] sendPrefix = {0x3E, 0x20};             // "> " indicates data being sent
		private byte[] recvPrefix = {0x3C, 0x20};             // "< " indicates data being received
		/// <summary>
		/// WriteTracePrefix overwrites the first byte for each severity, so this array is shared
		/// mutable state and is used only under the lock.
		/// </summary>
		private byte[] tracePrefix = {0x45, 0x20};            // "E " indicates BRI trace messages

		private System.IO.FileInfo debugFile = null;
		private System.IO.FileStream debugLog = null;

		/// <summary>
		/// True only when the LogFormat argument equals "TEXT" exactly; otherwise non-printable
		/// bytes are logged as bracketed hex.
		/// </summary>
		private bool LogResponsesAsText = false;
		/// <summary>
		/// Set after a text-mode LF byte is written, so the next startLogIO or logTrace skips its
		/// own leading line terminator and no blank line appears.
		/// </summary>
		private bool m_fWroteLF = false;

		/// <summary>
		/// Running byte count of the open file. It is seeded from the stream length on open and
		/// advanced by each writer's estimate, not re-read on every write.
		/// </summary>
		private long lCurrentFileSize = 0;
		
		/// <summary>
		/// Stays true until the first successful open writes the session header.
		/// </summary>
		private bool m_fNewOpen = true;

		private bool m_fCodeTrace = false;

		/// <summary>
		/// Candidate names set by LogFileList, then consumed and cleared by ResolveLogFileNames.
		/// </summary>
		private string[] LogFileNames;

		public FileLogger(System.String aLogFile, bool unixLogFile, bool fCodeTrace, long MaxLogfileSize, System.String LogFormat, System.String sTimeBase) : base(sTimeBase)
		{
			logFile         = aLogFile;
			this.unixLogFile = unixLogFile;
			m_MaxLogfileSize = MaxLogfileSize;
			logEnabled      = true;      // this is the main logging switch
			m_fCodeTrace     = fCodeTrace;
			lCurrentFileSize = 0;
			m_fNewOpen       = true;

			this.lineTerm = (this.unixLogFile ? unixLineTerm : winLineTerm);
			LogResponsesAsText = ("TEXT" == LogFormat);
		}


		private System.String LogFileList
		{
			set
			{
				if (null == value)
				{
					LogFileNames = null;
				}
				else
				{
					try
					{
						// Splitting on both comma and space turns "a.log, b.log" into three
						// entries with an empty one in the middle, which ResolveLogFileNames
						// skips.
						LogFileNames = value.Split(',', ' ');
					}
					catch (Exception)
					{
						// Swallow and continue
					}
				}
			}
		}

		private bool ResolveLogFileNames()
		{
			bool fRetVal = false;

			if (LogFileNames == null)
				return fRetVal;

			// Candidates are tried in order and the first one that opens for append wins; an
			// exception on one candidate just moves on to the next.
			foreach (string logFileName in LogFileNames)
			{
				if (logFileName == null || logFileName.Length == 0)
					continue;

				try
				{
					debugFile = new System.IO.FileInfo(logFileName);
					debugLog = new System.IO.FileStream(debugFile.FullName, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.Read);

					// Storing the full path makes later reopens take the single-name branch of
					// open.
					logFile = debugFile.FullName;
					fRetVal = true;
				}
				catch (System.UnauthorizedAccessException)
				{
					continue;
				}
				catch (System.ArgumentException)
				{
					continue;
				}
				catch (System.IO.DirectoryNotFoundException)
				{
					continue;
				}
				catch (System.IO.PathTooLongException)
				{
					continue;
				}
				catch (System.IO.IOException)
				{
					continue;
				}
				catch (System.Exception)
				{
					continue;
				}

				if (fRetVal)
					break;
			}

			if (!fRetVal)
			{
				debugFile = null;
				logFile = null;
			}

			// Cleared in every case, so the list is parsed only once.
			LogFileNames = null;
			return fRetVal;
		}

		public override void open()
		{
			// If this is a new logger, check if we need to create one from list of log files supplied, otherwise use direct log file name
			if ((m_fNewOpen) && ((logFile.IndexOf(',') >= 0)))
			{
				// Parse list of log files and use first valid file name
				LogFileList = logFile;

				// Reached only on the first open when logFile contains a comma. If no candidate
				// opens, no header is written and m_fNewOpen stays true.
				if (!ResolveLogFileNames())
				{
					CFConsole.Out.WriteLine("FileLogger - Failed to create a log file with a default file name");
					return;
				}
				else
				{
					lCurrentFileSize = debugLog.Length;
				}
			}
			else
			{
				try
				{
					debugFile = new System.IO.FileInfo(logFile);
					debugLog = new System.IO.FileStream(debugFile.FullName, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.Read);
					// Append mode keeps earlier content, so the size counter starts from the
					// existing length.
					lCurrentFileSize = debugLog.Length;;
				}
				catch(System.Exception e)
				{
					SupportClass.WriteStackTrace(e, CFConsole.Error);
					// With debugLog null, every logging method returns early, so a failed open
					// silences the logger instead of throwing.
					debugLog = null;
					return;
				}
			}

			if (m_fNewOpen)
			{
				// The header's size is summed before writing so backupIfNeeded can roll over
				// first. The four lineTerm additions match the four lineTerm writes below. The
				// filename line has no terminator because the next entry starts with one.
				int iTotalDataSize = 0;
				iTotalDataSize += lineTerm.Length;
				byte[] bufferSyncLine = System.Text.Encoding.ASCII.GetBytes("________________________________________________________");
				iTotalDataSize += bufferSyncLine.Length;
				iTotalDataSize += lineTerm.Length;
				byte[] bufferNew = System.Text.Encoding.ASCII.GetBytes("RFID Log: Begin new reader session "
					+ System.DateTime.Now.ToString());
				iTotalDataSize += bufferNew.Length;
				iTotalDataSize += lineTerm.Length;
				iTotalDataSize += bufferSyncLine.Length;
				iTotalDataSize += lineTerm.Length;
				byte[] bufferFilename = System.Text.Encoding.ASCII.GetBytes("Filename: " + logFile);
				iTotalDataSize += bufferFilename.Length;

				// backupIfNeeded calls open again; m_fNewOpen is cleared first so that open only
				// reopens, and the header below lands in the reopened file.
				m_fNewOpen = false;
				backupIfNeeded(iTotalDataSize);

				debugLog.Write(lineTerm, 0, lineTerm.Length);
				debugLog.Write(bufferSyncLine, 0, bufferSyncLine.Length);
				debugLog.Write(lineTerm, 0, lineTerm.Length);
				debugLog.Write(bufferNew, 0, bufferNew.Length);
				debugLog.Write(lineTerm, 0, lineTerm.Length);
				debugLog.Write(bufferSyncLine, 0, bufferSyncLine.Length);
				debugLog.Write(lineTerm, 0, lineTerm.Length);
				debugLog.Write(bufferFilename, 0, bufferFilename.Length);

				lCurrentFileSize += iTotalDataSize;

				// Stays cleared, so later rollovers reopen without writing a
				// session header.
				m_fNewOpen = false;
			}
		}
		
		public override void close()
		{
			if (debugLog != null)
			{
				// Monitor locks are reentrant, so Dispose can call close while already holding
				// this lock.
				lock (this)
				{
					try
					{
						debugLog.Close();
					}
					catch (System.IO.IOException e)
					{
						SupportClass.WriteStackTrace(e, CFConsole.Error);
					}
				}
			}
			// These fields are cleared even if Close threw, so later writes are skipped rather
			// than reaching a closed stream.
			debugLog  = null;
			debugFile = null;
		}

		public override void Dispose()
		{
			lock (this)
			{
				base.Dispose();
				close();
			}
		}

		public override void logTrace(System.String traceMsg)
		{
			logTrace(traceMsg, LoggerOptions.TraceSeverityLevels.INFO);
		}

		public override void logTrace(System.String traceMsg, LoggerOptions.TraceSeverityLevels severity)
		{
			// Messages below the configured TraceSeverity, by enum order, are dropped before any
			// locking, as are null or empty ones.
			if ((debugLog == null) || (severity < TraceSeverity))
				return;

			if (((System.Object) traceMsg == null) || (traceMsg.Length <= 0))
				return;

			lock (this)
			{
				try
				{
					// The estimate is the optional line terminator, the elapsed-time text, the
					// two-byte prefix and the message. For example, CRLF, time text "12: " and
					// message "abc" give 2 + 4 + 2 + 3 = 11 bytes.
					int iTotalDataLength = 0;
					if (!m_fWroteLF)
					{
						iTotalDataLength += lineTerm.Length;
					}

					byte[] bufferElapsedTime = System.Text.Encoding.ASCII.GetBytes(Logger.ElapsedTimeString);
					iTotalDataLength += bufferElapsedTime.Length;
					iTotalDataLength += TracePrefixLength;
					byte[] bufferMsg = System.Text.Encoding.ASCII.GetBytes(traceMsg);
					iTotalDataLength += bufferMsg.Length;

					backupIfNeeded(iTotalDataLength);

					if (!m_fWroteLF)
					{
						debugLog.Write(lineTerm, 0, lineTerm.Length);
					}

					debugLog.Write(bufferElapsedTime, 0, bufferElapsedTime.Length);
					WriteTracePrefix(severity);
					debugLog.Write(bufferMsg, 0, bufferMsg.Length);

					lCurrentFileSize += iTotalDataLength;
				}
				catch (System.IO.IOException e)
				{
					SupportClass.WriteStackTrace(e, CFConsole.Error);
				}
			}

			return ;
		}

		public override void startLogIO(int dir)
		{
			lock (this)
			{
				if (debugLog == null)
					return ;
				try
				{
					int iTotalDataLength = 0;
					if (!m_fWroteLF)
					{
						iTotalDataLength += lineTerm.Length;
					}
						
					byte[] bufferElapsedTime = System.Text.Encoding.ASCII.GetBytes(Logger.ElapsedTimeString);
					iTotalDataLength += bufferElapsedTime.Length;

					// Any dir other than DIR_SEND gets the receive prefix.
					byte[] dirpfx = (dir == DIR_SEND ? sendPrefix : recvPrefix);
					iTotalDataLength += dirpfx.Length;

					// Only the line header is sized here. The data bytes are sized one at a time
					// in logIO(byte), so a rollover can split a line across the two files.
					backupIfNeeded(iTotalDataLength);

					if (!m_fWroteLF)
					{
						debugLog.Write(lineTerm, 0, lineTerm.Length);
					}

					debugLog.Write(bufferElapsedTime, 0, bufferElapsedTime.Length);
					debugLog.Write(dirpfx, 0, dirpfx.Length);

					lCurrentFileSize += iTotalDataLength;
				}
				catch (System.IO.IOException e)
				{
					SupportClass.WriteStackTrace(e, CFConsole.Error);
				}
			}

			return ;
		}

		private void  logIOnibble(int nibble)
		{
			try
			{
				// Maps 0–9 to '0'–'9' and 10–15 to 'A'–'F' (10 + 55 = 65, 'A'). It is called only
				// from logIO(byte), inside its lock.
				if (nibble < 10)
					debugLog.WriteByte((byte)(nibble + 0x30));
				else
					debugLog.WriteByte((byte)(nibble + 55));
			}
			catch (System.IO.IOException e)
			{
				SupportClass.WriteStackTrace(e, CFConsole.Error);
			}
			return ;
		}

		public override void logIO(byte b)
		{
			lock (this)
			{
				if (debugLog == null)
					return ;

				try
				{
					int iDataLength = 0;
					if (LogResponsesAsText)
					{
						// if byte is printable or \r then pass it, otherwise
						// see if it  is a \n and remember to ignore it.
						if (((32 <= b) && (b <= 126)) || (0x0D == b))
						{
							iDataLength = 1;
							backupIfNeeded(iDataLength);
							debugLog.WriteByte(b);
							m_fWroteLF = false;						// allow LF
						}
						else if (0x0A == b)
						{
							iDataLength = 1;
							backupIfNeeded(iDataLength);
							debugLog.WriteByte(b);
							m_fWroteLF = true;                      // disallow LF
						}
						// otherwise ignore it.
					}
					else
					{
						// if byte is printable
						// then pass it, otherwise hexify it and bracket it
						if ((b < 32) || (126 < b))
						{
							// Each non-printable byte takes four bytes: a bracket, two hex digits
							// and a bracket. For example, 0x1B is logged as [1B].
							iDataLength = 4;

							backupIfNeeded(iDataLength);

							// hexify it
							int left  = (b & 0xF0) >> 4;
							int right =  b & 0x0F;
							debugLog.WriteByte(ASCII_LEFT);		// left bracket
							logIOnibble(left);
							logIOnibble(right);
							debugLog.WriteByte(ASCII_RIGHT);		// right bracket
						}
						else
						{
							iDataLength = 1;
							backupIfNeeded(iDataLength);

							debugLog.WriteByte(b);
						}
					}

					// In text mode, any other control byte leaves iDataLength at 0, so it is
					// dropped and the counter does not change.
					lCurrentFileSize += iDataLength;
				}
				catch (System.IO.IOException e)
				{
					SupportClass.WriteStackTrace(e, CFConsole.Error);
				}
			}

			return ;
		}

		public override void logIO(byte[] data, int offset, int len, int dir)
		{

			lock (this)
			{
				// The nested locks in startLogIO and logIO(byte) are reentered by this thread,
				// which keeps the whole line together against other threads.
				this.startLogIO(dir);

				for (int i = offset; i < offset + len; i++)
				{
					this.logIO(data[i]);
				}
				
				if (debugLog != null)
				{
					try
					{
						// One flush per buffer, not per byte.
						debugLog.Flush();
					}
					catch (System.IO.IOException e)
					{
						SupportClass.WriteStackTrace(e, CFConsole.Error);
					}
				}
			}

			return ;
		}

		public override void logIO(byte[] data, int dir)
		{
			// data must be non-null; its length sets the range passed to the offset overload.
			logIO(data, 0, data.Length, dir);
			return ;
		}

		private void backupIfNeeded(int iNumBytesToWrite)
		{
			// Example: with a limit of 1000, a counter of 995 and an 11-byte entry, 1006 > 1000,
			// so the file rolls over before the entry is written.
			if ((lCurrentFileSize + iNumBytesToWrite) > m_MaxLogfileSize)
			{
				System.IO.FileInfo debugBackup = null;
				bool fBackedOffFile = false;

				try
				{
					// Any older backup is deleted first so the move to the ".old" name can
					// succeed.
					debugBackup = new System.IO.FileInfo(logFile + ".old");
					// Open the backup file.
					try
					{
						if (debugBackup.Exists)
						{
							// Delete the previous backup file
							debugBackup.Delete();
						}

						// Close the current log and move it to the backup name before reopening
						try
						{
							debugLog.Close();
							debugFile.MoveTo(debugBackup.FullName);

							fBackedOffFile = true;
						}
						catch (System.Exception e)
						{
							SupportClass.WriteStackTrace(e, CFConsole.Error);
							CFConsole.Out.WriteLine("FileLogger - Failed to create the backup log file \"" + debugBackup.FullName + "\"");
							CFConsole.Out.WriteLine("FileLogger - The original log file will be overwritten");
						}

					}
					catch (System.Exception e)
					{
						SupportClass.WriteStackTrace(e, CFConsole.Error);
						CFConsole.Out.WriteLine("FileLogger - Failed to delete existing backup log file \"" + debugBackup.FullName + "\"");
						CFConsole.Out.WriteLine("FileLogger - No backup file is created, the original log file will be overwritten");
					}
				}
				catch (System.Exception e)
				{
					SupportClass.WriteStackTrace(e, CFConsole.Error);
				}
				finally
				{
					try
					{
						// With m_fNewOpen already cleared, open takes the single-name branch and
						// appends to logFile. That gives a fresh file when the move succeeded, and
						// the reopen runs even if the backup failed.
						open();

						if ((fBackedOffFile) && (debugLog != null))
						{
							byte[] bufferSyncLine = System.Text.Encoding.ASCII.GetBytes("________________________________________________________");
							debugLog.Write(bufferSyncLine, 0, bufferSyncLine.Length);
							debugLog.Write(lineTerm, 0, lineTerm.Length);
							byte[] bufferNew = System.Text.Encoding.ASCII.GetBytes("RFID Log: Rolling over log to " + debugBackup.FullName);
							debugLog.Write(bufferNew, 0, bufferNew.Length);
							debugLog.Write(lineTerm, 0, lineTerm.Length);
							debugLog.Write(bufferSyncLine, 0, bufferSyncLine.Length);
							debugLog.Write(lineTerm, 0, lineTerm.Length);

							// Re-reads the real length after the rollover banner; the caller then
							// adds its own pending byte count.
							lCurrentFileSize = debugLog.Length;
						}
					}
					catch (System.Exception e)
					{
						SupportClass.WriteStackTrace(e, CFConsole.Error);
					}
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

		private void WriteTracePrefix(LoggerOptions.TraceSeverityLevels severity) 
		{
			// Only the first byte changes with severity and the length stays two, so
			// TracePrefixLength, counted before this call, still matches what is written.
			switch(severity)
			{
				case LoggerOptions.TraceSeverityLevels.WARNING:
					tracePrefix[0] = 0x57;
					break;
				case LoggerOptions.TraceSeverityLevels.ERROR:
					tracePrefix[0] = 0x45;
					break;
				case LoggerOptions.TraceSeverityLevels.DEBUG:
					tracePrefix[0] = 0x44;
					break;
				default:
					tracePrefix[0] = 0x49;
					break;
			}

			debugLog.Write(tracePrefix, 0, tracePrefix.Length);
		}

		/// <summary>
		/// After a list is resolved this returns the chosen file's full path; it is null if no
		/// candidate could be opened.
		/// </summary>
		public string Filename
		{
			get
			{
				return logFile;
			}
		}
	}
}
