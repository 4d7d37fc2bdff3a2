using Intermec.DataCollection.RFID;

namespace Intermec.DataCollection.RFID
{
  /// <summary>
  /// Lazily resolved logging settings. Each option is kept as an upper-case string, and null means
  /// not yet resolved. The first getter that finds its field null loads the options from the
  /// application settings or the registry. Getters and setters lock on this instance.
  /// </summary>
  internal class LogOptions
  {
    // LogOptionsFromApp - Logging options from the application level
    internal LogOptionsFromApp AppOptions = null;

    private string  sOptLogEnable       = null;
    private string  sOptLogFilePath     = null;
    private string  sOptLogFormat       = null;
    private string  sOptTimeBase        = null;
    private string  sOptMaxFileSize     = null;
    private string  sOptLogType         = null;
    private string  sOptCodeTrace       = null;
    private string  sOptSessionCount    = null;

    /// <summary>
    /// Never set in the shown code, so the first-time LogEnable fallback is always
    /// LogEnabledDefault.
    /// </summary>
    private bool    fEnableFileModeByDefault = false;
    private bool    m_fEnableDebugConsole    = false;
    private bool    fIgnoreRegTimeBase       = false;
    private bool    fIgnoreRegCodeTrace      = false;

    private int     m_SessionCount           = 0;

    internal LogOptions(LogOptionsFromApp aOptions)
    {
      // Clears the cached strings so the first property read triggers the load.
      Flush();
      AppOptions = aOptions;
    }

    public void Flush()
    {
       sOptLogEnable      = null;
       sOptLogFilePath    = null;
       sOptLogFormat      = null;
       sOptTimeBase       = null;
       sOptMaxFileSize    = null;
       sOptLogType        = null;
       sOptSessionCount   = null;
       sOptCodeTrace      = null;
    }

    /// <summary>
    /// Returns true if the logging options have been set from Application level.
    /// Fills all members of the class except fIgnoreRegTimeBase, fIgnoreRegCodeTrace, m_fEnableDebugConsole, m_SessionCount needed for registry override.
    /// </summary>
    private bool ApplyAppSettings(LogOptionsFromApp aOpts)
    {
      // If app log settings are not nil then use them first
      if (null != aOpts)
      {
        // Application settings are turned into the same strings the registry uses, so
        // ResolveDefaultSettings can check both sources the same way.
        sOptLogEnable = aOpts.LogEnable ? "TRUE" : "FALSE";
        sOptLogFilePath = (null == (object)aOpts.LogFilePath) ? "" : aOpts.LogFilePath;
        sOptLogFormat = aOpts.ShowNonPrintableChars ? "ASCII" : "TEXT";
        sOptTimeBase = aOpts.TimeStampEnable ? "TIMESTAMP" : "NONE";
        sOptMaxFileSize = aOpts.MaxFileSize.ToString();
        m_fEnableDebugConsole = aOpts.IDEConsoleEnable;
        sOptLogType = m_fEnableDebugConsole ? "CONSOLE" : "FILE";
        sOptSessionCount = "0";
        sOptCodeTrace = "DISABLE";

        // Handle possibles overrides
        // ReservedOptions might contain overrides for tickstamp and trace
        try
        {
          if (null != (object)aOpts.ReservedOptions)
          {
            // Substring matching is case-insensitive: any ReservedOptions text containing "trace"
            // or "milliseconds" counts, for example "NoTrace".
            string sTemp = aOpts.ReservedOptions.ToUpper();
            if (-1 != sTemp.IndexOf("TRACE"))
            {
              sOptCodeTrace = "ENABLE";
              // These flags keep QueryOptionsStore from replacing the overrides with registry
              // values.
              fIgnoreRegCodeTrace = true;
            }

            if (-1 != sTemp.IndexOf("MILLISECONDS"))
            {
              sOptTimeBase = "MILLISECONDS";
              fIgnoreRegTimeBase = true;
            }
          }
        }
        catch { };

        // Get override options from registry
        QueryOptionsStore();

        return (true);
      }
      return (false);
    }

    /// <summary>
    /// iDex selects one option to validate (0 console, 1 file names, 2 enable, 3 format, 4 time
    /// base, 5 size, 6 type, 7 trace, 8 session count); -1 validates them all. Within -1 the
    /// session count step must run before the file name step, which reads m_SessionCount.
    /// </summary>
    private void ResolveDefaultSettings(int iDex)
    {
      bool bFirstTime = true;

      try
      {
        // bFirstTime only becomes false when iDex is 0 or -1; a setter calling with a single index
        // always takes the first-time branches.
        if ((-1 == iDex) || (0 == iDex))
        {
          if ( m_fEnableDebugConsole )
          {
            bFirstTime = false;
          }
        }

        if ((-1 == iDex) || (8 == iDex))
        {
          // SessionCount
          if ((null == sOptSessionCount) || ("" == sOptSessionCount) || (SessionCountInt < System.Convert.ToUInt32("0")))
          {
            sOptSessionCount = LogOptions.RegPaths.SessionCountDefault;
          }
          m_SessionCount = SessionCountInt;
        }

        if ((-1 == iDex) || (1 == iDex))
        {
          // Set file names for sessions logging.
          CreateLogNamesList(m_SessionCount);
        }

        if ((-1 == iDex) || (2 == iDex))
        {
          // Handle case when registry is read for the very first time (no app options)
          if(bFirstTime)
          {
            if ((null == sOptLogEnable) || ((LogOptions.RegPaths.AltLogEnabledDefault != sOptLogEnable) && (LogOptions.RegPaths.LogEnabledDefault != sOptLogEnable)))
            {
              if (fEnableFileModeByDefault)
                sOptLogEnable = LogOptions.RegPaths.AltLogEnabledDefault;
              else
                sOptLogEnable = LogOptions.RegPaths.LogEnabledDefault;
            }
          }
          else
          {
            // When the IDE console is enabled, logging is forced on, whatever was configured.
            sOptLogEnable = LogOptions.RegPaths.AltLogEnabledDefault;
          }
        }

        if ((-1 == iDex) || (3 == iDex))
        {
          // The format must be "ASCII" or "TEXT"; anything else falls back to "TEXT" in both
          // branches, since the two defaults are equal.
          if ((null == sOptLogFormat) || (("ASCII" != sOptLogFormat) && (LogOptions.RegPaths.LogFormatDefault != sOptLogFormat)))
          {
            if(bFirstTime)
            {
              sOptLogFormat = LogOptions.RegPaths.AltLogFormatDefault;
            }
            else
            {
              sOptLogFormat = LogOptions.RegPaths.LogFormatDefault;
            }
          }
        }

        if ((-1 == iDex) || (4 == iDex))
        {
          // Any time base other than NONE, TIMESTAMP or MILLISECONDS is reset: to NONE first time,
          // to MILLISECONDS in console mode.
          if ((null == sOptTimeBase) || ((LogOptions.RegPaths.AltTimeBaseDefault != sOptTimeBase) && ("TIMESTAMP" != sOptTimeBase) && (LogOptions.RegPaths.TimeBaseDefault != sOptTimeBase)))
          {
            if(bFirstTime)
            {
              sOptTimeBase = LogOptions.RegPaths.TimeBaseDefault;
            }
            else
            {
              sOptTimeBase = LogOptions.RegPaths.AltTimeBaseDefault;
            }
          }
        }

        if ((-1 == iDex) || (5 == iDex))
        {
          // Sizes under 16384 are raised to the minimum. An unparsable size reads as 131072
          // through MaxFileSizeLong and so is kept as the raw string.
          if ((null == sOptMaxFileSize) || ("" == sOptMaxFileSize) || (MaxFileSizeLong < LogOptions.RegPaths.MinFileSizeDefault))
          {
            sOptMaxFileSize = LogOptions.RegPaths.MinFileSizeDefaultString;
          }
        }

        if ((-1 == iDex) || (6 == iDex))
        {
          if(bFirstTime)
          {
            if ((null == sOptLogType) || ((LogOptions.RegPaths.AltLogTypeDefault != sOptLogType) && (LogOptions.RegPaths.LogTypeDefault != sOptLogType)))
            {
              sOptLogType = LogOptions.RegPaths.LogTypeDefault;
            }
          }
          else
          {
            // Console mode forces the log type to CONSOLE.
            sOptLogType = LogOptions.RegPaths.AltLogTypeDefault;
          }
        }

        if ((-1 == iDex) || (7 == iDex))
        {
          if ((null == sOptCodeTrace) || ("" == sOptCodeTrace))
          {
            if(bFirstTime)
            {
              sOptCodeTrace = LogOptions.RegPaths.CodeTraceDefault;
            }
            else
            {
              sOptCodeTrace = LogOptions.RegPaths.AltCodeTraceDefault;
            }
          }
        }
      }
      catch { };
    }

    /// <summary>
    /// CodeTrace property - tells whether CodeTrace is on/off
    /// </summary>
    public bool CodeTrace
    {
      get
      {
        bool fOverride = false;
        lock (this)
        {
          // Null means not yet loaded. App settings are tried first, and the registry is read only
          // when no app options exist.
          if (null == (object)sOptCodeTrace)
          {
            // Setters store the new value before checking it, so a getter never reloads over a
            // value that was set.
            fOverride = ApplyAppSettings(AppOptions);
            if (!fOverride) QueryOptionsStore();
          }
          return ((sOptCodeTrace == "ENABLE") ? true : false);
        }
      }
      /// <summary>
      /// Sets logging code trace property
      /// </summary>
      set
      {
        lock (this)
        {
          sOptCodeTrace = (value ? "ENABLE" : "DISABLE");
        }
      }
    }

    /// <summary>
    /// LogType property - sets or retrieves the type of log.File or Console
    /// </summary>
    public string LogType
    {
      get
      {
        string _sValue = null;
        lock (this)
        {
          if (null == (object)sOptLogType)
          {
            bool fOverride = ApplyAppSettings(AppOptions);
            if (!fOverride) QueryOptionsStore();
          }
          _sValue = sOptLogType;
        }
        return (_sValue);
      }
      set
      {
        lock (this)
        {
          sOptLogType = value;
          ResolveDefaultSettings(6);
        }
      }
    }

    //Returns Int
    public long MaxFileSizeLong
    {
      get
      {
        // Unparsable text falls back to the 128 KB default, not the 16 KB minimum.
        try { return System.Convert.ToInt64(MaxFileSize); }
        catch { return System.Convert.ToInt64(LogOptions.RegPaths.MaxFileSizeDefault); }
      }
    }

    /// <summary>
    /// Returns MaxFileSize.
    /// </summary>
    public string MaxFileSize
    {
      get
      {
        string _sValue = null;
        lock (this)
        {
          if (null == (object)sOptMaxFileSize)
          {
            bool fOverride = ApplyAppSettings(AppOptions);
            if (!fOverride) QueryOptionsStore();
          }
          _sValue = sOptMaxFileSize;
        }
        return (_sValue);
      }
      set
      {
        lock (this)
        {
          sOptMaxFileSize = (value);
          ResolveDefaultSettings(5);
        }
      }
    }

    // Returns the amount
    public int SessionCountInt
    {
      get
      {
        // A non-numeric count becomes 0, which turns off per-session file names.
        try { return System.Convert.ToInt32(SessionCount); }
        catch { return System.Convert.ToInt32(LogOptions.RegPaths.SessionCountDefault); }
      }
    }

    /// <summary>
    /// Returns ReaderSessionCountToLog.
    /// </summary>
    private string SessionCount
    {
      get
      {
        string _sValue = null;
        lock (this)
        {
          if (null == (object)sOptSessionCount)
          {
            bool fOverride = ApplyAppSettings(AppOptions);
            if (!fOverride) QueryOptionsStore();
          }
          _sValue = sOptSessionCount;
        }
        return (_sValue);
      }
      set
      {
        lock (this)
        {
          sOptSessionCount = (value);
          ResolveDefaultSettings(8);
        }
      }
    }

    /// <summary>
    /// Sets file names for sessions logging.
    /// Note that the algorithm behind this method will only work if sOptLogFilePath contains <10 session names 
    /// and filenames are in the format RFIDLog1.txt
    /// e.g.: only that format for filenames is checked for ".", others are not checked and the param will be unused.
    /// </summary>
    /// <param name="SessionCount"></param>
    private void CreateLogNamesList(int SessionCount)
    {
      // Reads the field, not the parameter, so the caller must set m_SessionCount first.
      if (0 == m_SessionCount)
        return;
      string sFileName = null;
      string sFileExt = null;

      // default names if not found
      if ((null == (object)sOptLogFilePath) || ("" == sOptLogFilePath))
      {
        sFileName = LogOptions.RegPaths.LogFilePathDefault + (LogOptions.RegPaths.LogFileNameDefault);
        sFileExt = LogOptions.RegPaths.LogFileExtDefault;
        sOptLogFilePath = "";
      }
      else
      {
        // Check if already in the names list format.
        if (-1 == sOptLogFilePath.IndexOf(','))
        {
          // Set the file name to that
          int length = sOptLogFilePath.Length;
          // Splits at the last dot after the last folder separator, so ".\log.txt" gives the
          // name ".\log" and the extension ".txt". A dot as the very last character drops the
          // extension.
          int dpos = sOptLogFilePath.LastIndexOf('.');
          if (dpos < sOptLogFilePath.LastIndexOfAny(new char[] { '\\', '/' }))
            dpos = -1;
          if (-1 == dpos)
            dpos = length;

          sFileName = (0 == dpos) ? "" : sOptLogFilePath.Substring(0, dpos);
          sFileExt = (dpos + 1 < length) ? sOptLogFilePath.Substring(dpos, length - dpos) : "";
          sOptLogFilePath = "";
        }
      }

      // build the list
      if ((0 == sOptLogFilePath.Length))
      {
        for (int i = 1, cnt = m_SessionCount + 1; i < cnt; i++)
        {
          sOptLogFilePath = (sOptLogFilePath + sFileName + (i.ToString()) + sFileExt);
          sOptLogFilePath += ',';
        }
      }
    }

    /// <summary>
    /// tells whether the millisecond timebase is used
    /// </summary>
    public bool IsTickEnabled
    {
      get { return (LogOptions.RegPaths.AltTimeBaseDefault == TimeBase) ? true : false; }
    }

    /// <summary>
    /// Timebase property - sets whether timebase (Tickcount or MillisecondCount) should be present in the log or not
    /// </summary>
    public string TimeBase
    {
      get
      {
        string _sValue = null;
        lock (this)
        {
          if (null == (object)sOptTimeBase)
          {
            bool fOverride = ApplyAppSettings(AppOptions);
            if (!fOverride) QueryOptionsStore();
          }
          _sValue = sOptTimeBase;
        }
        return (_sValue);
      }
      set
      {
        lock (this)
        {
          sOptTimeBase = value;
          ResolveDefaultSettings(4);
        }
      }
    }

    /// <summary>
    /// LogEnabled property - sets whether logging is To File or TO IDE OutputWindow.
    /// </summary>
    public bool LogEnabled
    {
      get
      {
        string _sValue = null;
        lock (this)
        {
          if (null == (object)sOptLogEnable)
          {
            bool fOverride = ApplyAppSettings(AppOptions);
            if (!fOverride) QueryOptionsStore();
          }
          _sValue = sOptLogEnable;
        }

        // Anything other than "TRUE" (any case) reads as disabled. The value is null only if
        // resolving failed, and then ToUpper throws.
        return ((_sValue.ToUpper() == LogOptions.RegPaths.AltLogEnabledDefault) ? true : false);
      }

      set
      {
        lock (this)
        {
          sOptLogEnable = value ? LogOptions.RegPaths.AltLogEnabledDefault : LogOptions.RegPaths.LogEnabledDefault;
          ResolveDefaultSettings(2);
        }
      }
    }

    /// <summary>
    /// LogFormat property - sets whether logging is ASCII or HEX
    /// </summary>
    public string LogFormat
    {
      get
      {
        string _sValue = null;
        lock (this)
        {
          if (null == (object)sOptLogFormat)
          {
            bool fOverride = ApplyAppSettings(AppOptions);
            if (!fOverride) QueryOptionsStore();
          }
          _sValue = sOptLogFormat;
        }

        return (_sValue);
      }
      set
      {
        // Upper-cased before the lock so the check in ResolveDefaultSettings compares upper-case
        // constants. A null value throws here.
        string uc = value.ToUpper();
        lock (this)
        {
          sOptLogFormat = uc;
          ResolveDefaultSettings(3);
        }
      }
    }

    /// <summary>
    /// LogFilePath property - sets the file path
    /// </summary>
    public string LogFilePath
    {
      get
      {
        string _sValue = null;
        lock (this)
        {
          if (null == (object)sOptLogFilePath)
          {
            bool fOverride = ApplyAppSettings(AppOptions);
            if (!fOverride) QueryOptionsStore();
          }
          _sValue = sOptLogFilePath;
        }

        return (_sValue);
      }
      set
      {
        lock (this)
        {
          sOptLogFilePath = value;
          ResolveDefaultSettings(1);
        }
      }
    }

    /// <summary>
    /// this functions gets the logging options from the Registry, using the given registry path.
    /// Options previously set from App level are not updated.
    /// </summary>
    public bool QueryOptionsStore()
    {
      // With app logging on, the app values stand and the registry only adds time base and trace,
      // unless ReservedOptions already set them, plus the session count when no file path was
      // given.
      if ((null != AppOptions) && (AppOptions.LogEnable))
      {
        // Let the app settings stand and try to get the rest from the registry
        try
        {
          // Get the Reserved options overrides for tracks.
          if (!fIgnoreRegTimeBase)
          {
            string sTemp = MultiPlatformRegistry.GetString(MultiPlatformRegistry.RootKey.LocalMachine, LogOptions.RegPaths.LogOptionsRoot, LogOptions.RegPaths.TimeBase ).ToUpper();             
            if (null != (object)sTemp && 0 != sTemp.Length)
              sOptTimeBase = sTemp;
          }
          if (!fIgnoreRegCodeTrace)
          {
            string sTemp = MultiPlatformRegistry.GetString(MultiPlatformRegistry.RootKey.LocalMachine, LogOptions.RegPaths.LogOptionsRoot, LogOptions.RegPaths.CodeTrace).ToUpper();
            if (null != (object)sTemp && 0 != sTemp.Length)
              sOptCodeTrace = sTemp;
          }
          // With no app file path, session logging falls back to 20 sessions when the registry has
          // no count.
          if (null == (object)AppOptions.LogFilePath || 0 == AppOptions.LogFilePath.Length)
          {
            sOptSessionCount = MultiPlatformRegistry.GetString(MultiPlatformRegistry.RootKey.LocalMachine, LogOptions.RegPaths.LogOptionsRoot, LogOptions.RegPaths.SessionCount);
            if (null == (object)sOptSessionCount || 0 == sOptSessionCount.Length)
              sOptSessionCount = LogOptions.RegPaths.AltSessionCountDefault;
          }
        }
        catch 
        { 
          return false; 
        }
      }
      else
      {
        // Get all options from the registry
        if (null == AppOptions)
        {
          try
          {
            // GetString returns "" instead of null on failure, so ToUpper is safe, and the empty
            // strings are then replaced by defaults.
            sOptTimeBase = MultiPlatformRegistry.GetString(MultiPlatformRegistry.RootKey.LocalMachine, LogOptions.RegPaths.LogOptionsRoot, LogOptions.RegPaths.TimeBase).ToUpper();
            sOptLogEnable = MultiPlatformRegistry.GetString(MultiPlatformRegistry.RootKey.LocalMachine, LogOptions.RegPaths.LogOptionsRoot, LogOptions.RegPaths.LogEnabled ).ToUpper();
            sOptLogFormat = MultiPlatformRegistry.GetString(MultiPlatformRegistry.RootKey.LocalMachine, LogOptions.RegPaths.LogOptionsRoot, LogOptions.RegPaths.LogFormat ).ToUpper();
            sOptLogFilePath = MultiPlatformRegistry.GetString(MultiPlatformRegistry.RootKey.LocalMachine, LogOptions.RegPaths.LogOptionsRoot, LogOptions.RegPaths.LogFilePath );
            sOptMaxFileSize = MultiPlatformRegistry.GetString(MultiPlatformRegistry.RootKey.LocalMachine, LogOptions.RegPaths.LogOptionsRoot, LogOptions.RegPaths.MaxFileSize );            
            sOptCodeTrace = MultiPlatformRegistry.GetString(MultiPlatformRegistry.RootKey.LocalMachine, LogOptions.RegPaths.LogOptionsRoot, LogOptions.RegPaths.CodeTrace).ToUpper();            
            sOptSessionCount = MultiPlatformRegistry.GetString(MultiPlatformRegistry.RootKey.LocalMachine, LogOptions.RegPaths.LogOptionsRoot, LogOptions.RegPaths.SessionCount);            
          }
          catch  
          { 
            return false; 
          }
        }
      }
      // resolve missing options
      ResolveDefaultSettings(-1);
      return (true);
    } // Otions QueryOptionsStore

    internal class LogOptionsFromApp
    {
      /// <summary>
      /// Logging is turned on/off
      /// </summary>
      public bool LogEnable;          
      
      /// <summary>
      /// Enable async console for IDE debugging
      /// </summary>
      public bool IDEConsoleEnable;
      
      /// <summary>
      /// Log file path
      /// </summary>
      public string LogFilePath;
      
      /// <summary>
      /// Shows messages to be logged in ASCII or hex format
      /// </summary>
      public bool ShowNonPrintableChars;   
     
      /// <summary>
      /// Tick stamp before each record if true
      /// </summary>
      public bool TimeStampEnable;         
     
      /// <summary>
      /// Max file size
      /// </summary>
      public long MaxFileSize;
     
      /// <summary>
      /// Sets reserved options (tickstamp and trace override)
      /// </summary>
      public string ReservedOptions;

      /// <summary>
      /// Constructs and initializes LogOptionsFromApp object with default values
      /// </summary>
      internal LogOptionsFromApp()
      {
        LogEnable = true;
        IDEConsoleEnable = false;
        LogFilePath = null;
        ShowNonPrintableChars = false;
        TimeStampEnable = false;
        MaxFileSize = System.Convert.ToInt64(LogOptions.RegPaths.MaxFileSizeDefault);            
        ReservedOptions = null;
      }
    } // LogOptionsFromApp

    internal class RegPaths
    {
      /// <summary>
      /// Read from HKEY_LOCAL_MACHINE by QueryOptionsStore.
      /// </summary>
      public const string LogOptionsRoot        = @"SOFTWARE\Intermec\IDL\Runtime\RFID\BRISessions";

      //======================================  Options   ===================================================  
      public const string LogEnabled            = "LogEnable";
      public const string LogType               = "LogType";
      public const string LogFormat             = "LogFormat";
      /// <summary>
      /// The property is called LogFilePath but the registry value name is LogFileName.
      /// </summary>
      public const string LogFilePath           = "LogFileName";    // NOTE: these is the tricky name for reg param "LogFileName"
      public const string MaxFileSize           = "LogFileMaxSize";
      public const string TimeBase              = "LogTimeBase";
      public const string CodeTrace             = "Trace";           
      public const string SessionCount          = "MaxReaderSessionsToLog";   
      public const string IDEDebugConsole       = "IDEDebugConsole";   

      //====================================  Defaults  ======================================================
      public const string LogFilePathDefault    = @".\";
      public const string LogFileNameDefault    = "RFIDLog";
      public const string LogFileExtDefault     = ".txt";

      public const string LogEnabledDefault     = "FALSE";
      public const string LogFormatDefault      = "TEXT";
      public const string TimeBaseDefault       = "NONE";
      public const string MaxFileSizeDefault    = "131072";       // 128 K
      /// <summary>
      /// Lower bound used by ResolveDefaultSettings; it must stay equal to
      /// MinFileSizeDefaultString.
      /// </summary>
      public const long   MinFileSizeDefault    = 16384;          // 16  K
      public const string MinFileSizeDefaultString = "16384";     // 16  K
      public const string LogTypeDefault        = "FILE";
      public const string CodeTraceDefault      = "DISABLE";
      public const string SessionCountDefault   = "0";
         //====================================  AltDefaults  ===================================================
      public const string AltSessionCountDefault     = "20";
      /// <summary>
      /// Value forced in console mode and the only string LogEnabled reads as true.
      /// </summary>
      public const string AltLogEnabledDefault       = "TRUE";
      public const string AltLogFormatDefault        = "TEXT";
      public const string AltTimeBaseDefault         = "MILLISECONDS";
      public const string AltLogTypeDefault          = "CONSOLE";
      public const string AltCodeTraceDefault         = "ENABLE";      
    } // RegPaths
  } // LogOptions
}// namespace
