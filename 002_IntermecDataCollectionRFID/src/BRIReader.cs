using System;
using System.Text;
using System.Runtime.InteropServices; 
using System.Windows.Forms;

using Intermec.DataCollection.RFID;

namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// The BRIReader class is used to communicate with an Intermec RFID reader using Intermec's 
	/// Bar code Reader Interface (BRI) command protocol. The host device initiates the communication 
	/// by sending commands to the RFID reader. This class opens the Data Communication Engine (DCE)
	/// internally to control the communication.  
    /// </summary>
    public class BRIReader
    {
        #region constants
        internal const uint INPUT_KEYBOARD = 1;
        internal const uint KEYEVENTF_KEYUP = 0x0002;
        internal const ushort VK_SHIFT = 0x10;
        #endregion

        #region enumerations

        /// <summary>
        /// Specifies the tag RF protocol. 
        /// </summary>
        [Flags()]
        public enum RFIDTagTypes : short
        {
            /// <summary>
            /// Infers no tag RF protocol.
            /// </summary>
            None = 0,

            /// <summary>
            /// Infers the EPCglobal Class 1 Gen 2 tags.
            /// </summary>
            EPCC1G2 = 1,		//EPCglobal Class 1 Gen 2
            
            /// <summary>
            /// Infers the ISO18000-6B/ICODE1/1D+ tags.
            /// </summary>
            ISO6BG1 = 2,		//ISO18000-6B/ICODE1/1D+
            
            /// <summary>
            /// Infers the ISO18000-6B/2.0.x tags.
            /// </summary>
            ISO6BG2 = 4,		//ISO18000-6B/2.0.x
            
            /// <summary>
            /// Infers the V119 tags.
            /// </summary>
            V119	= 8, //V119 tags
            
            /// <summary>
            /// Infers the ICODE ILT tags.
            /// </summary>
            ICODE119 = 16, // ICODE ILT tags
            
            /// <summary>
            /// Infers the UCODE HSL tags.
            /// </summary>
            UCODE119 = 32, //UCODE HSL tags

            /// <summary>
            /// Infers the mixed EPCGlobal Class 1 Gen 2 and ISO18000-6B tags.
            /// </summary>
            MIXED = 64,     //Mixed mode for EPCGlobal Class 1 Gen 2 and ISO18000-6B  

            /// <summary>
            /// Infers the ATA tags.
            /// </summary>
            ATA = 128,		//ATA
            
            /// <summary>
            /// Infers the ATA Half tags.
            /// </summary>
            ATAHALF = 256	//ATA Half
        };

        /// <summary>
        /// Specifies options to report tags.
        /// </summary>
        public enum TagReportOptions
        {
            /// <summary>
            /// Initiates event-mode tag reporting.
            /// </summary>
            EVENT = 1,

            /// <summary>
            /// Initiates polling-mode tag reporting.
            /// </summary>
            POLL = 2,

            /// <summary>
            /// Initiates event-mode tag reporting on all tags.
            /// </summary>
            EVENTALL = 3
       };

        /// <summary>
        /// Specifies the Radio Trigger ID corresponding to the button.
        /// </summary> 
        public enum RFIDButtonIDs
        {
            /// <summary>
            /// Indicates the center trigger.
            /// </summary>
            CENTER=1,

            /// <summary>
            /// Indicates the left trigger.
            /// </summary>
            LEFT=3,

            /// <summary>
            /// Indicates the right trigger.
            /// </summary>
            RIGHT=4,

            /// <summary>
            /// Indicates the middle trigger.
            /// </summary>
            MIDDLE=2
        };

        /// <summary>
        /// Specifies the state of the button: pressed or released
        /// </summary>
        public enum RFIDButtonStates
        {
            /// <summary>
            /// Indicates the button is released.
            /// </summary>
            RELEASED=1,

            /// <summary>
            /// Indicates the button is pressed.
            /// </summary>
            PRESSED=2
        };

        #endregion

        #region BRIReaderEventHandling

        #region EventHandlers

        #region Events

        /// <summary>
        /// This event occurs when this reader is disconnecting from the service.
        /// </summary>
        public event DCE_EventHandlerAdv EventHandlerDCE;
        
        /// <summary>
        /// This event occurs when the RFID button is pressed.
        /// </summary>
        public event DCE_BUTTON_EventHandlerAdv EventHandlerRFIDButton;

        /// <summary>
        /// This event occurs when the device is going to sleep or resuming after suspend.
        /// </summary>
        public event DCE_DeviceConnectStateEventHandlerAdv EventHandlerDeviceConnectState;

        /// <summary>
        /// This event occurs when center trigger is pressed on the Intermec 700 Color Mobile Computers. This does not support any other device.
        /// </summary>
        public event CenterTrigger_EventHandlerAdv EventHandlerCenterTrigger;

        /// <summary>
        /// This event occurs when the radio state channges from Awake to Suspend or vice versa.
        /// </summary>
        public event Radio_EventHandlerAdv EventHandlerRadio;

        /// <summary>
        /// This event occurs when a GPI Trigger is asserted or deasserted. GPIO triggers will only be supported by Intermec fixed readers.
        /// </summary>
        public event GPIO_EventHandlerAdv EventHandlerGPIO;

        /// <summary>
        /// This event occurs when a tag report is received from the reader service.
        /// </summary>
        public event Tag_EventHandlerAdv EventHandlerTag;

        /// <summary>
        /// This event occurs when the battery state is updated. Currently supports Intermec PDA's only.
        /// </summary>
        public event Battery_EventHandler EventHandlerBattery;

        /// <summary>
        /// This event occurs when the thermal state is updated.
        /// </summary>
        public event Thermal_EventHandler EventHandlerThermal;

        /// <summary>
        /// This event occurs when a Trigger Action is asserted or deasserted. Trigger actions are only supported for fixed readers i.e 6400, 6470 and 7250 reader modules.
        /// </summary>
        public event TriggerAction_EventHandler EventHandlerTriggerAction;

        /// <summary>
        /// This event occurs when BRI RDR SOFTRST=HALT|BOOT is received.
        /// </summary>
        public event Reset_EventHandler EventHandlerReset;

        /// <summary>
        /// This event occurs on a connect event in a single threaded service configuration.
        /// </summary>
        public event ReaderConnected_EventHandler EventHandlerReaderConnected;
        
        /// <summary>
        /// This event occurs when the antenna has a fault. Antenna faults are only supported in UHF 7450i readers.
        /// </summary>
        public event AntennaFault_EventHandler EventHandlerAntennaFault;

        /// <summary>
        /// This event occurs when a Nxp Alarm is asserted.
        /// </summary>
        public event NxpAlarm_EventHandler EventHandlerNxpAlarm;


        #region Unsupported Events

        /// <summary>
        /// This event occurs when the event queue is full. The size of event queue can be specified while instantiating or opening a BRIReader object.
        /// </summary>
        [Obsolete("You shouldn't use the EventHandlerOverflow anymore.")]
        public event Overflow_EventHandlerAdv EventHandlerOverflow;

        #endregion

        #endregion

        /// <summary>
        /// InitBlock must run before anything that takes m_TagsLock. Every full constructor calls
        /// it first.
        /// </summary>
        private void InitBlock() 
        {
            m_TagsLock = new object();
        }
        #endregion
        #endregion

        /// <summary>
        /// This class represents the version information of the reader service.
        /// </summary>
        public class ReaderVersionInfo
        {
            
            private double _BRI_version = -1;
            private string briresp;
            private string[] MyResp;
            private BRIReader myrdr;
			private double _ModuleFirmwareVersion = -1;
            private string _hwprod;
            private int _hwver = -1;
            private string _sHwver;
            private string _hwreg;
            private string _hwid;

            internal ReaderVersionInfo(BRIReader thisReader) 
            {
                myrdr = thisReader;
            }
            
            /// <summary>
            /// This method gets the Bar code Reader Interface (BRI) version supported by the reader service and firmware.
            /// </summary>
			public double BRI_version
			{
				get
				{
                    // The value -1 marks "not fetched yet". It is set to 1 before the query runs,
                    // so a failed or unparseable reply still caches 1 and the command is never
                    // sent again.
                    if (_BRI_version == -1) // fetch the value if it is not already fetched
					{
						_BRI_version = 1; // set the default value for BRI_Version
						try
						{
							// The response is split on CR, LF and space. The first token made only
							// of digits and punctuation becomes the version. A lone "S" token is
							// taken as version 2.0.
							if (!BRIParser.IsCommandError(briresp = myrdr.Execute(BRIConstants.BRI_VERSION))) 
							{
								MyResp = briresp.Split(new char[] {'\r', '\n', ' '});
								if (MyResp.Length > 1) 
								{ 
									for (int i = 0; i < MyResp.Length; i++) 
									{
										try 
										{
											if (IsNumeric(MyResp[i]) == true) 
											{ 
												_BRI_version = Convert.ToDouble(MyResp[i]);
												break;
											} 
											else if (MyResp[i].ToUpper() == "S") 
											{ 
												_BRI_version = 2.0; 
												break; 
											}
										} 
										catch 
										{
										}
									}
								}
							}
						} 
						catch 
						{
						}
					}
					return _BRI_version;
				}
			}
            /// <summary>
            /// This method gets the module firmware version.
            /// </summary> 
            public double ModuleFirmwareVersion
            {
                get
                {
                    // Only the default is guarded by the -1 check. The Execute call below runs on
                    // every read of this property, so each access sends the command to the reader
                    // again.
                    if (_ModuleFirmwareVersion == -1) // fetch the value if it is not already fetched
                    {
                        _ModuleFirmwareVersion = 0.0; // set the default value
                    }
                    try
                    {
                        if (!BRIParser.IsCommandError(briresp = myrdr.Execute(BRIConstants.MODULE_FIRMWARE_VER)))
                        {
                            MyResp = briresp.Split(new char[] { '\r', '\n', ' ' });
                            if (MyResp.Length > 1)
                            {
                                for (int i = 0; i < MyResp.Length; i++)
                                {
                                    try
                                    {
                                        if (IsNumeric(MyResp[i]) == true)
                                        {
                                            _ModuleFirmwareVersion = Convert.ToDouble(MyResp[i]);
                                        }
                                        // The break runs whether or not the token was numeric, so
                                        // only the first token is examined. If that token is not
                                        // numeric, the previous or default value of 0.0 is kept.
                                        break;
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                    return _ModuleFirmwareVersion;                    
                }
            }
            /// <summary>
            /// This method gets the module product id.
            /// </summary> 
            public string ModuleProductInfo
            {
                get
                {
                    if (_hwprod == null) // fetch the value if it is not already fetched
                    {
                        _hwprod = "";
                        try
                        {
                            if (!BRIParser.IsCommandError(briresp = myrdr.Execute(BRIConstants.MODULE_HWPROD)))
                            {
                                // The reply is split only on CR and LF, so MyResp[0] is the whole
                                // first line, spaces included. More than one element is needed,
                                // which means the reply must contain at least one line break.
                                MyResp = briresp.Split(new char[] { '\r', '\n' });
                                if (MyResp.Length > 1)
                                {
                                    _hwprod = MyResp[0]; // _hwprod
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    return _hwprod;
                }
            }
            /// <summary>
            /// This method gets the module hardware version.
            /// </summary> 
            public int ModuleHardwareVersion
            {
                get
                {
                    // The value -1 means "not fetched yet". The default of 0 is cached before the
                    // query, so a failed reply is never retried.
                    if (_hwver == -1) // fetch the value if it is not already fetched
                    {
                        _hwver = 0; // set the default value
                        try
                        {
                            if (!BRIParser.IsCommandError(briresp = myrdr.Execute(BRIConstants.MODULE_HWVER)))
                            {
                                MyResp = briresp.Split(new char[] { '\r', '\n', ' ' });
                                if (MyResp.Length > 1)
                                {
                                    for (int i = 0; i < MyResp.Length; i++)
                                    {
                                        try
                                        {
                                            // The decimal check runs first, so a token made only
                                            // of digits is read as decimal even when it was meant
                                            // as hex. Only tokens containing the uppercase letters
                                            // A to F reach the base-16 branch.
                                            if (IsNumeric(MyResp[i]) == true)
                                            {
                                                _hwver = Convert.ToInt32(MyResp[i]);
                                                break;
                                            }
                                            else if (IsHex(MyResp[i]) == true)
                                            {
                                                _hwver = Convert.ToInt32(MyResp[i], 16);
                                                break;
                                            }
                                        }
                                        catch // Ignore
                                        {
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    return _hwver;
                }
            }
            /// <summary>
            /// This method gets the module hardware version as a string.
            /// </summary> 
            public string ModuleHardwareVersionString 
            {
                get
                {
                    // No default is stored here, so the result stays null after an error response
                    // or an exception. In that case the command is sent again on the next access.
                    if (_sHwver == null) 
                    { 
                        try 
                        { 
                            if (!BRIParser.IsCommandError(briresp = myrdr.Execute(BRIConstants.MODULE_HWVER))) 
                            { 
                                MyResp = briresp.Split(new char[] { '\r', '\n', ' ' }); 
                                if ((MyResp.Length > 1) && (MyResp.Length > 1)) 
                                { 
                                    _sHwver = MyResp[0]; 
                                } 
                            } 
                        } 
                        catch 
                        { } 
                     } 
                     return _sHwver; 
                }
            } 
            /// <summary>
            /// This method gets the module region.
            /// </summary> 
            public string ModuleRegion
            {
                get
                {
                    if (_hwreg == null) // fetch the value if it is not already fetched
                    {
                        _hwreg = "";
                        try
                        {
                            if (!BRIParser.IsCommandError(briresp = myrdr.Execute(BRIConstants.MODULE_HWREGION)))
                            {
                                MyResp = briresp.Split(new char[] { '\r', '\n' });
                                if (MyResp.Length > 1)
                                {
                                    _hwreg = MyResp[0]; // _hwreg
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    return _hwreg;
                }
            }
            /// <summary>
            /// This method gets the module ID.
            /// </summary> 
            public string ModuleID
            {
                get
                {
                    if (_hwid == null) // fetch the value if it is not already fetched
                    {
                        _hwid = "";
                        try
                        {
                            if (!BRIParser.IsCommandError(briresp = myrdr.Execute(BRIConstants.MODULE_ID)))
                            {
                                // Unlike the product and region queries, this split also breaks on
                                // spaces, so only the first space-delimited token of the reply is
                                // kept as the ID.
                                MyResp = briresp.Split(new char[] { '\r', '\n', ' ' });
                                if (MyResp.Length > 1)
                                {
                                    _hwid = MyResp[0]; // _hwid
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    return _hwid;
                }
            }

            /// <summary>
            /// An empty string returns true because the loop never runs. Callers then pass it to a
            /// Convert method, which throws, and their catch blocks skip the token.
            /// </summary>
            private bool IsNumeric(string str)
            {
                for (int i = 0; i < str.Length; i++)
                {
                    if (!((Char.IsNumber(str, i)) || (Char.IsPunctuation(str, i))))
                        return false;
                }
                return true;
            }
            /// <summary>
            /// Only uppercase A to F are accepted, so a lowercase hex token is rejected. An empty
            /// string returns true.
            /// </summary>
            private bool IsHex(string str)
            {
                for (int i = 0; i < str.Length; i++)
                {
                    if (!(Char.IsDigit(str, i)))
                    {
                        if ((str[i] != 'A') && (str[i] != 'B') && (str[i] != 'C') && (str[i] != 'D') && (str[i] != 'E') && (str[i] != 'F')) return false;
                    }
                }
                return true;
            }
            
        } 

        #region Hiding PreviousLoggerOptions
        /// <summary>
        /// This class represents possible options for logging.
        /// </summary>
        public class LoggerOptionsAdv : BasicBRIReader.LoggerOptions
        {
            /// <summary>
            /// This constructor creates an instance of LoggerOptions with default settings.
            /// </summary>
            public LoggerOptionsAdv() : base()
            {                
            }
        }
        #endregion

        /// <summary>
        /// The attributes of the connected reader.
        /// </summary>
        public ReaderAttributes Attributes;

        /// <summary>
        /// The version information of the reader service.
        /// </summary>
        public BRIReader.ReaderVersionInfo ReaderInfo;

        internal Tag[] m_Tags;
        private string m_sDefaultFieldSchema;
        private BasicBRIReader m_BasicBRIReader;
        private object m_TagsLock;
        private string[] m_sSchemaFields;
        private BRIReader.TagReportOptions m_iTagReportOption;
        private bool m_fStartContinuousRead;

        /// <summary>
        /// This constructor creates an instance of BRIReader with a default read buffer size of 2048. 
        /// All the primary methods, properties and events defined in this class can be used only after the BRIReader has been opened. 
        /// </summary>
        /// <param name="Owner">A valid Control object </param>
        public BRIReader(Control Owner) : this(Owner,null,(LoggerOptionsAdv)null) { }

        /// <summary>
        /// This constructor creates an instance of BRIReader with a given read buffer size.
        /// </summary>
        /// <param name="Owner">A valid Control object.</param>
        /// <param name="aReaderURI">The URI for the reader service.</param>
        public BRIReader(Control Owner, string aReaderURI) : this(Owner, aReaderURI, (LoggerOptionsAdv)null) { }

        /// <summary>
        /// This constructor creates an instance of BRIReader with a default read buffer size and specified logging  
		/// options.
        /// </summary>
        /// <remarks>All the primary methods, properties and events defined in this class can be used only 
        /// after the BRIReader has been opened.</remarks>  
        /// <param name="Owner">A valid Control object.</param>
        /// <param name="aReaderURI">The URI for the reader service.</param>
        /// <param name="LogOpts">Specifies logging and tracing options for the reader service.</param>
        public BRIReader(Control Owner, string aReaderURI, BRIReader.LoggerOptionsAdv LogOpts)
        {
            InitBlock();
            // The cast is a reference conversion on the subclass, so a null LogOpts passes through
            // as null.
            m_BasicBRIReader = new BasicBRIReader(Owner, (BasicBRIReader.LoggerOptions)LogOpts);
            init(aReaderURI);
        }

        /// <summary>
        /// This constructor creates an instance of BRIReader with a specified field schema 
        /// and a default read buffer size.
        /// </summary>
        /// <param name="Owner">A valid Control object.</param>
        /// <param name="aReaderURI">The URI for the reader service.</param>
        /// <param name="aFieldSchema">A comma-separated set of field mnemonics terminated by a <CR> character.</param> 
        public BRIReader(Control Owner, string aReaderURI, string aFieldSchema) : this(Owner, aReaderURI,aFieldSchema,(LoggerOptionsAdv)null) { }

        /// <summary>
        /// This constructor creates an instance of BRIReader with a specified field schema, a default 
        /// read buffer size and specified logging options.
        /// </summary>
        /// <remarks>The constructor automatically opens the BRIReader object for sending the commands. This is 
        /// equalt to calling BRIReader constructor followed by Open. All the 
        /// primary methods, properties and events defined in this class can be used only after the BRIReader has been opened.</remarks>
        /// <param name="Owner">A valid Control object.</param>
        /// <param name="aReaderURI">The URI for the reader service.</param>
        /// <param name="aFieldSchema">A comma-separated set of field mnemonics terminated by a <CR> character.</param> 
        /// <param name="LogOpts">Specifies logging and tracing options for the reader service.</param>
        public BRIReader(Control Owner, string aReaderURI, string aFieldSchema, BRIReader.LoggerOptionsAdv LogOpts) : this(Owner, aReaderURI, LogOpts)
        {
            // This body runs after the chained constructor has opened the reader, so the default
            // schema is set only after the connection already exists.
            m_sDefaultFieldSchema = aFieldSchema;
        }


        /// <summary>
        /// This constructor creates an instance of BRIReader with a specified read buffer size.
        /// The primary methods, properties and events defined in this class can be used only 
        /// after the BRIReader has been opened and, for event driven tag reporting, started reading tags.
        /// </summary>
        /// <param name="Owner">A valid Control object.</param>
        /// <param name="aReaderURI">The URI for the reader service.</param>
        /// <param name="aReadBufferSize">Specifies the read buffer size (in bytes) assigned to the reader to facilitate
        /// proper parsing of the commands and tags.</param>
        public BRIReader(Control Owner, string aReaderURI, int aReadBufferSize) : this(Owner, aReaderURI, aReadBufferSize, (LoggerOptionsAdv)null) { }

        /// <summary>
        /// This constructor creates an instance of BRIReader with a specified read buffer size and logging options.
        /// </summary>
        /// <remarks>The constructor automatically opens the BRIReader object for sending the commands. This is 
        /// equalt to calling BRIReader constructor followed by Open. All the primary methods, properties and events defined 
        /// in this class can be used only after the BRIReader has been opened and, for event driven tag 
        /// reporting, started reading tags.</remarks>
        /// <param name="Owner">A valid Control object.</param>
        /// <param name="aReaderURI">The URI for the reader service.</param>
        /// <param name="aReadBufferSize">Specifies the read buffer size (in bytes) assigned to the reader to facilitate
        /// proper parsing of the commands and tags.</param>
        /// <param name="LogOpts">Specifies logging and tracing options for the reader service.</param>
        public BRIReader(Control Owner, string aReaderURI, int aReadBufferSize, BRIReader.LoggerOptionsAdv LogOpts)
        {
            InitBlock();
            m_BasicBRIReader = new BasicBRIReader(Owner, aReadBufferSize, (BasicBRIReader.LoggerOptions)LogOpts);
            init(aReaderURI);
        }

        /// <summary>
        /// This constructor creates an instance of BRIReader with a specified event queue size.
        /// </summary>
        /// <remarks>All the primary methods, properties and 
        /// events defined in this class can be used only after the BRIReader has been opened and, for event driven tag 
        /// reporting, started reading tags.</remarks>
        /// <param name="Owner">A valid Control object.</param>
        /// <param name="aReaderURI">The URI for the reader service.</param>
        /// <param name="aReadBufferSize">Specifies the read buffer size (in bytes) assigned to the reader to facilitate
        /// proper parsing of the commands and tags.</param>
        /// <param name="aEventQueueSize">Specifies the number of events to be remembered in this session.</param>
        public BRIReader(Control Owner, string aReaderURI, int aReadBufferSize, int aEventQueueSize) : this(Owner, aReaderURI, aReadBufferSize, aEventQueueSize, (LoggerOptionsAdv)null) { }

        /// <summary>
        /// This constructor creates an instance of BRIReader with a specified read buffer size, 
        /// specifies event queue size and logging options.
        /// </summary>
        /// <remarks>The constructor automatically opens the BRIReader object for sending the commands. This is 
        /// equalt to calling BRIReader followed by Open.  All the 
        /// primary methods, properties and events defined in this class can be used only after the BRIReader has been opened.</remarks>
        /// <param name="Owner">A valid Control object.</param>
        /// <param name="aReaderURI">The URI for the reader service.</param>
        /// <param name="aReadBufferSize">Specifies the read buffer size (in bytes) assigned to the reader to facilitate
        /// proper parsing of the commands and tags.</param>
        /// <param name="aEventQueueSize">Specifies the number of events to be remembered in this session.</param>
        /// <param name="LogOpts">Specifies logging and tracing options for the reader service.</param>
        public BRIReader(Control Owner, string aReaderURI, int aReadBufferSize, int aEventQueueSize, BRIReader.LoggerOptionsAdv LogOpts)
        {
            InitBlock();
            m_BasicBRIReader = new BasicBRIReader(Owner, aReadBufferSize, aEventQueueSize, (BasicBRIReader.LoggerOptions)LogOpts);
            init(aReaderURI);
        }

        /// <summary>
        /// This method gets the connection status.
        /// </summary>
        public bool IsConnected
        {
            get { return m_BasicBRIReader.IsConnected; }
        }

        /// <summary>
        /// This property gets the default timeout value in milliseconds for which BasicBRIReader waits for the response.
        /// </summary>
        public virtual int DefaultResponseTimeout
        {
            get
            {
                return m_BasicBRIReader.DefaultResponseTimeout;
            }
            set
            {
                m_BasicBRIReader.DefaultResponseTimeout = value;
            }
        }

        /// <summary>
        /// This method is used to check if there is a tag error.
        /// </summary>
        public bool IsTagError
        {
            get
            {
                bool fError = false;
                try
                {
                    // The inner break leaves only the field loop; the scan over tags continues.
                    // Any exception while walking the fields, such as a null TagFields, is
                    // reported as an error.
                    if (Tags != null)
                    {
                        foreach (Tag tg in Tags)
                            if (tg.TagFields.FieldArray != null)
                                foreach (TagField fd in tg.TagFields.FieldArray)
                                    if (fd.Status != 0)
                                    {
                                        fError = true;
                                        break;
                                    }
                    }
                }
                catch
                {
                    fError = true;
                }
                return fError;
            }
        }
        /// <summary>
        /// This method gets the value which indicates the number of tags Count read by reader service.
        /// </summary>
        public virtual int TagCount
        {
            get
            {
                int iTags;
                // The lock keeps the length consistent with populateTags, which swaps the array
                // under the same lock.
                lock (m_TagsLock)
                    iTags = (Tags == null) ? 0 : Tags.Length;
                return iTags;
            }
        }
        /// <summary>
        /// This method sets or gets the field schema used by the BRIReader if a field schema is not passed as an argument to the Read or StartReadingTags method. 
        /// </summary>
        public virtual string DefaultFieldSchema
        {
            get
            {
                return m_sDefaultFieldSchema;
            }
            set
            {
                // The setter locks on this, while the getter reads without a lock.
                lock (this)
                {
                    m_sDefaultFieldSchema = value;
                }
            }
        }

        /// <summary>
        /// This method gets the value which identifies the name of the token that contains the tag ID.
        /// </summary>
        private string TagIDKeyword
        {
            get
            {
                BRIReader.RFIDTagTypes _tagtype = Attributes.RFIDTagType;
                if ((_tagtype == BRIReader.RFIDTagTypes.EPCC1G2) || (_tagtype == BRIReader.RFIDTagTypes.ICODE119) || (_tagtype == BRIReader.RFIDTagTypes.UCODE119)) 
                    return BRIConstants.s_EPCID_KEYWORD;
                return BRIConstants.s_TAGID_KEYWORD;
            }
        }
        /// <summary>
        /// This method gets the array of Tag reported by the reader.
        /// </summary>
        public Tag[] Tags
        {
            get { return m_Tags; }
        }
        /// <summary>
        /// This method adds a given array of tags to exisiting read tag array.
        /// </summary>
        /// <param name="aTagArray">An array of tags.</param>
        public virtual void AddTags(Tag[] aTagArray)
        {
            // When no tags exist yet, the array passed in is stored by reference, not copied, and
            // it may be null. Later calls allocate a new combined array, old tags first. This
            // method does not take m_TagsLock.
            if (null == Tags)
                this.m_Tags = aTagArray;
            else if ((null != aTagArray) && (aTagArray.Length > 0))
            {
                int iLen = Tags.Length + aTagArray.Length;
                Tag[] NewTagArray = new Tag[iLen];
                System.Array.Copy(Tags, 0, NewTagArray, 0, Tags.Length);
                System.Array.Copy(aTagArray, 0, NewTagArray, Tags.Length, aTagArray.Length);
                this.m_Tags = NewTagArray;
            }
        }

        /// <summary>
        /// This method sends a command to the reader and returns the response from the reader. 
        /// </summary>
        /// <param name="aCommand">A Bar code Reader Interface (BRI) command.</param>
        public virtual string Execute(string aCommand)
        {
            return m_BasicBRIReader.Execute(aCommand);
        }

        /// <summary>
        /// This method sends a command contained in a byte array to the reader and returns the response 
        /// from the reader in another byte array.
        /// </summary>
        /// <param name="aCmdBuffer">A byte array containing a Bar code Reader Interface (BRI) command.</param>
        /// <param name="aResponseBuffer">An array of bytes to contain the command response.</param>
        public virtual int Execute(byte[] aCmdBuffer, byte[] aResponseBuffer)
        {
            return m_BasicBRIReader.Execute(aCmdBuffer, aResponseBuffer);
        }

        /// <summary>
        /// This method is used to fetch tags based on the tag system report format specified by the in-use schema 
        /// and tags of interest specified by filters.
        /// </summary>
        public virtual bool Read()
        {
            return Read(null);
        }

        /// <summary>
        /// This method is used to fetch tags based on the default field schema (if set) and the tag system report format specified 
        /// by the in-use schema and tags of interest specified by a filter.
        /// </summary>
        /// <param name="aFilter">A comma-separated filter list that specifies which tags to be read.</param>
        public virtual bool Read(string aFilter)
        {
            return Read(aFilter, m_sDefaultFieldSchema);
        }

        /// <summary>
        /// This method is used to fetch tags based on the field schema specified as a parameter and tags of 
        /// interest specified by a filter.
        /// </summary>
        /// <param name="aFilter">A comma-separated filter list that specifies which tags to be read.</param>
        /// <param name="aFieldSchema">A comma-separated set of field mnemonics terminated by a <CR> character.
        ///                            This is the in-use field schema for this command and subsequent read commands. 
        /// </param>
        public virtual bool Read(string aFilter, string aFieldSchema)
        {
            return Read(aFilter, aFieldSchema, 0);
        }

        /// <summary>
        /// This method is used to fetch tags based on the field schema specified as a parameter, tags of interest 
		/// specified by a filter and the tag types provided by the parameters.
        /// </summary>
        /// <param name="aFilter">A comma-separated filter list that specifies which tags to be read.</param>
        /// <param name="aFieldSchema">A comma-separated set of field mnemonics terminated by a <CR> character.</param>
        /// <param name="TagTypes">Bitwise ORed combination of one or more RFID tag protocols to apply during the 
		/// reading operation.</param>
        public virtual bool Read(string aFilter, string aFieldSchema, BRIReader.RFIDTagTypes TagTypes)
        {
			 // A one-shot read replaces the default schema and ends continuous reading, so
			 // PollTags returns false until StartReadingTags is called again.
			 this.m_sDefaultFieldSchema = aFieldSchema;
            m_fStartContinuousRead = false;
            string bcmd = createReadCommand(aFilter, aFieldSchema,0,TagTypes);
            string bresp = m_BasicBRIReader.Execute(bcmd);
            // The report option is 0, so no tag-report clause is appended and the tags come back
            // in the command response.
            return populateTags(SupportClassAdv.ToByteArray(bresp));
        }
        /// <summary>
        /// This method closes the communication and releases the underlying resources.
        /// </summary>
        public virtual void Dispose()
        {
            try
            {
                // Only BasicReaderException is swallowed; any other exception from Close reaches
                // the caller.
                m_BasicBRIReader.Close();
            }
            catch (BasicReaderException)
            {
            }
        }
        /// <summary>
        /// This method invokes write operations for all dirty tags.
        /// </summary>
        public virtual bool Update()
        {
            // Only tags and fields marked dirty are written. Each dirty tag becomes one WRITE
            // command addressed by its tag key. The method returns true when none needed writing,
            // and false if any single write failed.
            bool iIsAllTagsWritten = true;
            bool iIsTagWritten = false;
            lock (this)
            {
                m_fStartContinuousRead = false;
                // Without a parsed schema the field names for the write command are unknown, so
                // nothing is sent.
                if ((null == Tags) || (null == m_sSchemaFields))
                    return false;

                // The WHERE keyword follows the tag type in the current reader attributes: EPCID
                // for EPC Class 1 Gen 2, ICODE119 and UCODE119, and TAGID otherwise. A combined
                // flag value falls to TAGID.
                String sTagIdWhereKeyword = TagIDKeyword;
                int iNoOfItems = m_sSchemaFields.Length;

                for (int iCount = 0; iCount < Tags.Length; iCount++)
                {
                    if (Tags[iCount].Dirty)
                    {
                        bool isFirstTime = true;
                        int iNoOfTagFields = Tags[iCount].TagFields.ItemCount;

                        TagField[] fields = Tags[iCount].TagFields.FieldArray;

                        StringBuilder stbWriteCommand = new StringBuilder(100);
                        stbWriteCommand.Append(BRIConstants.WRITE_COMMAND+BRIConstants.s_SPACE_CHAR);
                        // Field j is paired with schema field j, and the loop stops at the shorter
                        // of the two lists. A tag with more fields than the schema has those extra
                        // fields ignored.
                        for (int j = 0; j < iNoOfTagFields && j < iNoOfItems; j++)
                        {
                            bool isString = false;

                            if (fields[j].Dirty)
                            {
                                if (!isFirstTime)
                                    stbWriteCommand.Append(BRIConstants.s_COMMA_CHAR);
                                else
                                    isFirstTime = false;

                                // Fields whose schema name starts with the string keyword are
                                // wrapped in double quotes. The data is appended as-is, so any
                                // quotes already in it are sent too.
                                isString = m_sSchemaFields[j].ToUpper().StartsWith(BRIConstants.STRING_KEYWORD);
                                // Here _tagfieldstrings.SchemaFields have either TYPE or FIELD as we are using Format 2 here.
                                stbWriteCommand.Append(m_sSchemaFields[j]);
                                stbWriteCommand.Append(BRIConstants.s_EQUAL_CHAR);
                                if (isString)
                                    stbWriteCommand.Append('\"');

                                // No need to strip the quotes from the data as we have to send this back to the reader now.
                                stbWriteCommand.Append(fields[j].DataString);

                                if (isString)
                                    stbWriteCommand.Append('\"');
                            }
                        }
                        // If a tag is marked dirty but none of its fields are, the command still
                        // goes out with an empty assignment list before WHERE.
                        stbWriteCommand.Append(BRIConstants.s_SPACE_CHAR + BRIConstants.WHERE_KEYWORD + BRIConstants.s_SPACE_CHAR);
                        stbWriteCommand.Append(sTagIdWhereKeyword);
                        stbWriteCommand.Append(BRIConstants.s_EQUAL_CHAR);
                        stbWriteCommand.Append(SupportClassAdv.ToString(Tags[iCount].TagKey));
                        string sWriteCommand = stbWriteCommand.ToString();

                        string sResp = m_BasicBRIReader.Execute(sWriteCommand);
                        iIsTagWritten = BRIParser.setWriteStatus(Tags[iCount],SupportClassAdv.ToByteArray(sResp),BRIConstants.FIELD_SEPARATOR);
                        if (iIsAllTagsWritten && !iIsTagWritten)
                            iIsAllTagsWritten = false;
                    }
                }   // for iCount
            }
            return iIsAllTagsWritten;
        }
        /// <summary>
        /// This method is used to turn on/off the tag reading using the default field schema.
        /// </summary>
        /// <param name="aReportOption">This parameter indicates whether the command is for turning 
        /// on or off tag reading.</param>
        public virtual bool StartReadingTags(BRIReader.TagReportOptions aReportOption)
        {
            return StartReadingTags(null, m_sDefaultFieldSchema, aReportOption,(BRIReader.RFIDTagTypes)0);
        }
        /// <summary>
        /// This method is used to turn on/off the tag reading using the specified filter and the default field schema.
        /// </summary>
        /// <param name="aFilter">A comma-separated filter list that specifies which tags to be read.</param>
        /// <param name="aReportOption">This parameter indicates whether the command is for turning 
        /// on or off tag reading.</param>
        public virtual bool StartReadingTags(string aFilter, BRIReader.TagReportOptions aReportOption)
        {
            return StartReadingTags(aFilter, m_sDefaultFieldSchema, aReportOption, (BRIReader.RFIDTagTypes)0);
        }
        /// <summary>
        /// This method is used to turn on/off the tag reading using the field schema specified in the parameter.
        /// </summary>
        /// <param name="aFilter">A comma-separated filter list that specifies which tags to be read.</param>
        /// <param name="aFieldSchema">A comma-separated set of field mnemonics terminated by a <CR> character
        ///                            This is the in-use field schema for this command and subsequent read comands.</param>
        /// <param name="aReportOption">This parameter indicates whether the command is for turning 
        /// on or off tag reading.</param>
        public virtual bool StartReadingTags(string aFilter, string aFieldSchema, BRIReader.TagReportOptions aReportOption)
        {
            return StartReadingTags(aFilter, aFieldSchema, aReportOption, (BRIReader.RFIDTagTypes)0);
        }
       

        /// <summary>
        /// This method is used to turn on/off the tag reading using the field schema specified in the parameter and the tag types provided by the parameters.
        /// </summary>
        /// <param name="aFilter">A comma-separated filter list that specifies which tags to be read.</param>
        /// <param name="aFieldSchema">A comma-separated set of field mnemonics terminated by a <CR> character
        ///                            This is the in-use field schema for this command and subsequent read comands.</param>
        /// <param name="aReportOption">This parameter indicates whether the command is for turning 
        /// on or off tag reading.</param>
		/// <param name="_TagTypes">Bitwise ORed combination of one or more RFID tag protocols to apply during the 
		/// reading operation.</param>
        public virtual bool StartReadingTags(string aFilter, string aFieldSchema, BRIReader.TagReportOptions aReportOption,BRIReader.RFIDTagTypes _TagTypes)
        {
            // Values outside EVENT, POLL and EVENTALL are rejected before any state changes. This
            // includes 0, which Read uses for a one-shot read.
            if ((aReportOption != BRIReader.TagReportOptions.EVENT) && (aReportOption != BRIReader.TagReportOptions.POLL) && (aReportOption != BRIReader.TagReportOptions.EVENTALL))
                return false;

            bool isOK;
            lock (this)
            {
                // The schema and report option are stored before the command runs, so they are
                // kept even if the reader rejects the command. PollTags relies on
                // m_iTagReportOption and m_fStartContinuousRead set here.
                m_sDefaultFieldSchema = aFieldSchema;
                m_iTagReportOption = aReportOption;
                m_fStartContinuousRead = true;
                string bcmd = createReadCommand(aFilter, aFieldSchema, aReportOption,_TagTypes);
                string bresp = m_BasicBRIReader.Execute(bcmd);
                isOK = BRIParser.IsOK(bresp);
            }
            return isOK;
        }
        /// <summary>
        /// This method initiates polling-mode tag reporting.
        /// </summary>
        /// <remarks> Tags need not be specified as they are already specified in the Start Reading method.</remarks>	
        public virtual bool PollTags()
        {
            // Polling is allowed only after a successful call to StartReadingTags with POLL. Read
            // and Update clear m_fStartContinuousRead, so either one disables polling until
            // reading is started again.
            if (!m_fStartContinuousRead || (m_iTagReportOption != BRIReader.TagReportOptions.POLL))
                return false;

            bool isOK;
            lock (this)
            {
                string bresp = m_BasicBRIReader.Execute(BRIConstants.BRI_READ_POLL_STR);
                isOK = populateTags(SupportClassAdv.ToByteArray(bresp));
            }
            return isOK;
        }
        /// <summary>
        /// This method is used to turn off the event-mode tag reporting.
        /// </summary>
        public virtual void StopReadingTags()
        {
            lock (this)
            {
                String bcmd = BRIConstants.BRI_READ_STOP_STR;
                m_BasicBRIReader.Execute(bcmd);
                // The flag is cleared after the stop command whatever the reader answers.
                m_fStartContinuousRead = false;
            }
        }
        
        #region Hiding PreviousMethodsFromBasicBRIReader

        /// <summary>
        /// This method toggles polling of the trigger events. Use this method immediately after the BRIReader 
        /// has been opened to support poll mode and all other CIDs in this class or to control which events 
        /// are handled.
        /// </summary>
        [Obsolete("You shouldn't use this method anymore. Use the AutoPollTriggerEvents property instead.")]
        public void SetAutoPollTriggerEvents(Boolean fEnabled) { m_BasicBRIReader.SetAutoPollTriggerEvents(fEnabled); }

        /// <summary>
        /// This method is used to enable or disable the polling of GPO events.
        /// </summary>
        public bool AutoPollTriggerEvents { set { m_BasicBRIReader.SetAutoPollTriggerEvents(value); } }

        #endregion
        /// <summary>
        /// This method sets the GPI trigger action.
        /// </summary>
        /// <param name="aGPITrigger">A valid GPITrigger encapsulating GPI Name, State and Action to be applied when the specified 
        /// GPI Name is asserted or deasserted.</param>
        public virtual bool SetGPITrigger(GPITrigger aGPITrigger)
        {
            // The command text is whatever GPITrigger.ToString produces. Success means the reply
            // parses as OK.
            string sResp = m_BasicBRIReader.Execute(aGPITrigger.ToString());
            return BRIParser.IsOK(sResp);
        }
        /// <summary>
        /// This method deletes the previously set GPI trigger action.
        /// </summary>
        /// <param name="aGPITrigger">A valid GPITrigger encapsulating GPIName, State and Action to be applied when the specified
        /// GPI Name is asserted or deasserted.</param>
        public virtual bool DeleteGPITrigger(GPITrigger aGPITrigger)
        {
            string sResp = m_BasicBRIReader.Execute(aGPITrigger.GetDeleteTriggerCommand());
            return BRIParser.IsOK(sResp);
        }
        /// <summary>
        /// The clause order of the command is READ, then the schema, then TAGTYPE and/or WHERE,
        /// then the report option. Where TAGTYPE goes depends on the BRI version: from version 3 it
        /// is a separate TAGTYPE= argument. Below 3 it goes inside the WHERE clause, alone when
        /// there is no filter, or ANDed after the filter otherwise.
        /// </summary>
        private string createReadCommand(string aFilter, string aFieldSchema, BRIReader.TagReportOptions aReportOption, BRIReader.RFIDTagTypes Tagtypes)
        {
            StringBuilder bcmd = new StringBuilder();
            string _fs = null;
            string _filter = null;
            string _tagtype=null;
            if ((aFieldSchema != null) && (aFieldSchema.Length > 0))
                _fs = aFieldSchema.ToUpper();
            if ((aFilter != null) && (aFilter.Length > 0))
                _filter = aFilter.ToUpper();

            if (Tagtypes != 0)
                _tagtype = Tagtypes.ToString();

            bcmd.Append(BRIConstants.READ_COMMAND);
            //Schema
            if (_fs != null)
            {
                // Parsing the schema here also sets m_sSchemaFields, which Update later indexes in
                // step with each tag's field array. A read with no schema leaves the fields from
                // the previous read in place.
                m_sSchemaFields = BRIParser.parseFieldSchema(SupportClassAdv.ToByteArray(_fs));
                bcmd.Append(BRIConstants.s_SPACE_CHAR);
                // The schema is sent in its original case; only the parsed copy is uppercased.
                bcmd.Append(aFieldSchema);
            }
            //TAGTYPE
            //for BRI_version < 3 work differently from BRI version 3
            if (Tagtypes != 0)
            {
                // Reading BRI_version may send a command to the reader on first use, but only when
                // tag types are given.
                if (ReaderInfo.BRI_version >= 3)
                {
                    bcmd.Append(" TAGTYPE=" + _tagtype);
                }
                else
                {
                    if (_filter == null)
                    {
				        bcmd.Append(BRIConstants.s_SPACE_CHAR);
                        bcmd.Append(BRIConstants.WHERE_KEYWORD);	
                        bcmd.Append(" TAGTYPE="+_tagtype);
                    }
                }
            }

            //FILTER
            if (_filter != null)
            {
                if (Tagtypes != 0)
                {
                    if (ReaderInfo.BRI_version >= 3)
                    {
                        BRIParser.validateReadFilter(SupportClassAdv.ToByteArray(_filter),true);  //enable FILTER by TAGTYPE
                        bcmd.Append(BRIConstants.s_SPACE_CHAR);
                        bcmd.Append(BRIConstants.WHERE_KEYWORD);
                        bcmd.Append(BRIConstants.s_SPACE_CHAR);
                        bcmd.Append(aFilter);
                    }
                    else
                    {
                        BRIParser.validateReadFilter(SupportClassAdv.ToByteArray(_filter),true);  //enable FILTER by TAGTYPE
                        bcmd.Append(BRIConstants.s_SPACE_CHAR);
                        bcmd.Append(BRIConstants.WHERE_KEYWORD);
                        bcmd.Append(BRIConstants.s_SPACE_CHAR);
                        bcmd.Append(aFilter);
                        bcmd.Append(" AND TAGTYPE=" + _tagtype); //append TAGTYPE to the FILTER
                    }
                }
                else
                {
                    // The second argument to validateReadFilter allows or rejects TAGTYPE inside
                    // the filter: allowed from BRI version 3, rejected below it.
                    if (ReaderInfo.BRI_version >= 3)
                    {
                        BRIParser.validateReadFilter(SupportClassAdv.ToByteArray(_filter),true);  //enable FILTER by TAGTYPE
                    }
                    else
                    {
                        BRIParser.validateReadFilter(SupportClassAdv.ToByteArray(_filter),false);  //disable FILTER by TAGTYPE
                    }
                    bcmd.Append(BRIConstants.s_SPACE_CHAR);
                    bcmd.Append(BRIConstants.WHERE_KEYWORD);
                    bcmd.Append(BRIConstants.s_SPACE_CHAR);
                    bcmd.Append(aFilter);
                }
            }
            //TAGREPORT option
            if (BRIReader.TagReportOptions.EVENT == aReportOption)
            {
                bcmd.Append(BRIConstants.s_SPACE_CHAR);
                bcmd.Append(BRIConstants.BRI_TAG_REPORT_EVENT);
            }
            if (BRIReader.TagReportOptions.EVENTALL == aReportOption)
            {
                bcmd.Append(BRIConstants.s_SPACE_CHAR);
                bcmd.Append(BRIConstants.BRI_TAG_REPORT_EVENTALL);
            }
            else if (BRIReader.TagReportOptions.POLL == aReportOption)
            {
                bcmd.Append(BRIConstants.s_SPACE_CHAR);
                bcmd.Append(BRIConstants.BRI_TAG_REPORT_NO);
            }
            return bcmd.ToString();
        }

        /// <summary>
        /// The tag array is replaced, not merged, on every read or poll. The result is true only
        /// when at least one tag came back and no field reported a nonzero status. The lock is the
        /// one TagCount takes.
        /// </summary>
        private bool populateTags(byte[] bResp)
        {
            bool isOK = false;
            lock (m_TagsLock)
            {
                m_Tags = null;
                m_Tags = BRIParser.GetTags(bResp, BRIConstants.FIELD_SEPARATOR);
                // IsTagError is evaluated under m_TagsLock. It reads Tags, which returns m_Tags,
                // so the check sees the array just assigned.
                if ((m_Tags != null) && (m_Tags.Length > 0))
                    isOK = !IsTagError;
            }
            return isOK;
        }
        /// <summary>
        /// Order matters here. ReaderVersionInfo needs an open connection, and ReaderAttributes is
        /// built with the BRI version queried from it. The event handler is attached only after
        /// setup succeeds, so a failure closes the reader with no handler subscribed.
        /// </summary>
        private void init(string aReaderURI)
        {
            try
            {
                this.m_BasicBRIReader.Open(aReaderURI);
                ReaderInfo = new ReaderVersionInfo(this);
                this.Attributes = new ReaderAttributes(m_BasicBRIReader,ReaderInfo.BRI_version);
                Attributes.IDReport = ReaderAttributes.EnableDisable.Enabled;
                Attributes.SetFIELDSEP(BRIConstants.s_FIELD_SEPARATOR);
                this.m_BasicBRIReader.ReaderEvent += new BasicEvent(this.m_BasicBRIReader_BasicReaderEvent);
            }
            catch (Exception ex)
            {
                m_BasicBRIReader.Close();
                // Using "throw ex" rethrows the same exception object, but it resets the stack
                // trace to this point.
                throw ex;
            }
        }

        /// <summary>
        /// This handler runs for every event raised by BasicBRIReader. Each one is forwarded only
        /// when a subscriber exists. DCE events go to EventHandlerDCE first and are then decoded
        /// again for device-state and button sub-events.
        /// </summary>
        private void m_BasicBRIReader_BasicReaderEvent(object sender, BasicReaderEventArgs BasicEvtArgs)
        {
            switch (BasicEvtArgs.EventType)
            {
                case BasicReaderEventArgs.EventTypes.EVT_THERMAL:
                    if (EventHandlerThermal != null)
                        EventHandlerThermal(this, new Thermal_EventArgs(BasicEvtArgs.EventData));
                    break;
                case BasicReaderEventArgs.EventTypes.EVT_BATTERY:
                    if (EventHandlerBattery != null) 
                        EventHandlerBattery(this, new Battery_EventArgs(BasicEvtArgs.EventData));
                    break;
                case BasicReaderEventArgs.EventTypes.EVT_TAG:
                    if (this.EventHandlerTag != null)
                        this.EventHandlerTag(this, new EVTADV_Tag_EventArgs(BasicEvtArgs.EventData));
                    break;
                case BasicReaderEventArgs.EventTypes.EVT_DCE:
                    if (this.EventHandlerDCE != null)
                        this.EventHandlerDCE(this, new EVTADV_DCE_EventArgs(BasicEvtArgs.EventData));

                    DCEstateHelper OBJhelper = new DCEstateHelper(BasicEvtArgs.EventData);
                    switch (OBJhelper._DCEeventType)
                    {
                        case EVTADV_DCE_EventArgs.EVENT_TYPES.DEVICE:

                            // Device-state events are raised only when both a connect state and a
                            // device ID were decoded: state not 0, ID not -1.
                            if ((this.EventHandlerDeviceConnectState != null) && (OBJhelper._ConnStates != 0) && (OBJhelper.DeviceID != -1))
                                this.EventHandlerDeviceConnectState(this, new EVTADV_DeviceConnectStateEventArgs(OBJhelper._ConnStates, OBJhelper.DeviceID));
                            break;
                        case EVTADV_DCE_EventArgs.EVENT_TYPES.BUTTON:
                            if ((this.EventHandlerRFIDButton != null) && (OBJhelper._Button != 0) && (OBJhelper._ButtonState != 0))
                                this.EventHandlerRFIDButton(this, new EVTADV_RFIDButton_EventArgs(OBJhelper._Button, OBJhelper._ButtonState));

                            // The center trigger event is raised for any CENTER button report,
                            // even when the RFID button handler was skipped because the button
                            // state was zero.
                            if ((this.EventHandlerCenterTrigger != null) && (OBJhelper._Button == EVTADV_RFIDButton_EventArgs.RFIDButtonIDs.CENTER))
                            {
                                this.EventHandlerCenterTrigger(this, new EVTADV_CenterTrigger_EventArgs(OBJhelper._CenterState));
                                if (OBJhelper._CenterState == EVTADV_CenterTrigger_EventArgs.STATE.PULLED)
                                {
                                    // A pulled center trigger also injects a synthetic key press
                                    // and release with virtual key 0, so the focused control sees
                                    // input even when no handler consumes the trigger event. The
                                    // second entry carries KEYEVENTF_KEYUP, which makes the pair a
                                    // full down/up cycle.
                                    KEYBOARDINPUT[] inputs = new KEYBOARDINPUT[2]; inputs[0].type = INPUT_KEYBOARD; inputs[1].type = INPUT_KEYBOARD;
                                    inputs[0].wVk = 0; inputs[1].wVk = 0; inputs[1].dwFlags = KEYEVENTF_KEYUP;
                                    // The size passed must match the marshalled KEYBOARDINPUT
                                    // layout: five uints, two ushorts and two more uints give
                                    // 4+2+2+4+4+4+4+4 = 28 bytes. Adding or removing a field in
                                    // the struct means changing this number too.
                                    SendInput(2, inputs, 28);
                                }
                            }
                            break;
                    }//end of switch OBJhelper._DCEeventType
                    break;
                case BasicReaderEventArgs.EventTypes.EVT_TRIGGER:
                    if (this.EventHandlerGPIO != null)
                        this.EventHandlerGPIO(this, new EVTADV_GPIO_EventArgs(BasicEvtArgs.EventData));
                    break;
                case BasicReaderEventArgs.EventTypes.EVT_RADIO:
                    if (this.EventHandlerRadio != null)
                        this.EventHandlerRadio(this, new EVTADV_Radio_EventArgs(BasicEvtArgs.EventData));
                    break;
                case BasicReaderEventArgs.EventTypes.EVT_TRIGGERACTION:
                    if (this.EventHandlerTriggerAction != null)
                        this.EventHandlerTriggerAction(this, new TriggerAction_EventArgs(BasicEvtArgs.EventData));
                    break;
                case BasicReaderEventArgs.EventTypes.EVT_RESET:
                    if (EventHandlerReset != null)
                        EventHandlerReset(this);
                    break;
                case BasicReaderEventArgs.EventTypes.EVT_READER_RECONNECTED:
                    if (this.EventHandlerReaderConnected != null)
                        this.EventHandlerReaderConnected(this);
                    break;
                case BasicReaderEventArgs.EventTypes.EVT_ANTFAULT:
                    if (EventHandlerAntennaFault != null)
                        EventHandlerAntennaFault(this, new AntennaFault_EventArgs(BasicEvtArgs.EventData));
                    break;
                case BasicReaderEventArgs.EventTypes.EVT_NXPALARM:
                    if (EventHandlerNxpAlarm != null)
                        EventHandlerNxpAlarm(this);
                    break;
            }//end of switch evttype

        }

        #region Helper

        /// <summary>
        /// This method checks whether the specified RFID button is enabled.
        /// </summary>
        /// <param name="ButtonID">The button to check.</param>
        public bool IsRFIDButtonEnabled(BRIReader.RFIDButtonIDs ButtonID)
        {
            bool IsButtonEnabled = false;
            try
            {
                if (IsConnected)
                {
                    // The button name comes from the enum's ToString, so renaming a member of
                    // RFIDButtonIDs changes the command sent to the reader.
                    String bresp = Execute("DCE BUTTON " + ButtonID.ToString());
                    // The reply must echo the button name, followed at some point by "=ON". Any
                    // "=ON" after the name counts, even one belonging to a later button in the
                    // same reply.
                    int index = bresp.IndexOf(ButtonID.ToString());
                    if (index != -1)
                    {
                        index = bresp.IndexOf("=ON", index);
                        IsButtonEnabled = (index != -1) ? true : false;
                    }
                }
            }
            catch
            {
                IsButtonEnabled = false;
            }
            return IsButtonEnabled;
        }

        /// <summary>
        /// This method enables the specified RFID button.
        /// </summary>
        /// <param name="ButtonID">The button to enable.</param>
        public bool RFIDButtonEnable(BRIReader.RFIDButtonIDs ButtonID)
        {
            bool IsOkay = false;
            try
            {
                if (IsConnected)
                {
                    String bresp = Execute("DCE BUTTON " + ButtonID.ToString() + "=ON");
                    // Success is inferred from the absence of "ERR" anywhere in the reply. An
                    // exception or a lost connection returns false.
                    if (bresp.IndexOf("ERR") == -1)
                        IsOkay = true;
                }
            }
            catch
            {
                IsOkay = false;
            }
            return IsOkay;
        }

        /// <summary>
        /// This method disables the specified RFID button.
        /// </summary>
        /// <param name="ButtonID">The button to disable.</param>
        public bool RFIDButtonDisable(BRIReader.RFIDButtonIDs ButtonID)
        {
            bool IsOkay = false;
            try
            {
                if (IsConnected)
                {
                    String bresp = Execute("DCE BUTTON " + ButtonID.ToString() + "=OFF");
                    if (bresp.IndexOf("ERR") == -1)
                        IsOkay = true;
                }
            }
            catch
            {
                IsOkay = false;
            }
            return IsOkay;
        }

        #endregion

        #region structs
        /// <summary>
        /// Sequential layout is required because SendInput reads the fields by offset. The private
        /// and unused fields are never written, but they pad the struct to the 28 bytes passed as
        /// cbSize.
        /// </summary>
        [StructLayoutAttribute(LayoutKind.Sequential)]
        internal struct KEYBOARDINPUT
        {
            public uint type;
            public ushort wVk;
            private ushort wScan;
            public uint dwFlags;
            private uint time;
            private uint dwExtraInfo;
            private uint unused1;
            private uint unused2;
        }
        #endregion

        /// <summary>
        /// This method sets the direct input to the focused control.
        /// </summary>
        /// <param name="cInputs">Number of structures in the inputs array</param>
        /// <param name="inputs">An array of INPUT structures. Each structure represents an event to be inserted into the keyboard</param>
        /// <param name="cbSize">Size, in bytes, of an INPUT structure</param>
        [DllImport("coredll.dll", SetLastError = true)]
        internal static extern uint SendInput(uint cInputs, KEYBOARDINPUT[] inputs, int cbSize);
    }
}
