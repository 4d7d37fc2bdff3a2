using System;
using System.IO;
using System.Text;
using System.Diagnostics;

namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// LogOptions provided a private class to determine the logging options to use for
	/// reader session BasicRFIDLogging over an application invocation of Intermec RFID readers.
	/// </summary>
	internal class LogOptions
	{

		#region (private) Private attributes and methods
        /// <summary>
        /// Class to hold the current string values of loglevel options in the system Registry, plus 
        /// provide interpretted logic to access default values should those items not be found in the registry
        /// </summary>
		internal class RegPaths
		{
			/// <summary>
			/// The Registry key that holds various system BRISessionLogging options for the system scope
			/// </summary>
			public const string LogOptionsRoot   = @"SOFTWARE\Intermec\IDL\Runtime\RFID\BRISessions";

			/// <summary>
			/// String that is value in the Registry key which holds various system BRISessionLogging options for the system scope
			/// </summary>
			public const string LogEnabled      = "LogEnable";

			/// <summary>
			/// String that is value in the Registry key which holds various system BRISessionLogging options for the system scope
			/// </summary>
			public const string LogType         = "LogType";

			/// <summary>
			/// String that is value in the Registry key which holds various system BRISessionLogging options for the system scope
			/// </summary>
			public const string LogFormat       = "LogFormat";

			/// <summary>
			/// String that is value in the Registry key which holds various system BRISessionLogging options for the system scope
			/// </summary>
			public const string LogFilePath     = "LogFileName";

			/// <summary>
			/// String that is value in the Registry key which holds various system BRISessionLogging options for the system scope
			/// </summary>
			public const string MaxFileSize     = "LogFileMaxSize";

			/// <summary>
			/// String that is value in the Registry key which holds various system BRISessionLogging options for the system scope
			/// </summary>
			public const string TimeBase        = "LogTimeBase";

			/// <summary>
			/// String that is value in the Registry key which holds various system BRISessionLogging options for the system scope
			/// </summary>
			public const string CodeTrace       = "Trace";

			/// <summary>
			/// String that is value in the Registry key which holds various system BRISessionLogging options for the system scope
			/// </summary>
			public const string SessionCount    = "MaxReaderSessionsToLog";

            /// <summary>
            /// String that is value in the Registry key which holds various system BRISessionLogging options for the system scope
            /// </summary>
			public const string IDEDebugConsole    = "IDEDebugConsole";                   


			/// <summary>
			/// String that is the Default value for the LogFilePath attribute
			/// </summary>
			public const string LogFilePathDefault = @".\";

			/// <summary>
			/// String that is the Default value for the LogFIle name
			/// </summary>
			public const string LogFileNameDefault = "RFIDLog";

			/// <summary>
			/// String that is the Default value for the LogFileExtension
			/// </summary>
			public const string LogFileExtDefault = ".txt";

			/// <summary>
			/// String that is the Default value for the LogEnabled attribute
			/// </summary>
			public const string LogEnabledDefault = "FALSE";

			/// <summary>
			/// String that is the Default value for the LogFormatt attribute
			/// </summary>
			public const string LogFormatDefault = "TEXT";

			/// <summary>
			/// String that is the Default value for the TimeBase attribute
			/// </summary>
			public const string TimeBaseDefault = "NONE";

			/// <summary>
			/// String that is the Default value for the LogFileMaximum Size attribute (128 K - 4 Flash sectors on RCE system)
			/// </summary>
			public const string MaxFileSizeDefault = "131072";

			/// <summary>
			/// String that is the Default value for the LogFileMinimum Size attribute (16 k, 1 Flash Sector on RCE systems)
			/// </summary>
			public const long MinFileSizeDefault = 1024 * 16;

			/// <summary>
			/// String that is the Default value for the LogFileMinimum Size attribute (16 k, 1 Flash Sector on RCE systems)
			/// </summary>
			public const string MinFileSizeDefaultString = "16384";

	    
			/// <summary>
			/// String that is the Default value for the LogType attribute
			/// </summary>
			public const string LogTypeDefault = "FILE";

			/// <summary>
			/// String that is the Default value for the CodeTrace attribute
			/// </summary>
			public const string CodeTraceDefault = "DISABLE";

			/// <summary>
			/// String that is the Default value for the NbrSessionFiles attribute
			/// </summary>
			public const string SessionCountDefault = "0";

	    
			/// <summary>
			/// String that is the Alt Default value for the NbrSessionFiles attribute
			/// -This is used on IDL RFID Logging option specification
			/// </summary>
			public const string AltSessionCountDefault = "20";

			/// <summary>
			/// String that is the Alt Default value for the LogEnabled attribute
			/// -This is used on IDL RFID Logging option specification
			/// </summary>
			public const string AltLogEnabledDefault = "TRUE";

			/// <summary>
			/// String that is the AltDefault value for the LogFormatt attribute
			/// -This is used on IDL RFID Logging option specification
			/// </summary>
			public const string AltLogFormatDefault = "TEXT";

			/// <summary>
			/// String that is the Alt Default value for the TimeBase attribute
			/// -This is used on IDL RFID Logging option specification
			/// </summary>
			public const string AltTimeBaseDefault = "MILLISECONDS";

			/// <summary>
			/// String that is the Alt Default value for the LogType attribute
			/// -This is used on IDL RFID Logging option specification
			/// </summary>
			public const string AltLogTypeDefault = "CONSOLE";

			/// <summary>
			/// String that is the Alt Default value for the CodeTrace attribute
			/// -This is used on IDL RFID Logging option specification
			/// </summary>
			public const string AltCodeTraceDefault = "ENABLE";
		}

        /// <summary>
        /// private method LogOptions, a shared private constructor to initialize a private class object
        /// </summary>	
		internal LogOptions(LogOptionsFromApp aOptions)
		{
			// All cached options start as null so the first property read triggers loading from
			// the app options or the registry.
			Flush();
			this.AppOptions = aOptions;
		}

        /// <summary>
        /// 	<para>Internal method - Flush, to flush the global logging options held by the internal LogOptions class</para>
        /// </summary>	
		public void Flush()
		{
			// Setting a field to null makes its next property read reload every setting, because
			// each getter reloads when its own field is null.
			sOptLogEnable    = null;
			sOptLogFilePath  = null;
			sOptLogFormat    = null;
			sOptTimeBase     = null;
			sOptMaxFileSize  = null;
			sOptLogType      = null;
			sOptSessionCount = null;
			sOptCodeTrace    = null;
		}



        /// <summary>
        /// ApplyAppSettings(), private method to apply Logging options from a Console or TextBox application (we will do an append of a chosen file name to n session numbers)
        /// </summary>	
        /// <returns> 
        /// 	<c>TRUE</c> if the operation succeeded.
        ///		<para>
        ///	    <c>FALSE</c> if the operation failed.
        ///		</para>
        /// </returns>
		private bool ApplyAppSettings(LogOptionsFromApp aOpts)
		{
			// this is a CF platform we must init things from the API caller
			if (aOpts != null)
			{
				// non-nullable by design for this platfrom, however there is the possibility of setting the logging paramater for filenames and such
				// through the apiOptions.
				sOptLogEnable = aOpts.LogEnable?"TRUE":"FALSE";
				// May be null or a comma list; CreateLogNamesList turns a single name into a
				// numbered list when a session count is set.
				sOptLogFilePath = aOpts.LogFilePath;

				sOptLogFormat = aOpts.ShowNonPrintableChars?"ASCII":"TEXT"; 
				sOptTimeBase = aOpts.TimeStampEnable?"TIMESTAMP":"NONE"; 

				sOptMaxFileSize = aOpts.MaxFileSize.ToString();
				// Ignored for normal end user (CF also does not understand of the other code trace), but for IDE deb;ug we want to create a console, not a file
                m_fEnableDebugConsole = aOpts.IDEConsoleEnable;
				// The IDE console flag also turns off file mode in ResolveDefaultSettings, which
				// then forces LogEnable to TRUE and LogType to CONSOLE.
				sOptLogType = m_fEnableDebugConsole?"CONSOLE":"FILE";

				// Return these to the 0 state, logging can possibly add more
				sOptSessionCount = "0";
				sOptCodeTrace    = "DISABLE";

				// check the Reserved options...apply any one offs
				try
				{
					if (aOpts.ReservedOptions != null)
					{
						// Reserved options are matched case-insensitively as substrings, so
						// "trace" anywhere in the text enables code trace.
						string ros = aOpts.ReservedOptions.ToUpper();
						if (ros.IndexOf("TRACE") != -1)
						{
							sOptCodeTrace = "ENABLE";
							// Marks trace as set by the app so QueryOptionsStore does not
							// overwrite it from the registry.
							this.fIgnoreRegCodeTrace = true;
						}

						if (ros.IndexOf("MILLISECONDS") != -1)
						{
							sOptTimeBase = "MILLISECONDS";
							this.fIgnoreRegTimeBase = true;
						}
					}
				}
				catch
				{
					// don't throw
				}

				// fetch from the platform Registry - some settings in the reegistry will stomp the ApiOptions
				// these are considered "external overloads
				QueryOptionsStore();
				return(true);
			}
			// False makes the calling getter fall back to QueryOptionsStore directly.
			return(false);
		}


        /// <summary>
        /// ResolveDefaultSettings(), private method try to resolve nulls and empty strings in settings by selecting a default value.
        /// This method tries to MAINTAIN those user settings honoring the system wide n Sessions in the registry and the
        /// application level options the user may set in his app start options....This method will clean out the messy null test all over the place and try
        /// to make all the settings fairly defined for other users of this class.
        /// </summary>	
        /// <param name="iDex">
        /// <c>iInt.</c> int to designate which option to update to default.
        /// </param>
        private void ResolveDefaultSettings(int iDex)
        {
            // This is necessary to supress initial CONSOLE output on Windows traditional platforms
            bool bEnableFileModeOnHD = true;

            try
            {
                // Index -1 resolves every setting; otherwise only the index from ResolveDex is
                // handled. The index 0 check here only chooses file mode versus console mode.
                if (-1 == iDex || iDex == 0)
                {
                    if (m_fEnableDebugConsole)
                        bEnableFileModeOnHD = false;
                }

                // NOTE: global number of session values are overridden by a called specified file
                if (-1 == iDex || iDex == 8)
                {
                    // An empty, missing or negative session count falls back to "0". A non-numeric
                    // string becomes 0 through SessionCountInt but the string itself is kept.
                    if (this.sOptSessionCount == null || (this.sOptSessionCount == "") ||
                        (this.SessionCountInt < Convert.ToUInt32(RegPaths.SessionCountDefault)))
                        this.sOptSessionCount = RegPaths.SessionCountDefault;
                    // The resolved count must be stored before the file-name step below, which
                    // reads m_SessionCount.
                    m_SessionCount = SessionCountInt;
                }

                // This runs after the session count on purpose; with -1 the order 8 then 1 makes
                // new names use the count just resolved.
                if (-1 == iDex || iDex == 1)
                {
                    // only the session count can modify the second of these
                    CreateLogNamesList(m_SessionCount);
                }

                if (-1 == iDex || iDex == 2)
                {
                    // attribute: LogEnabled
                    if (bEnableFileModeOnHD)
                    {
                        // Anything other than exactly "TRUE" or "FALSE" is replaced;
                        // fEnableFileModeByDefault is always false here, so the fallback is
                        // "FALSE".
                        if (sOptLogEnable == null ||
                            (sOptLogEnable != "TRUE" && sOptLogEnable != "FALSE" ))
                        {
                            if (fEnableFileModeByDefault)
                                sOptLogEnable = "TRUE";
                            else
                                sOptLogEnable = "FALSE";
                        }
                    }
                    else
                        sOptLogEnable = "TRUE";
                }

                if (-1 == iDex || iDex == 3)
                {
                    // attribute: LogFormat
                    if (sOptLogFormat == null ||
                       (sOptLogFormat != "ASCII" && sOptLogFormat != "TEXT"))
                    {
                        if (bEnableFileModeOnHD)
                            sOptLogFormat = RegPaths.LogFormatDefault;
                        else
                            sOptLogFormat = RegPaths.LogFormatDefault;
                    }
                }

                // In console mode an unknown time base becomes MILLISECONDS; in file mode it
                // becomes NONE.
                if (-1 == iDex || iDex == 4)
                {
                    // attribute: TimeBase
                    if (sOptTimeBase == null ||
                       (sOptTimeBase != "MILLISECONDS" && sOptTimeBase != "TIMESTAMP" && sOptTimeBase != "NONE"))
                    {
                        if (bEnableFileModeOnHD)
                            sOptTimeBase = RegPaths.TimeBaseDefault;
                        else
                            sOptTimeBase = RegPaths.AltTimeBaseDefault;

                    }
                }

                // Sizes under 16384 are raised to 16384, not to the 131072 default. A non-numeric
                // string reads as 131072 through MaxFileSizeLong and so is kept.
                if (-1 == iDex || iDex == 5)
                {
                    // attribute: MaxFileSize
                    if (sOptMaxFileSize == null ||
                       (sOptMaxFileSize == "") || (this.MaxFileSizeLong < RegPaths.MinFileSizeDefault))
                        sOptMaxFileSize = RegPaths.MinFileSizeDefaultString;
                }

                // In console mode LogType is always CONSOLE, whatever was stored.
                if (-1 == iDex || iDex == 6)
                {
                    // attribute: LogType
                    if (bEnableFileModeOnHD)
                    {
                        if (sOptLogType == null ||
                            (sOptLogType != "FILE" && sOptLogType != "CONSOLE"))
                            sOptLogType = RegPaths.LogTypeDefault;
                    }
                    else
                        sOptLogType = RegPaths.AltLogTypeDefault;
                }

                // Only empty or null trace values are replaced; any other string is kept, and only
                // "ENABLE" turns trace on.
                if (-1 == iDex || iDex == 7)
                {
                    // attribute: CodeTrace
                    if (sOptCodeTrace == null ||
                       (sOptCodeTrace == ""))
                    {
                        if (bEnableFileModeOnHD)
                            sOptCodeTrace = RegPaths.CodeTraceDefault;
                        else
                            sOptCodeTrace = RegPaths.AltCodeTraceDefault;
                    }
                }
            }
            catch
            {
                // probably an error of a trick string in the registry key (VERY BAD HANDS idea)

            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Attribute: CodeTrace - Turn CODETRACE on and off from this class to the programmer logging methods
        /// </summary>	
        /// <returns> 
        ///		<c>TRUE</c> if attribute's value is 'ENABLE'.
        ///		<para>
        ///	    <c>FALSE</c> otherwise.
        ///		</para>
        /// </returns>
        /// <remarks>
        /// <para>This is the top level attribute that enables code trace</para>
        /// </remarks>
        public bool CodeTrace
        {
            get
            {
                bool bRetVal = false;

                lock (this)
                {
                    // A null field triggers loading of every setting; the lock keeps the load from
                    // running twice across threads.
                    if (null == sOptCodeTrace && !ApplyAppSettings(AppOptions))
                        QueryOptionsStore();
                    if (sOptCodeTrace == "ENABLE")
                        bRetVal = true;
                }
                return bRetVal;
            }

            set
            {
                lock (this)
                {
                    sOptCodeTrace = (value) ? "ENABLE" : "DISABLE";
                }
            }
        }

        /// <summary>
        /// Attribute: LogType - Enable File or Console Logging
        /// </summary>	
        /// <returns> 
        ///		<c>FILE</c> or <c>CONSOLE</c>.
        /// </returns>
        /// <remarks>
        /// <para>This is the top level attribute that enables or disables CONSOLE or FILE actions for logging</para>
        /// </remarks>
        public string LogType
        {
            get
            {
                string sRetVal = null;

                lock (this)
                {
                    if (null == sOptLogType && !ApplyAppSettings(AppOptions))
                        QueryOptionsStore();
                    sRetVal = sOptLogType;
                }
                return sRetVal;
            }

            set
            {
                lock (this)
                {
                    sOptLogType = value;
                    // Setters resolve only their own setting, so a bad value is replaced right
                    // away with that setting's default.
                    ResolveDefaultSettings(ResolveDex.LOGTYPE);
                }
            }
        }


        /// <summary>
        /// Attribute: MaxFileSize - Max size that the log file will grow to before a new write results in automatic rollover prevention action.
        /// </summary>	
        /// <returns> 
        ///		<c>long</c> value of MaxFileSize if it has numeric content.
        ///		<para>
        ///	    <c>long defaultvalue</c> if it has not.
        ///		</para>
        /// </returns>
        public long MaxFileSizeLong
        {
            get
            {
                try
                {
                    // Re-enters MaxFileSize, which may load the options first; the lock on this is
                    // reentrant for the same thread.
                    return Convert.ToInt64(MaxFileSize);
                }
                catch
                {
                    return Convert.ToInt64(RegPaths.MaxFileSizeDefault);
                }
            }
        }

		/// <summary>
		/// Attribute: MaxFileSize - Max size that the log file will grow to before a new write results in automatic rollover prevention action.
		/// </summary>	
		/// <returns> 
		///		<c>string as numeric</c> if attribute's value is existent and has numeric content.
		///		<para>
		///	    <c>string defaultvalue</c> if attribute's value is not.
		///		</para>
		/// </returns>
		/// <remarks>
		/// <para>This is the top level attribute that should have only numeric content</para>
		/// </remarks>
        public string MaxFileSize
        {
            get
            {
                string sRetVal = null;

                lock (this)
                {
                    if (null == sOptMaxFileSize && !ApplyAppSettings(AppOptions))
                        QueryOptionsStore();
                    sRetVal = sOptMaxFileSize;
                }
                return sRetVal;
            }

            set
            {
                lock (this)
                {
                    sOptMaxFileSize = value;
                    ResolveDefaultSettings(ResolveDex.MAXFILESIZE);
                }
            }
        }


		/// <summary>
		/// Attribute: SessionCountInt  - Get the number of sessions files that are to be maintained in a debug from protocol
		/// </summary>	
		/// <remarks>
		/// <para>This is a semi-top level attribute that should have only numeric content.</para>
		/// </remarks>
        public int SessionCountInt
        {
            get
            {
                try
                {
                    return Convert.ToInt32(SessionCount);
                }
                catch
                {
                    // The session count default is "0", so an unreadable count means no numbered
                    // session files.
                    return Convert.ToInt32(RegPaths.SessionCountDefault);
                }
            }
        }


        /// <summary>
        /// Attribute: SessionCount - Get the number of sessions files that are to be maintained in a debug from protocol,
        ///     if the LogType is not CONSOLE
        /// </summary>	
        /// <returns> 
        ///		<c>string as numeric</c> if attribute's value is existent and has numeric content.
        ///		<para>
        ///	    <c>string defaultvalue</c> if attribute's value is not.
        ///		</para>
        /// </returns>
        /// <remarks>
        /// <para>This is a semi-top level attribute that should have only numeric content.</para>
        /// </remarks>
        private string SessionCount
        {
            get
            {
                string sRetVal = null;

                lock (this)
                {
                    if (null == sOptSessionCount && !ApplyAppSettings(AppOptions))
                        QueryOptionsStore();
                    sRetVal = sOptSessionCount;
                }
                return sRetVal;
            }

            set
            {
                lock (this)
                {
                    sOptSessionCount = value;
                    ResolveDefaultSettings(ResolveDex.SESSIONCOUNT);
                }
            }
        }

        /// <summary>
        /// The parameter is not used; the count comes from m_SessionCount, which
        /// ResolveDefaultSettings sets first.
        /// </summary>
        private void CreateLogNamesList(int SessionCount)
        {
            // only create a list if the number of writable files is non-zero
            if (m_SessionCount == 0)
                return;

            // Make up to SessionCount file names from the existing path: a simple
            // index is attached to the end of the file name, before the extension,
            // and the names are separated by commas.
            string file = null;
            string ext = null;
            // With no path set, names are built from .\RFIDLog and .txt; for a count of 2 this
            // gives ".\RFIDLog1.txt,.\RFIDLog2.txt,".
            if (sOptLogFilePath == null || (sOptLogFilePath == ""))
            {
                file = ".\\RFIDLog";
                ext  = ".txt";
                this.sOptLogFilePath = "";
            }
            else
            {
                // A path that already holds a comma is taken as a ready list and left as it is.
                if (sOptLogFilePath.IndexOf(',') == -1)
                {
                    // just one file is set, take that for everything
                    int istart = sOptLogFilePath.Length;
                    // Splits at the last dot after the last folder separator, so ".\log.txt" gives
                    // the base ".\log" and the extension ".txt".
                    int iidx = sOptLogFilePath.LastIndexOf('.');
                    if (iidx < sOptLogFilePath.LastIndexOfAny(new char[] { '\\', '/' }))
                        iidx = -1;
                    if (iidx == -1)
                        iidx = istart;
                    file = (iidx == 0)?"":sOptLogFilePath.Substring(0, iidx);
                    // A dot in the last position is dropped: "log." gives base "log" and no
                    // extension.
                    ext = (iidx + 1 < istart)?sOptLogFilePath.Substring(iidx, istart - iidx):"";
                    this.sOptLogFilePath = "";
                }
            }

            if (this.sOptLogFilePath.Length == 0)
            {
                for (int i = 1, until = m_SessionCount + 1; i < until; i++)
                {
                    // Every name, including the last, is followed by a comma, so the list always
                    // ends with a trailing comma.
                    this.sOptLogFilePath = this.sOptLogFilePath + file + i.ToString() + ext;
                    this.sOptLogFilePath = this.sOptLogFilePath + ',';
                }
            }
        }
        
        /// <summary>
        /// Attribute: IsTickEnabled - true if the TimeBase is MILLISECONDS
        /// </summary>
        public bool IsTickEnabled
        {
            get
            {
                // Comparison is case-sensitive; registry values are upper-cased when read, but
                // values set through the TimeBase setter are not.
                if ( "MILLISECONDS" != this.TimeBase )
                    return false;
                return true;
            }
        }


        /// <summary>
        /// Attribute: TimeBase - Set how time information is included in a log.
        /// </summary>	
        /// <returns>
        ///		<c>MILLISECONDS/TIMESTAMP/NONE</c>
        ///		<para>
        ///	    <c>string defaultvalue</c> by system/app.
        ///		</para>
        /// </returns>
        /// <remarks>
        /// <para>This is a top level attribute that should have only string constant TimeBase values</para>
        /// </remarks>
        public string TimeBase
        {
            get
            {
                string sRetVal = null;
                lock (this)
                {
                    if (sOptTimeBase == null && !ApplyAppSettings(AppOptions))
                        QueryOptionsStore();
                    sRetVal = sOptTimeBase;
                }
                return sRetVal;
            }

            set
            {
                lock (this)
                {
                    sOptTimeBase = value;
                    ResolveDefaultSettings(ResolveDex.TIMEBASE);
                }
            }
        }


        /// <summary>
        /// Attribute: LogEnabled - are we doing any logging to file at all
        /// </summary>	
        /// <returns> 
        ///		<c>TRUE</c> if attribute's value is 'TRUE'.
        ///		<para>
        ///	    <c>FALSE</c> if attribute's value is 'FALSE'.
        ///		</para>
        /// </returns>
        /// <remarks>
        /// <para>This is the first level attribute that controls all file loggging.  Note the system as a whole may
        ///  log to console, but if TRUE and LogFormat is set .ASCII or .TEXT one endpoint is a file</para>
        /// </remarks>
        public bool LogEnabled
        {
            get
            {
                string sRetVal = null;

                lock (this)
                {
                    if (null == sOptLogEnable && !ApplyAppSettings(AppOptions))
                        QueryOptionsStore();
                    sRetVal = sOptLogEnable;
                }
                // Throws if the field is still null, which can happen when the app options are set
                // but LogEnable is false and the registry is skipped.
                if (sRetVal.ToUpper() == "TRUE")
                    return true;
                return false;
            }

            set
            {
                lock (this)
                {
                    sOptLogEnable = (value) ? "TRUE" : "FALSE";
                    ResolveDefaultSettings(ResolveDex.LOGENABLE);
                }
            }
        }


        /// <summary>
        /// Attribute: LogFormat - How shold the file contents be maintained (eg. non-printable character disposition)
        /// </summary>	
        /// <returns> 
        ///		<c>ASCII</c> or <c>TEXT</c>.
        /// </returns>
        /// <remarks>
        /// <para>This is the top level attribute that sets the log format</para>
        /// </remarks>
        public string LogFormat
        {
            get
            {
                string sRetVal = null;

                lock (this)
                {
                    if (null == sOptLogFormat && !ApplyAppSettings(AppOptions))
                        QueryOptionsStore();
                    sRetVal = sOptLogFormat;
                }
                return sRetVal;
            }

            set
            {
                lock (this)
                {
                    // Throws on null; the value is upper-cased so the "ASCII"/"TEXT" check in
                    // ResolveDefaultSettings is case-insensitive.
                    sOptLogFormat = value.ToUpper();
                    ResolveDefaultSettings(ResolveDex.LOGFORMAT);
                }
            }
        }


		/// <summary>
		/// Attribute: LogFilePath - Where should Debugging output on this invocation go.
		/// </summary>	
		/// <returns> 
		///		<c>string</c> with the file path, or a comma separated list of session file paths.
		/// </returns>
		/// <remarks>
		/// <para>This is the top level attribute that sets a specific path to write debug data</para>
		/// </remarks>
        public string LogFilePath
        {
            get
            {
                string sRetVal = null;
                lock (this)
                {
                    if (sOptLogFilePath == null && !ApplyAppSettings(AppOptions))
                        QueryOptionsStore();
                    sRetVal = sOptLogFilePath;
                }
                return sRetVal;
            }

            set
            {
                lock (this)
                {
                    sOptLogFilePath = value;
                    ResolveDefaultSettings(ResolveDex.LOGFILEPATH);
                }
            }
        }

        #endregion

        #region Public methods
        /// <summary>
		/// A method to query the Platform for some or all Logging options.
		/// </summary>	
		/// <returns> 
		///		<c>TRUE</c> if the operation succeeded.
		///		<para>
		///	    <c>FALSE</c> if the operation failed.
		///		</para>
		/// </returns>
		/// <remarks>
		/// <para>This method is designed to be called any time for a resync with the persistent session state</para>
		/// </remarks>
		public bool QueryOptionsStore()
		{
            // When the app enables logging, only time base, trace and (without an app file path)
            // session count come from the registry.
            if (AppOptions != null && AppOptions.LogEnable)
            {
                try
                {
                    string str;
                    if (fIgnoreRegTimeBase == false)
                    {
                        str = MultiPlatformRegistry.GetString(MultiPlatformRegistry.RootKey.LocalMachine, RegPaths.LogOptionsRoot, RegPaths.TimeBase).ToUpper();
                        // An empty registry string leaves the app value in place; GetString never
                        // returns null, so the null test never succeeds.
                        if (str != null && str.Length > 0)
                            sOptTimeBase = str;
                    }

                    if (fIgnoreRegCodeTrace == false)
                    {
                        str = MultiPlatformRegistry.GetString(MultiPlatformRegistry.RootKey.LocalMachine, RegPaths.LogOptionsRoot, RegPaths.CodeTrace).ToUpper();
                        if (str != null && str.Length > 0)
                            sOptCodeTrace = str;
                    }

                    // Session count comes from the registry only when the app gave no file path; a
                    // missing value becomes 20 session files.
                    if (AppOptions.LogFilePath == null || AppOptions.LogFilePath.Length == 0)
                    {
                        sOptSessionCount = MultiPlatformRegistry.GetString(MultiPlatformRegistry.RootKey.LocalMachine, RegPaths.LogOptionsRoot, RegPaths.SessionCount);
                        if (sOptSessionCount == null || sOptSessionCount.Length == 0)
                            sOptSessionCount = RegPaths.AltSessionCountDefault;
                    }
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                // With app options whose LogEnable is false the registry is skipped entirely and
                // the options from ApplyAppSettings remain.
                if (AppOptions == null)  // do not read IDL options if we just have LogEnable set
                {
                    try
                    {
                        sOptTimeBase     = MultiPlatformRegistry.GetString(MultiPlatformRegistry.RootKey.LocalMachine, RegPaths.LogOptionsRoot, RegPaths.TimeBase).ToUpper();
                        sOptLogEnable    = MultiPlatformRegistry.GetString(MultiPlatformRegistry.RootKey.LocalMachine, RegPaths.LogOptionsRoot, RegPaths.LogEnabled).ToUpper();
                        sOptLogFormat    = MultiPlatformRegistry.GetString(MultiPlatformRegistry.RootKey.LocalMachine, RegPaths.LogOptionsRoot, RegPaths.LogFormat).ToUpper();
                        sOptLogFilePath  = MultiPlatformRegistry.GetString(MultiPlatformRegistry.RootKey.LocalMachine, RegPaths.LogOptionsRoot, RegPaths.LogFilePath);
                        sOptMaxFileSize  = MultiPlatformRegistry.GetString(MultiPlatformRegistry.RootKey.LocalMachine, RegPaths.LogOptionsRoot, RegPaths.MaxFileSize);
                        sOptCodeTrace    = MultiPlatformRegistry.GetString(MultiPlatformRegistry.RootKey.LocalMachine, RegPaths.LogOptionsRoot, RegPaths.CodeTrace).ToUpper();
                        sOptSessionCount = MultiPlatformRegistry.GetString(MultiPlatformRegistry.RootKey.LocalMachine, RegPaths.LogOptionsRoot, RegPaths.SessionCount);
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            // Every setting is resolved after loading, even when the registry was not read.
            ResolveDefaultSettings(ResolveDex.ALL);
			
			return true;
		}
		#endregion
	
		#region variables
		internal LogOptionsFromApp    AppOptions = null; // class to enable apps using options to set start options, sperate from IDL CF -free usage options
		/// <summary>
		/// Never set to true in this class, so the LogEnable fallback in file mode is always FALSE.
		/// </summary>
		private bool fEnableFileModeByDefault = false;   // class to enable or disable file mode usage by default
		private bool m_fEnableDebugConsole = false;      // class to enable IDE debug mode by default (don't use RAD for this)
		private bool fIgnoreRegTimeBase = false;
		private bool fIgnoreRegCodeTrace= false;
		/// <summary>
		/// Written by ResolveDefaultSettings and read by CreateLogNamesList; the two must run in
		/// that order.
		/// </summary>
		private int m_SessionCount = 0;                  // A temporary for helping generate session names
		#endregion
	
		#region Resolve defaults helpers
		/// <summary>
		/// Index values used by ResolveDefaultSettings; the numbers only need to match its
		/// branches, and 0 and 7 have no named constant.
		/// </summary>
		class ResolveDex
		{
			public const int ALL = -1;
			public const int LOGENABLE = 2;
			public const int LOGTYPE   = 6;
			public const int LOGFORMAT = 3;
			public const int LOGFILEPATH = 1;
			public const int MAXFILESIZE = 5;
			public const int SESSIONCOUNT = 8;
			public const int TIMEBASE = 4;
		}
		#endregion
		#region Option storage
		// These are the strings we have to access the logging and control options for this class instance
		private string sOptLogEnable;
		private string sOptLogFilePath;
		private string sOptLogFormat;
		private string sOptTimeBase;
		private string sOptMaxFileSize;
		private string sOptLogType;
		private string sOptCodeTrace;
		private string sOptSessionCount;
		#endregion

        #region Private classes

        /// <summary>
        /// Class to hold a subset of LoggingOptions, logging options that can be set from an Apps perspective.  Should be complete enough but not confusing..
        /// </summary>
        internal class LogOptionsFromApp
        {
            public bool LogEnable;
            public bool IDEConsoleEnable;
            public string LogFilePath;
            public bool ShowNonPrintableChars;
            public bool TimeStampEnable;
            public long MaxFileSize;
            public string ReservedOptions;

            // defaults/models for easy constructions by users..
            internal LogOptionsFromApp()
            {
                LogEnable = true;
                IDEConsoleEnable = false;
                LogFilePath = null;
                ShowNonPrintableChars = false;
                TimeStampEnable = false;
                // Starts at 131072, which ApplyAppSettings converts back into the string option.
                MaxFileSize = Convert.ToInt64(RegPaths.MaxFileSizeDefault);
                ReservedOptions = null;
            }
        }

        #endregion
	}
}
