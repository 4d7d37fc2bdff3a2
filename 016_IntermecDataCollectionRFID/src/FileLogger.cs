/*
 * Writes reader traffic and trace messages to a log file, and renames the file to a ".old" copy
 * when a size limit would be exceeded. open() creates the file and writes a session header. If
 * logFile contains commas, open() takes the first name from that list that can be created.
 * startLogIO writes a timestamped direction marker, logIO appends the bytes as text or with
 * non-printable bytes hex-escaped, and logTrace writes severity-tagged messages. Each writer first
 * totals its byte count and calls backupIfNeeded, which may close, rename and reopen the file, and
 * then adds that count to lCurrentFileSize. m_fWroteLF carries over between calls so a logged line
 * feed is not followed by a second line terminator.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using Intermec.DataCollection.RFID.BasicBRIReader;

namespace Intermec.DataCollection.RFID
{
    internal class FileLogger : Logger
    {
        /// <summary>
        /// Brackets around the two hex digits of a non-printable byte in the hex log format.
        /// </summary>
        public static readonly byte ASCII_LEFT = (byte) '[';
        public static readonly byte ASCII_RIGHT = (byte) ']';

        private String logFile;
        private bool unixLogFile;
        private byte[] winLineTerm=new byte[]{ 13, 10 };
        private byte[] unixLineTerm=new byte[]{ 10 };
        /// <summary>
        /// Set once in the constructor to either the CR LF or the LF terminator; every header,
        /// banner and entry start uses it.
        /// </summary>
        private byte[] lineTerm=null;
        private byte[] sendPrefix= new byte[]{ (byte) '>', (byte) ' '};
        private byte[] recvPrefix= new byte[]{ (byte) '<', (byte) ' '};
        /// <summary>
        /// WriteTracePrefix overwrites its first byte with the severity letter on each trace, so
        /// its length stays two.
        /// </summary>
        private byte[] tracePrefix= new byte[]{ (byte) 'E', (byte) ' '};
        /// <summary>
        /// Byte limit for the file; backupIfNeeded rolls over when the tracked size plus the next
        /// write would exceed it.
        /// </summary>
        private long  m_MaxLogfileSize  = 0;

        private FileInfo debugFile;
        private FileStream debugLog;
        private bool LogResponsesAsText = false;
        /// <summary>
        /// True after text-mode logIO has just written a line feed, so the next startLogIO or
        /// logTrace skips its own leading line terminator.
        /// </summary>
        private bool m_fWroteLF = false;
        /// <summary>
        /// Running byte count of the current file, kept by adding each write's precomputed size
        /// rather than asking the stream.
        /// </summary>
        long lCurrentFileSize = 0;
        /// <summary>
        /// Candidate paths split from a comma-containing logFile; ResolveLogFileNames consumes and
        /// then clears them.
        /// </summary>
        String[] LogFileNames;
        bool m_fNewOpen = true;
        bool m_fCodeTrace = false;

        public FileLogger(String aLogFile, bool unixLogFile, bool fCodeTrace, long MaxLogfileSize, string LogFormat, string sTimeBase)
            : base(sTimeBase)
        {
            this.logFile= aLogFile;
            this.unixLogFile= unixLogFile;
            m_MaxLogfileSize = MaxLogfileSize;
            this.logEnabled= true;
            debugFile = null;
            debugLog= null;
            m_fCodeTrace = fCodeTrace;
            lCurrentFileSize = 0;
            m_fNewOpen = true;
            this.lineTerm = (unixLogFile? unixLineTerm: winLineTerm);
            // Only the exact, case-sensitive string TEXT selects text output; any other value,
            // null included, gives the hex-escaped format.
            LogResponsesAsText = (LogFormat == "TEXT");
        }

        private String LogFileList
        {
            set
            {
                if( value == null)
                {
                    LogFileNames = null;
                }
                else
                {
                    try
                    {
                        // Consecutive separators give empty entries, e.g. "a.log, b.log" yields
                        // a.log, an empty string and b.log; ResolveLogFileNames skips the empty
                        // one.
                        LogFileNames = value.Split(',', ' ');
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Opens the first candidate that can be created for writing and leaves debugFile, debugLog
        /// and logFile pointing at it; any exception moves on to the next name. If none opens,
        /// debugFile and logFile become null and false is returned.
        /// </summary>
        bool ResolveLogFileNames()
        {
            bool fFoundOne = false;

            if (LogFileNames == null)
            {
                return fFoundOne;
            }

            foreach (string name in LogFileNames)
            {
                if (name != null && name.Length != 0)
                {
                    try
                    {
                        debugFile = new FileInfo(name);
                        debugLog = new FileStream(
                            debugFile.FullName,
                            FileMode.Create,
                            FileAccess.Write,
                            FileShare.Read);
                        // Replacing the list with one full path makes later open() calls, rollover
                        // reopens included, take the single-file branch.
                        logFile = debugFile.FullName;
                        fFoundOne = true;
                    }
                    catch (UnauthorizedAccessException) { continue; }
                    catch (ArgumentException) { continue; }
                    catch (DirectoryNotFoundException) { continue; }
                    catch (PathTooLongException) { continue; }
                    catch (IOException) { continue; }
                    catch (Exception) { continue; }
                    if (fFoundOne == true) break;
                }
            }

            if (fFoundOne == false)
            {
                debugFile = null;
                logFile = null;
            }

            LogFileNames = null;

            return fFoundOne;
        }

        /* The first call to open() writes a session header;
         * later calls reopen the log file without it.
         */
        public override void open()
        {
            if (m_fNewOpen == true && logFile.IndexOf(',') != -1)
            {
                LogFileList = logFile;
                if (ResolveLogFileNames() == false)
                {
                    CFConsole.Out.WriteLine("FileLogger - Failed to create a log file with a default file name");
                    return;
                }
                // debugLog is only assigned when a FileStream is created, so after a failed
                // resolve it stays as it was and the write methods' null checks stop output.
                lCurrentFileSize = debugLog.Length;
            }
            else
            {
                try
                {
                    debugFile = new FileInfo(logFile);

                    // FileMode.Create truncates an existing file, so each open, including the
                    // reopen after a rollover, starts an empty file and the length read back is
                    // zero.
                    debugLog= new FileStream(
                       debugFile.FullName,
                       FileMode.Create,
                       FileAccess.Write,
                       FileShare.Read);

                    lCurrentFileSize = debugLog.Length;
                }
                catch (Exception e)
                {
                    SupportClass.WriteStackTrace(e, CFConsole.Error);
                    // Leaves the logger inert, since each writer tests debugLog for null before
                    // writing.
                    debugLog = null;
                    return;
                }
            }

            if (m_fNewOpen == true)
            {
                // Totals the header bytes before writing so the size check covers the whole
                // header: four line terminators, two dash lines, the session line with the current
                // time and the file name line.
                int iNumberOfBytes = 0;
                iNumberOfBytes += lineTerm.Length;
                byte[] DashLine = System.Text.Encoding.ASCII.GetBytes("________________________________________________________");
                iNumberOfBytes += DashLine.Length;
                iNumberOfBytes += lineTerm.Length;
                byte[] LogHeader = System.Text.Encoding.ASCII.GetBytes("RFID Log: Begin new reader session " + System.DateTime.Now.ToString());
                iNumberOfBytes += LogHeader.Length;
                iNumberOfBytes += lineTerm.Length;
                iNumberOfBytes += DashLine.Length;
                iNumberOfBytes += lineTerm.Length;
                byte[] LogFileName = System.Text.Encoding.ASCII.GetBytes("Filename: " + logFile);
                iNumberOfBytes += LogFileName.Length;
                // open() is re-entered from backupIfNeeded, so m_fNewOpen is cleared first and the
                // header is written only once.
                m_fNewOpen = false;
                // A rollover here renames the just-created file to .old and reopens a new one, so
                // the header then follows the rollover banner in the new file.
                backupIfNeeded(iNumberOfBytes);
				debugLog.Write(lineTerm, 0, lineTerm.Length);
                debugLog.Write(DashLine, 0, DashLine.Length);
                debugLog.Write(lineTerm, 0, lineTerm.Length);
                debugLog.Write(LogHeader, 0, LogHeader.Length);
                debugLog.Write(lineTerm, 0, lineTerm.Length);
                debugLog.Write(DashLine, 0, DashLine.Length);
                debugLog.Write(lineTerm, 0, lineTerm.Length);
                debugLog.Write(LogFileName, 0, LogFileName.Length);
                // No terminator ends the header; the next startLogIO or logTrace supplies one
                // unless m_fWroteLF is set.
                lCurrentFileSize += iNumberOfBytes;

                // Stays cleared so rollover reopens write only the shorter rollover
                // banner.
                m_fNewOpen = false;
            }
        }

        /// <summary>
        /// Closes the stream under the lock and clears both references even when closing fails, so
        /// the writers and a later open() start from a null stream.
        /// </summary>
        public override void close()
        {
            if(debugLog != null)
            {
                lock(this)
                {
                    try
                    {
                        debugLog.Close();
                    }
                    catch(System.IO.IOException e)
                    {
                        SupportClass.WriteStackTrace(e, CFConsole.Error);
                    }
                }
            }
            debugLog = null;
            debugFile = null;
        }

        /// <summary>
        /// Runs the base disposal and then closes the file, both under the same lock the writers
        /// take.
        /// </summary>
        public override void Dispose()
        {
            lock(this)
            {
                base.Dispose();
                close();
            }
        }

		/* Writes as a debugging message, contained within a BRI message
		 */
		public override void logTrace(string traceMsg) 
		{
			// Logs at INFO severity, subject to the same threshold as the two-argument form.
			logTrace(traceMsg, LoggerOptions.TraceSeverityLevels.INFO);
        }
        /* Writes as a debugging message, contained within a BRI message
		 */
		public override void logTrace(string traceMsg, LoggerOptions.TraceSeverityLevels severity) 
		{
            // Messages below the TraceSeverity threshold, null or empty messages, and writes while
            // no stream is open are dropped without output.
            if (debugLog != null && severity >= TraceSeverity &&
                traceMsg != null && traceMsg.Length > 0)
            {
                lock(this)
                {
                    try
                    {

                        // Counts the optional leading terminator, timestamp, two-byte prefix and
                        // message before writing, so any rollover happens before the entry rather
                        // than inside it.
                        int iNumberOfBytes = 0;
                        if(!m_fWroteLF)
                        {
                            iNumberOfBytes += lineTerm.Length;
                        }
                        byte[] elapsedTimeBytes = System.Text.Encoding.ASCII.GetBytes(ElapsedTimeString);
                        iNumberOfBytes += elapsedTimeBytes.Length;
                        iNumberOfBytes += TracePrefixLength;
                        // ASCII encoding turns each non-ASCII character into one '?' byte, so the
                        // counted length matches the bytes written.
                        byte[] traceMsgBytes = System.Text.Encoding.ASCII.GetBytes(traceMsg);
                        iNumberOfBytes += traceMsgBytes.Length;
                        backupIfNeeded(iNumberOfBytes);
                        
                        if(!m_fWroteLF)
                        {
                            debugLog.Write(lineTerm, 0, lineTerm.Length);
                        }
                        debugLog.Write(elapsedTimeBytes, 0, elapsedTimeBytes.Length);
                        WriteTracePrefix(severity);
                        debugLog.Write(traceMsgBytes, 0, traceMsgBytes.Length);
                        // After a rollover lCurrentFileSize holds the banner length, so this adds
                        // the entry on top of it.
                        lCurrentFileSize += iNumberOfBytes;
                    }                
                    catch(System.IO.IOException e)
                    {
                        SupportClass.WriteStackTrace(e, CFConsole.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Begins a logged block on a new line, unless a logged line feed already ended the last
        /// one, with the elapsed time and a '&gt; ' or '&lt; ' marker; logIO then writes the bytes.
        /// </summary>
        public override void startLogIO(int dir)
		{
			lock(this)
			{
				if (debugLog == null) return;
				try
				{
                    int iNumberOfBytes = 0;
                    if(!m_fWroteLF)
                    {
                        iNumberOfBytes += lineTerm.Length;
                    }
                    byte[] elapsedTimeBytes = System.Text.Encoding.ASCII.GetBytes(ElapsedTimeString);
                    iNumberOfBytes += elapsedTimeBytes.Length;
                    // Any dir other than Logger.SEND is logged as received data.
                    byte[] sendRecvPrefix = ((dir == Logger.SEND)? sendPrefix: recvPrefix);
                    iNumberOfBytes += sendRecvPrefix.Length;
                    backupIfNeeded(iNumberOfBytes);
                    
                    if(!m_fWroteLF)
                    {
                        debugLog.Write(lineTerm, 0, lineTerm.Length);
                
                    }
                    debugLog.Write(elapsedTimeBytes, 0, elapsedTimeBytes.Length);
                    debugLog.Write(sendRecvPrefix, 0, sendRecvPrefix.Length);
                    lCurrentFileSize += iNumberOfBytes;
				}
				catch(System.IO.IOException e)
				{
					SupportClass.WriteStackTrace(e, CFConsole.Error);
				}
			}
		}

		/// <summary>
		/// Writes one upper-case hex digit, e.g. 11 becomes 'A' + 11 - 10, which is 'B'.
		/// </summary>
		private void logIOnibble(int nibble)
		{
			try
			{
				if (nibble < 10)
					debugLog.WriteByte((byte) ('0' + nibble));
				else
					debugLog.WriteByte((byte) ('A' + nibble - 10));
			}
			catch(System.IO.IOException e)
			{
				SupportClass.WriteStackTrace(e, CFConsole.Error);
			}
		}

		/* IOLogger must implement this method for logging a data traffic between host and reader
		 */
		public override void logIO(byte b)
		{
            
			// The lock is reentrant, so calls from logIO(byte[], ...) that already hold it do not
			// block.
			lock(this)
			{
				if (debugLog == null)
				{
					return;
				}
                try
                {
                    var numberOfBytes = 0;
                    // Text mode keeps printable ASCII and CR, records LF separately and drops
                    // every other byte without counting it.
                    if(LogResponsesAsText == true)
                     {
                         if (b >= ' ' && b <= 0x7E || '\r' == b)
                         {
                             numberOfBytes = 1;
                             backupIfNeeded(numberOfBytes);
                             debugLog.WriteByte(b);
                             m_fWroteLF = false;
                         }
                         else if ('\n' == b)
                         {
                             numberOfBytes = 1;
                             backupIfNeeded(numberOfBytes);
                             debugLog.WriteByte(b);
                             // Marks the line end so the next entry does not add a second
                             // terminator.
                             m_fWroteLF = true;
                         }
                     }
                     else
                     {
                         // Hex mode keeps printable ASCII as is and writes any other byte, CR and
                         // LF included, as four characters.
                         if (b < ' ' || b > 0x7E)
                         {
                             numberOfBytes = 4;
                             backupIfNeeded(numberOfBytes);
                             // E.g. 0x1B splits into 1 and 11 and is written as [1B].
                             int upperNibble = (b & 0xF0) >> 4;
                             int lowerNibble = (b & 0x0F);
                             debugLog.WriteByte(ASCII_LEFT);
                             logIOnibble(upperNibble);
                             logIOnibble(lowerNibble);
                             debugLog.WriteByte(ASCII_RIGHT);
                         }
                         else
                         {
                             numberOfBytes = 1;
                             backupIfNeeded(numberOfBytes);
                             debugLog.WriteByte(b);
                         }
                     }
                    // Zero for a dropped text-mode byte, which leaves the size count unchanged.
                    lCurrentFileSize += numberOfBytes;
                }
                catch(System.IO.IOException e)
                {
                    SupportClass.WriteStackTrace(e, CFConsole.Error);
                }
			}
		}

        /* IOLogger must implement this method for logging a data traffic between host and reader
		 */
		public override void logIO(byte[] data, int offset, int len, int dir)
		{
			// Holding the lock across the marker and every byte keeps entries from other threads
			// out of the middle of this block.
			lock (this)
			{
				startLogIO(dir);
				// The loop indexes data directly, so offset + len must stay within the array.
				for (int i = offset; i < offset + len; i++)
					logIO(data[i]);
				if (debugLog != null)
					try
					{
						// Flushes once per block rather than once per byte.
						debugLog.Flush();
					}
					catch(System.IO.IOException e)
					{
						SupportClass.WriteStackTrace(e, CFConsole.Error);
					}
			}
        }
        
        
        /* IOLogger must implement this method for logging a data traffic between host and reader
		 */
		public override void logIO(byte[] data, int dir)
		{
			logIO(data, 0, data.Length, dir);
		}

        /// <summary>
        /// Rolls over when the tracked size plus iNumBytesToWrite would pass m_MaxLogfileSize, e.g.
        /// size 995, limit 1000 and a 10-byte write give 1005. Any earlier .old file is deleted,
        /// the current file is closed and renamed to logFile plus .old, and open() creates a new
        /// file.
        /// </summary>
        private void backupIfNeeded(int iNumBytesToWrite)
        {
            if(lCurrentFileSize + iNumBytesToWrite > m_MaxLogfileSize)
            {
                FileInfo toPath = null;
                bool success = false;
                try
                {
                    toPath = new FileInfo(logFile + ".old");
                    try
                    {
                        if(toPath.Exists)
                        {
                           // Only one backup generation is kept.
                           toPath.Delete();
                        }
                        try
                        {
                            // The stream is closed before the file is moved.
                            debugLog.Close();
                            debugFile.MoveTo(toPath.FullName);
                            success = true;
                        }
                        catch(Exception e1)
                        {
                            SupportClass.WriteStackTrace(e1, CFConsole.Error);
                            CFConsole.Out.WriteLine("FileLogger - Failed to create the backup log file \"" + toPath.FullName + "\"");
                            CFConsole.Out.WriteLine("FileLogger - The original log file will be overwritten");
                        }
                    }
                    catch(Exception e2)
                    {
                        SupportClass.WriteStackTrace(e2, CFConsole.Error);
                        CFConsole.Out.WriteLine("FileLogger - Failed to delete existing backup log file \"" + toPath.FullName + "\"");
                        CFConsole.Out.WriteLine("FileLogger - No backup file is created, the original log file will be overwritten");
                    }
                }                
                catch(Exception e3)
                {
                    SupportClass.WriteStackTrace(e3, CFConsole.Error);
                }
                finally
                {
                    try
                    {
                        // Runs in finally so a new file is opened whether or not the rename
                        // worked; if it failed, FileMode.Create truncates the original file in
                        // place.
                        open();
                        // The banner naming the backup file is written only after a successful
                        // rename.
                        if(success && debugLog != null)
                        {
                            byte[] DashLine = System.Text.Encoding.ASCII.GetBytes("________________________________________________________");
                            debugLog.Write(DashLine, 0, DashLine.Length);
                            debugLog.Write(lineTerm, 0, lineTerm.Length);
                            byte[] LogHeader = System.Text.Encoding.ASCII.GetBytes("RFID Log: Rolling over log to " + toPath.FullName);
                            debugLog.Write(LogHeader, 0, LogHeader.Length);
                            debugLog.Write(lineTerm, 0, lineTerm.Length);
                            debugLog.Write(DashLine, 0, DashLine.Length);
                            debugLog.Write(lineTerm, 0, lineTerm.Length);
                            // Restarts the size count from the banner bytes now in the new file.
                            lCurrentFileSize = debugLog.Length;
                        }
                    }
                    catch(Exception e4)
                    {
                        SupportClass.WriteStackTrace(e4, CFConsole.Error);
                    }
                }
            }
        }

        /* Internal methods for writing trace messages
         */
        private Int32 TracePrefixLength
        {
            get{ return tracePrefix.Length; }
        }

        private void WriteTracePrefix(LoggerOptions.TraceSeverityLevels severity)
        {
            switch (severity)
            {
                case LoggerOptions.TraceSeverityLevels.WARNING:
                    tracePrefix[0] = (byte)'W';
                    break;
                case LoggerOptions.TraceSeverityLevels.ERROR:
                    tracePrefix[0] = (byte)'E';
                    break;
                case LoggerOptions.TraceSeverityLevels.DEBUG:
                    tracePrefix[0] = (byte)'D';
                    break;
                default:
                    tracePrefix[0] = (byte)'I';
                    break;
            }

            debugLog.Write(tracePrefix, 0, tracePrefix.Length);
        }

        /// <summary>
        /// The full path chosen from a name list, null if none could be opened, otherwise the path
        /// as given.
        /// </summary>
        public String Filename
        {
            get { return logFile; }
        }
    }
}
