/*
 * Defines a logging API whose base class discards everything, plus a file-backed logger that
 * writes severity-filtered trace lines and per-byte dumps of sent and received data, renaming the
 * file to "<name>.old" once a size limit would be exceeded. The time prefix on each entry comes
 * from static flags and a static TimeBase that all loggers share, so the most recently constructed
 * timed logger sets the prefix style for every instance. open must succeed before anything is
 * written; while the stream is null, trace and I/O calls write nothing. Every FileLogger write
 * first totals its byte count, passes it to backupIfNeeded (which may close, rename and reopen the
 * file through open), then writes and adds that count to the running size.
 */
using System;
using System.Text;

namespace Intermec.DataCollection.RFID
{
    #region Logger
    /// <summary>
    /// Base logger: every logging method is empty, so an instance made with the parameterless
    /// constructor accepts all calls and writes nothing.
    /// </summary>
    internal class Logger
    {
        public Logger()
        {
            logEnabled = false;
        }

        /// <summary>
        /// Sets the static prefix flags from sTimeBase. "MILLISECONDS" selects elapsed ticks,
        /// "TIMESTAMP" selects wall-clock time, and any other value clears both, so
        /// ElapsedTimeString becomes empty for every logger, not only this one.
        /// </summary>
        public Logger(string sTimeBase)
        {
            logEnabled = true;
            this.sTimeBase = sTimeBase;
            s_fOptTimeStamp = IsTimeStampEnabled;
            s_fOptTick = IsTickEnabled;

            if (s_fOptTick)
            {
                //
                // When enabled, the TimeBase object
                // must be instantiated on the main application
                // thread which is the same as Logger class thread
                // due to the mechanics of the TimeBase object which
                // track elapse time.
                //
                try
                {
                    // The TimeBase is static, so an existing instance from an earlier logger is
                    // disposed before being replaced.
                    if (cfTicks != null)
                    {
                        cfTicks.Dispose();
                    }
                    cfTicks = new TimeBase();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Disposes the shared static TimeBase, so afterwards every logger in tick mode reports an
        /// elapsed time of 0.
        /// </summary>
        public virtual void Dispose()
        {
            try
            {
                if (cfTicks != null)
                {
                    cfTicks.Dispose();
                    cfTicks = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the prefix for each log entry. Timestamp mode is checked first and wins if both
        /// flags are set. Tick mode formats milliseconds with a colon and space, e.g. 1500 ms gives
        /// "1500: ". The timestamp form has no separator, and the empty string is returned when
        /// neither flag is set.
        /// </summary>
        public static string ElapsedTimeString
        {
            get 
            {
                if (s_fOptTimeStamp)
                {
                    return DateTime.Now.ToString();
                }
                else if (s_fOptTick)
                {
                    long lMilliseconds = 0;

                    //
                    // If the TimeBase object does not exist,
                    // then the default elapsed time is 0.
                    //
                    if (cfTicks != null)
                    {
                        lMilliseconds = cfTicks.Milliseconds;
                    }
                    return String.Format("{0}: ", lMilliseconds);
                }
                else
                {
                    return NullString;
                }
            }
        }

        #region Helper methods

        #region Timestamp & TimeBase
        protected bool IsTickEnabled
        {
            get
            {
                // Exact, case-sensitive match, so "milliseconds" does not enable ticks.
                return ("MILLISECONDS" == sTimeBase) 
                    ? true : false;   
            }
        }

        protected bool IsTimeStampEnabled
        {
            get
            {
                return ("TIMESTAMP" == sTimeBase) 
                    ? true : false;
            }
        }
        #endregion

        #endregion

        #region Standard Logging API

        /// <summary>
        /// Threshold used by FileLogger.logTrace: a message is written only when its severity
        /// compares greater than or equal to this value. It defaults to ERROR.
        /// </summary>
        public virtual BasicBRIReader.LoggerOptions.TraceSeverityLevels TraceSeverity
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
        virtual public void open() 
        {
        }
        virtual public void close()
        {
        }
        virtual public void logTrace(string traceMsg) 
        {
        }
        virtual public void logTrace(string traceMsg, BasicBRIReader.LoggerOptions.TraceSeverityLevels severity) 
        { 
        }
        virtual public void startLogIO(int dir)
        {
        }
        virtual public void logIO(byte b) 
        {
        }
        virtual public void logIO(byte[] data, int offset, int len, int dir) 
        {
        }
        virtual public void logIO(byte[] data, int dir)
        {
        }

        #endregion

        #region Fields

        /// <summary>
        /// Direction codes for startLogIO and logIO: only DIR_SEND selects the "&gt; " prefix;
        /// every other value, DIR_RECV included, gets "&lt; ".
        /// </summary>
        public const int DIR_RECV = 1;
        public const int DIR_SEND = 2;

        private static TimeBase cfTicks = null;

        protected internal bool logEnabled;
        /// <summary>
        /// Both flags start true, so until a Logger(string) constructor runs, ElapsedTimeString
        /// returns DateTime.Now.
        /// </summary>
        public static bool s_fOptTimeStamp = true;
        public static bool s_fOptTick = true;

        private string sTimeBase = "";
        
        private static string NullString = "";

        private const BasicBRIReader.LoggerOptions.TraceSeverityLevels
            DEFAULT_TRACE_SEVERITY = BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR;
        protected BasicBRIReader.LoggerOptions.TraceSeverityLevels m_TraceSeverity = DEFAULT_TRACE_SEVERITY;        

        #endregion

    }
    #endregion

    #region FileLogger
    /// <summary>
    /// Writes log output to a file opened for appending. It tracks the file size itself and renames
    /// the file to a backup when the next write would exceed m_MaxLogfileSize.
    /// </summary>
    internal class FileLogger : Logger
    {
        /// <summary>
        /// LogFormat "TEXT" (exact match) logs received bytes as raw text; any other value logs
        /// non-printable bytes as bracketed hex.
        /// </summary>
        public FileLogger(string aLogFile, bool unixLogFile, 
            bool fCodeTrace, long MaxLogfileSize, string LogFormat,
            string sTimeBase)
            : base(sTimeBase)
        {
            logFile = aLogFile;
            this.unixLogFile = unixLogFile;
            m_MaxLogfileSize = MaxLogfileSize;
            logEnabled = true;
            m_fCodeTrace = fCodeTrace;
            // Running size starts at 0 and is replaced by the real file length when open runs, so
            // existing content in an appended file counts toward the limit.
            lCurrentFileSize = 0;
            m_fNewOpen = true;
            lineTerm = (this.unixLogFile ? unixLineTerm : winLineTerm);
            LogResponsesAsText = ("TEXT" == LogFormat) ? true : false;
        }

        /// <summary>
        /// On the first call only, a name containing commas is treated as a list of candidates.
        /// Later calls, including the reopen inside backupIfNeeded, open logFile directly and skip
        /// the session header.
        /// </summary>
        override public void open()
        {
            // If log file name contains multiple comma separated names,
            // then resolve number of names which are open-able.
 
            if (m_fNewOpen && -1 != logFile.IndexOf(','))
            {
                LogFileList = logFile;
                // If no candidate opens, debugLog stays null and open returns without throwing, so
                // later logging calls write nothing.
                if (false == ResolveLogFileNames())
                {
                    CFConsole.Out.WriteLine(
                        "FileLogger - Failed to create a log file with a default file name");
                    return;
                }

                lCurrentFileSize = debugLog.Length;
            }
            else
            {
                try
                {
                    debugFile = new System.IO.FileInfo(logFile);
                    // Append mode keeps the earlier contents; FileShare.Read lets other processes
                    // read the log while it is open.
                    debugLog = new System.IO.FileStream(debugFile.FullName, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.Read);
                    lCurrentFileSize = debugLog.Length;
                }
                catch (Exception e)
                {
                    SupportClass.WriteStackTrace(e, CFConsole.Error);
                    debugLog = null;
                    // A single file name that cannot be opened is reported as a
                    // BasicReaderException with BEX_IO_EXCEPTION, unlike the list path, which
                    // fails quietly.
                    throw new BasicReaderException(e.Message, BasicReaderException.BEX_IO_EXCEPTION);
                }
            }

            // Session header: a line break, a line of dashes, "Begin new reader session" with the
            // current time, dashes again, then "Filename:" and the path. It has no trailing
            // terminator because the next entry starts with one.
            if (m_fNewOpen)
            {
                int iBytesNeeded = 0;

                iBytesNeeded += lineTerm.Length;
                byte[] _lineOfDashes = Encoding.ASCII.GetBytes(lineOfDashes);
                iBytesNeeded += _lineOfDashes.Length;
                iBytesNeeded += lineTerm.Length;
                byte[] _openLine = Encoding.ASCII.GetBytes(openLine + DateTime.Now.ToString());
                iBytesNeeded += _openLine.Length;
                iBytesNeeded += lineTerm.Length;
                iBytesNeeded += _lineOfDashes.Length;
                iBytesNeeded += lineTerm.Length;
                byte[] _openLine2 = Encoding.ASCII.GetBytes(openLine2 + logFile);
                iBytesNeeded += _openLine2.Length;
                // Cleared before backupIfNeeded because that method calls open again. With the
                // flag already false, the nested call only reopens the file and does not write a
                // second header.
                m_fNewOpen = false;
                backupIfNeeded(iBytesNeeded);
                debugLog.Write(lineTerm, 0, lineTerm.Length);
                debugLog.Write(_lineOfDashes, 0, _lineOfDashes.Length);
                debugLog.Write(lineTerm, 0, lineTerm.Length);
                debugLog.Write(_openLine, 0, _openLine.Length);
                debugLog.Write(lineTerm, 0, lineTerm.Length);
                debugLog.Write(_lineOfDashes, 0, _lineOfDashes.Length);
                debugLog.Write(lineTerm, 0, lineTerm.Length);
                debugLog.Write(_openLine2, 0, _openLine2.Length);
                // If a rollover happened, backupIfNeeded has already set the size to the new
                // file's length, so the header bytes are added on top of that.
                lCurrentFileSize += iBytesNeeded;
            }
        }
        /// <summary>
        /// Safe to call more than once. Nulling debugLog makes every later write call skip its
        /// output.
        /// </summary>
        override public void close()
        {
            if (debugLog != null)
            {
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
            debugLog = null;
            debugFile = null;
        }
        /// <summary>
        /// base.Dispose also disposes the TimeBase shared by all loggers.
        /// </summary>
        override public void Dispose()
        {
            lock (this)
            {
                base.Dispose();
                close();
            }
        }
        /// <summary>
        /// Logs at INFO, so the message is written only if INFO is not below the current
        /// TraceSeverity threshold.
        /// </summary>
        override public void logTrace(string traceMsg)
        {
            logTrace(traceMsg, 
                BasicBRIReader.LoggerOptions.TraceSeverityLevels.INFO);
        }
        override public void logTrace(string traceMsg, 
            BasicBRIReader.LoggerOptions.TraceSeverityLevels severity)
        {
            // Null or empty messages and messages below the threshold are dropped without touching
            // the file.
            if (debugLog != null 
                && severity >= TraceSeverity
                && traceMsg != null && traceMsg.Length > 0)
            {
                lock (this)
                {
                    try
                    {
                        int iBytesNeeded = 0;

                        // An entry begins with its line terminator rather than ending with one.
                        // The terminator is skipped when the last byte dumped in text mode was an
                        // LF, so no blank line appears.
                        if (!m_fWroteLF)
                            iBytesNeeded += lineTerm.Length;

                        byte[] bTimeStamp
                            = Encoding.ASCII.GetBytes(ElapsedTimeString);                        
                        iBytesNeeded += bTimeStamp.Length;

                        iBytesNeeded += TracePrefixLength;

                        byte[] _traceMsg = Encoding.ASCII.GetBytes(traceMsg);
                        iBytesNeeded += _traceMsg.Length;

                        // Checked before any byte is written, so a whole entry lands in one file
                        // even when a rollover happens. In tick mode at 250 ms, a WARNING "low
                        // power" produces "<term>250: W low power".
                        backupIfNeeded(iBytesNeeded);

                        if (!m_fWroteLF)
                            debugLog.Write(lineTerm, 0, lineTerm.Length);
                        debugLog.Write(bTimeStamp, 0, bTimeStamp.Length);

                        WriteTracePrefix(severity);
                        debugLog.Write(_traceMsg, 0, _traceMsg.Length);
                        m_fWroteLF = false;

                        lCurrentFileSize += iBytesNeeded;
                    }
                    catch (System.IO.IOException e)
                    {
                        SupportClass.WriteStackTrace(e, CFConsole.Error);
                    }
                }
            }
        }
        /// <summary>
        /// Starts a data-dump line: a terminator (unless an LF was just written), the time prefix,
        /// then "&gt; " for sends or "&lt; " for everything else.
        /// </summary>
        override public void startLogIO(int dir)
        {
            lock (this)
            {
                if (debugLog == null)
                    return;

                try
                {
                    int iBytesNeeded = 0;

                    if (!m_fWroteLF)
                        iBytesNeeded += lineTerm.Length;

                    byte[] bTimeStamp
                        = Encoding.ASCII.GetBytes(ElapsedTimeString);
                    iBytesNeeded += bTimeStamp.Length + (dir == DIR_SEND ? sendPrefix.Length : recvPrefix.Length);

                    backupIfNeeded(iBytesNeeded);

                    if (!m_fWroteLF)
                        debugLog.Write(lineTerm, 0, lineTerm.Length);
                    debugLog.Write(bTimeStamp, 0, bTimeStamp.Length);

                    debugLog.Write((dir == DIR_SEND ? sendPrefix : recvPrefix), 0, (dir == DIR_SEND ? sendPrefix.Length : recvPrefix.Length));                    

                    lCurrentFileSize += iBytesNeeded;
                }
                catch (System.IO.IOException e)
                {
                    SupportClass.WriteStackTrace(e, CFConsole.Error);
                }
            }
        }
        /// <summary>
        /// Converts a value from 0 to 15 into an uppercase hex digit: 0–9 add 0x30 to give '0'–'9',
        /// and 10–15 add 0x37 to give 'A'–'F' (10 + 0x37 = 0x41 = 'A').
        /// </summary>
        private void logIOnibble(int nibble)
        {
            try
            {
                if (nibble < 10)
                    debugLog.WriteByte((byte)(nibble + 0x30));
                else
                    debugLog.WriteByte((byte)(nibble + 0x37));
            }
            catch (System.IO.IOException e)
            {
                SupportClass.WriteStackTrace(e, CFConsole.Error);
            }
        }
        /// <summary>
        /// Text mode keeps printable bytes and CR, writes LF and records it, and drops every other
        /// byte with a byte count of 0. Hex mode writes printable bytes as they are and each other
        /// byte as four characters.
        /// </summary>
        override public void logIO(byte b)
        {
            lock (this)
            {
                if (debugLog == null)
                    return;

                try
                {
                    int iBytesNeeded = 0;
                    if (LogResponsesAsText)
                    {
                        if ((b >= 32 && b <= 126) ||  // They're in the printable range
                            (0x0D == b))		      // (use CR as marker for end of
                        // response packet)
                        {
                            iBytesNeeded = 1;
                            backupIfNeeded(iBytesNeeded);
                            debugLog.WriteByte(b);
                            m_fWroteLF = false;
                        }
                        else if (0x0A == b)
                        {
                            //
                            // Log the LF directly in the file
                            // and set the m_fWroteLF flag so the initial
                            // prefix code in subsequent "startLogIO" method calls
                            // will not add multiple LF's.
                            //
                            iBytesNeeded = 1;
                            backupIfNeeded(iBytesNeeded);
                            debugLog.WriteByte(b);
                            m_fWroteLF = true;
                        }
                    }
                    else
                    {
                        if (b < 32 || b > 126)
                        {
                        // Data not in the printable range
                        // is logged as hex
                        
                        iBytesNeeded = 4;
                        backupIfNeeded(iBytesNeeded);

                        // Example: 0x1B splits into hi 1 and low 11 and is written as "[1B]"; a LF
                        // (0x0A) becomes "[0A]".
                        int hi = (b & 0xF0) >> 4;
                        int low = (b & 0x0F);

                        debugLog.WriteByte(ASCII_LEFT);
                        logIOnibble(hi);
                        logIOnibble(low);
                        debugLog.WriteByte(ASCII_RIGHT);
                    }
                    else
                    {
                        iBytesNeeded = 1;
                        backupIfNeeded(iBytesNeeded);
                        debugLog.WriteByte(b);
                    }
                    }

                    // Added after the writes; iBytesNeeded stays 0 for bytes that text mode drops,
                    // so the size does not grow.
                    lCurrentFileSize += iBytesNeeded;
                }
                catch (System.IO.IOException e)
                {
                    SupportClass.WriteStackTrace(e, CFConsole.Error);
                }
            }
        }
        /// <summary>
        /// Dumps one packet as a single line: a prefix, each byte from offset to offset+len-1, then
        /// a flush. The lock is re-entrant, so the nested startLogIO and logIO calls, which lock
        /// the same object, do not block.
        /// </summary>
        override public void logIO(byte[] data, int offset, int len, int dir)
        {
            lock (this)
            {
                startLogIO(dir);

                for (int i = offset; i < offset + len; i++)
                {
                    logIO(data[i]);
                }

                if (debugLog != null)
                {
                    try
                    {
                        debugLog.Flush();
                    }
                    catch (System.IO.IOException e)
                    {
                        SupportClass.WriteStackTrace(e, CFConsole.Error);
                    }
                }
            }
        }
        /// <summary>
        /// Dumps the whole array.
        /// </summary>
        override public void logIO(byte[] data, int dir)
        {
            logIO(data, 0, data.Length, dir);
        }

        /// <summary>
        /// After a comma-separated list is resolved, this holds the full path of the file that
        /// opened, or null if none did.
        /// </summary>
        public string Filename
        {
            get
            {
                return logFile;
            }
        }

        #region Private methods
        /// <summary>
        /// Rolls the log over when the next write would pass the limit. For example, with a limit
        /// of 1000, a current size of 990 and 20 bytes needed, 1010 &gt; 1000, so it rolls over. An
        /// existing "&lt;name&gt;.old" is deleted, the current file is closed and renamed to it,
        /// and open is called to start a fresh file. A single entry larger than the limit causes a
        /// rollover on every write and is still written whole.
        /// </summary>
        private void backupIfNeeded(int iNumBytesToWrite)
        {
            if (lCurrentFileSize + iNumBytesToWrite <= m_MaxLogfileSize)
                return;

            System.IO.FileInfo oldDebugFile = null;
            bool _fNeedsOpen = false;

            try
            {
                oldDebugFile = new System.IO.FileInfo(logFile + ".old");

                try
                {
                    if (oldDebugFile.Exists)
                        oldDebugFile.Delete();

                    try
                    {
                        debugLog.Close();
                        debugFile.MoveTo(oldDebugFile.FullName);
                        _fNeedsOpen = true;
                    }
                    catch (Exception e)
                    {
                        SupportClass.WriteStackTrace(e, CFConsole.Error);
                        CFConsole.Out.WriteLine(
                            "FileLogger - Failed to create the backup log file \""
                            + oldDebugFile.FullName + "\"");
                        CFConsole.Out.WriteLine(
                            "FileLogger - The original log file will be overwritten");
                    }
                }
                catch (Exception e)
                {
                    SupportClass.WriteStackTrace(e, CFConsole.Error);
                    CFConsole.Out.WriteLine(
                        "FileLogger - Failed to delete existing backup log file \""
                        + oldDebugFile.FullName + "\"");
                    CFConsole.Out.WriteLine(
                        "FileLogger - No backup file is created, the original log file will be overwritten");
                }
            }
            catch (Exception e)
            {
                SupportClass.WriteStackTrace(e, CFConsole.Error);
            }
            finally
            {
                try
                {
                    // Runs whether or not the rename worked. Because m_fNewOpen is already false
                    // here, open only reopens logFile in append mode and resets the size from its
                    // length.
                    this.open();
                    // The rollover banner naming the backup file is written only when the rename
                    // succeeded.
                    if (_fNeedsOpen && debugLog != null)
                    {
                        byte[] _lineOfDashes = Encoding.ASCII.GetBytes(lineOfDashes);
                        debugLog.Write(_lineOfDashes, 0, _lineOfDashes.Length);
                        debugLog.Write(lineTerm, 0, lineTerm.Length);
                        
                        byte[] _rollOverLine = Encoding.ASCII.GetBytes(rollOverLine + oldDebugFile.FullName);
                        debugLog.Write(_rollOverLine, 0, _rollOverLine.Length);
                        debugLog.Write(lineTerm, 0, lineTerm.Length);
                        debugLog.Write(_lineOfDashes, 0, _lineOfDashes.Length);
                        debugLog.Write(lineTerm, 0, lineTerm.Length);

                        // Reset to the real length so that it includes the banner; the caller then
                        // adds its own pending byte count.
                        lCurrentFileSize = debugLog.Length;
                    }
                }
                catch(Exception e)
                {
                    SupportClass.WriteStackTrace(e, CFConsole.Error);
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
        /// <summary>
        /// Overwrites the first byte of the shared two-byte tracePrefix buffer and keeps the space
        /// after it. Callers hold the lock, so concurrent traces cannot interleave their letters.
        /// INFO and any unlisted level map to 'I'.
        /// </summary>
        private void WriteTracePrefix(
            BasicBRIReader.LoggerOptions.TraceSeverityLevels severity)
        {
            BasicBRIReader.LoggerOptions.TraceSeverityLevels sev = severity;
            switch (sev)
            {
                case BasicBRIReader.LoggerOptions.TraceSeverityLevels.WARNING:
                    tracePrefix[0] = (byte) 'W';
                    break;
                case BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR:
                    tracePrefix[0] = (byte) 'E';
                    break;
                case BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG:
                    tracePrefix[0] = (byte) 'D';
                    break;
                default:
                    tracePrefix[0] = (byte) 'I';
                    break;
            }
            debugLog.Write(tracePrefix, 0, tracePrefix.Length);
        }
        #endregion
        #region Log-File-Name Resolution Code
        /// <summary>
        /// Splits on both commas and spaces, so "a.log, b.log" yields "a.log", "" and "b.log".
        /// Empty entries are skipped later, and a path containing a space is split into separate
        /// candidates.
        /// </summary>
        string LogFileList 
        {
            set
            {
                if (null == value)
                {
                    LogFileNames = null;
                    return;
                }

                try
                {
                    LogFileNames = value.Split(new char[] { ',', ' '});
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Tries the candidates in order and keeps the first one that opens for appending,
        /// replacing logFile with its full path. Any exception simply moves on to the next name. If
        /// none open, debugFile and logFile are set to null and false is returned.
        /// </summary>
        bool ResolveLogFileNames()
        {
            bool fCreated = false;

            if (null == LogFileNames)
            {
                return fCreated;
            }

            foreach (string logFileElement in LogFileNames)
            {
                if (null == logFileElement || 0 == logFileElement.Length)
                {
                    continue;
                }

                try
                {
                    debugFile = new System.IO.FileInfo(logFileElement);
                    debugLog = new System.IO.FileStream(debugFile.FullName, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.Read);
                    logFile = debugFile.FullName;
                    fCreated = true;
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
                catch (Exception)
                {
                    continue;
                }

                if (fCreated)
                {
                    break;
                }
            }

            if (!fCreated)
            {
                debugFile = null;
                logFile = null;
            }

            // The candidate list is used once and then discarded, whatever the outcome.
            LogFileNames = null;

            return fCreated;
        }
        #endregion

        #region Fields
        // Used to map unreadable characters to hex notation
        public static readonly byte ASCII_LEFT = (byte) '[';
        public static readonly byte ASCII_RIGHT = (byte) ']';

        /// <summary>
        /// lineTerm is set to one of these in the constructor and prefixes every trace and dump
        /// line.
        /// </summary>
        private byte[] winLineTerm = { 0x0D, 0x0A };
        private byte[] unixLineTerm = { 0x0A };

        private byte[] sendPrefix = { 0x3E, 0x20 }; // > LogFile      
        private byte[] recvPrefix = { 0x3C, 0x20 }; // < LogFile

        /// <summary>
        /// Only the first byte changes per call, in WriteTracePrefix; its length of 2 is what
        /// TracePrefixLength reports for size accounting.
        /// </summary>
        private byte[] tracePrefix = { 0x45, 0x20 }; // E Error Log Prefix

        private const string lineOfDashes = "________________________________________________________";
        private const string openLine = "RFID Log: Begin new reader session ";
        private const string openLine2 = "Filename: ";
        private const string rollOverLine = "RFID Log: Rolling over log to ";

        private string logFile;
        private bool unixLogFile;
        private long m_MaxLogfileSize;
        private byte[] lineTerm;
        private System.IO.FileInfo debugFile;
        private System.IO.FileStream debugLog;
        private bool LogResponsesAsText;
        /// <summary>
        /// Set when text mode writes an LF and cleared by the next trace or printable byte, so the
        /// next line does not add a second terminator.
        /// </summary>
        private bool m_fWroteLF;
        private bool m_fNewOpen = true;
        bool m_fCodeTrace;
        /// <summary>
        /// Kept by adding each write's computed byte count instead of querying the stream; it is
        /// synchronised with the file length on open and after a rollover.
        /// </summary>
        long lCurrentFileSize;
        
        string[] LogFileNames;

        #endregion
    }
    #endregion
}
