/*
 * Mirrors one numbered imaging scenario on the managed side and pushes its settings to the native
 * imager library. The constructor reads every setting for its index from native code into backing
 * fields, then sets compression, padding, file name and output type. Most properties only record a
 * new value and raise a matching Dirty flag. Apply then opens a native command batch, adds one
 * command per flagged setting and executes the batch under a lock shared by all instances. The
 * file, caption, date-time and quality properties instead call native code at once. TestValues
 * rejects out-of-range input with ArgumentException before the value is stored.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Intermec.DataCollection
{
    #region Scenario
    /////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Scenario object used to create and control a single scenario.
    /// It is not reccomanded that you create this object.  Insted access it
    /// through scenarios collection.
    /// This class manages all the scenario level propereties and denotes which 
    /// ones have changed since the last apply.  When Apply() is called on the 
    /// scenario level all the changed commands are applied all at once.  This 
    /// improves the speed of configuring a custom scenario for the picture 
    /// taking engine.  
    /// When the scenario object is finalized it Disables the scenario 
    /// and applies the result immediatly.
    /// </summary>
    public class scenario
    {
        /// <summary>
        /// The index of the scenario stored in the scenario object, for internal use
        /// </summary>
        public int Index;

        /// <summary>
        /// Guards the shared native command batch so one batch is built and executed at a time.
        /// </summary>
        private static readonly object BatchLock = new object();

        /// <summary>
        /// Builds and runs one native batch. BeginCommands opens it, and each property whose Dirty
        /// flag is set adds a command carrying this scenario's Index and that setting's field id.
        /// ExecuteCommands then sends the commands together. Settings without a flag are not sent,
        /// so a scenario with no changes still opens and executes a batch that holds no commands.
        /// </summary>
        public void Apply()
        {
            // The batch lives in the native library, not in this object. The static lock keeps two
            // scenarios, or a finalizer thread, from mixing commands into one batch.
            lock (BatchLock)
            {
                BeginCommands();
                if (DirtyMode)
                    AddCommandByte(Index, 0x40, (byte)(Mode));
                if (DirtyBarcodeIdentifier)
                    AddCommandByte(Index, 0x44, (byte)(BarcodeIdentifier));
                // Integer settings are added with AddCommandInt. The two offsets below use
                // AddCommandInt16 instead, and their setters limit them to -32767..32767.
                if (DirtyBarcodeLength)
                    AddCommandInt(Index, 0x80, BarcodeLength);
                // The mask is sent as a string. Its setter limits it to 26 characters.
                if (DirtyBarcodeMask)
                    AddCommandString(Index, 0xC0, BarcodeMask);
                if (DirtyBarcodeWidth)
                    AddCommandInt(Index, 0x94, BarcodeWidth);
                if (DirtyBarcodeHeight)
                    AddCommandInt(Index, 0x98, BarcodeHeight);
                if (DirtyHorizontalOffset)
                    AddCommandInt16(Index, 0x84, HorizontalOffset);
                if (DirtyVerticalOffset)
                    AddCommandInt16(Index, 0x88, VerticalOffset);
                if (DirtyAreaWidth)
                    AddCommandInt(Index, 0x8C, AreaWidth);
                if (DirtyAreaHeight)
                    AddCommandInt(Index, 0x90, AreaHeight);
                if (DirtyAutomaticCorrection)
                    AddCommandByte(Index, 0x54, (byte)(AutomaticCorrection));
                if (DirtyFocusCheck)
                    AddCommandByte(Index, 0x48, (byte)(FocusCheck));
                if (DirtyImageRatioCheck)
                    AddCommandByte(Index, 0x50, (byte)(ImageRatioCheck));
                // Each enum setting is narrowed to a byte for AddCommandByte; all named members of
                // these enums fit in one byte.
                if (DirtyProjectiveMappingResolution)
                    AddCommandByte(Index, 0x60, (byte)ProjectiveMappingResolution);
                if (DirtyOutputFormat)
                    AddCommandByte(Index, 0x64, (byte)(OutputFormat));
                if (DirtyOutputCompression)
                    AddCommandByte(Index, 0x68, (byte)(OutputCompression));
                // QualitySetting and Filtering are already bytes, so they are passed without a
                // cast.
                if (DirtyQualitySetting)
                    AddCommandByte(Index, 0x5C, QualitySetting);
                if (DirtyContrastEnhancement)
                    AddCommandByte(Index, 0x6C, (byte)(ContrastEnhancement));
                if (DirtySharpening)
                    AddCommandByte(Index, 0x70, (byte)(Sharpening));
                if (DirtyFiltering)
                    AddCommandByte(Index, 0x74, Filtering);

                ExecuteCommands();
            }
        }

        #region imports
        /// <summary>
        /// Fills every setting of one scenario through ref parameters. It also writes the mask into
        /// the caller's StringBuilder, which has room for LenBarcodeMask characters. Only the
        /// constructor calls it.
        /// </summary>
        [DllImport("ITCImager.DLL", EntryPoint = "GetScenarioParameters")]
        internal extern static int GetScenarioParameters(
                                                int ScenarioIndex,
                                                ref int iMode,
                                                ref int iBCID,
                                                ref int FocusCheck,
                                                ref int ImageRatio,
                                                ref int AutoCorrection,
                                                ref int QualitySettings,
                                                ref int ProjectiveMapping,
                                                ref int OutputFormat,
                                                ref int OutputCompression,
                                                ref int ContrastEnhancement,
                                                ref int EdgeEnhancement,
                                                ref int Filtering,
                                                ref int BarcodeLength,
                                                ref int HorizontalOffset,
                                                ref int VerticalOffset,
                                                ref int AreaWidth,
                                                ref int AreaHeight,
                                                ref int BarcodeWidth, 
                                                ref int BarcodeHeight,
                                                StringBuilder BarcodeMask,
                                                int LenBarcodeMask);

        /// <summary>
        /// The AddCommand imports append to the batch opened by BeginCommands. Scenario is the
        /// scenario index and FID picks the setting.
        /// </summary>
        [DllImport("ITCImager.DLL", EntryPoint = "AddCommandInt")]
        internal extern static void AddCommandInt(int Scenario, byte FID, int value);

        [DllImport("ITCImager.DLL", EntryPoint = "AddCommandInt16")]
        internal extern static void AddCommandInt16(int Scenario, byte FID, int value);

        [DllImport("ITCImager.DLL", EntryPoint = "AddCommandByte")]
        internal extern static void AddCommandByte(int Scenario, byte FID, byte value);
 
        [DllImport("ITCImager.DLL", EntryPoint = "AddCommandString")]
        internal extern static void AddCommandString(int Scenario, byte FID, string value);
       
        /// <summary>
        /// Opens the batch that ExecuteCommands sends. Apply calls the two in that order under
        /// BatchLock.
        /// </summary>
        [DllImport("ITCImager.DLL", EntryPoint = "BeginCommands")]
        internal extern static void BeginCommands();

        [DllImport("ITCImager.DLL", EntryPoint = "EndCommands")]
        internal extern static void EndCommands();

        [DllImport("ITCImager.DLL", EntryPoint = "ExecuteCommands")]
        internal extern static void ExecuteCommands();

        /// <summary>
        /// The SetScenario imports take effect at once, outside the batch. They back the file,
        /// caption, date-time and quality properties.
        /// </summary>
        [DllImport("ITCImager.DLL", EntryPoint = "SetScenarioFilename")]
        internal extern static void SetScenarioFilename(int scenario, string Filename);

        [DllImport("ITCImager.DLL", EntryPoint = "SetScenarioFileType")]
        internal extern static void SetScenarioFileType(int scenario, int FileOutputFormat);

        [DllImport("ITCImager.DLL", EntryPoint = "SetScenarioFilePadding")]
        internal extern static void SetScenarioFilePadding(int scenario, int filePad);

        [DllImport("ITCImager.DLL", EntryPoint = "SetScenarioCaptionString")]
        internal extern static void SetScenarioCaptionString(int scenario, string caption);

        [DllImport("ITCImager.DLL", EntryPoint = "SetScenarioDateTimePos")]
        internal extern static void SetScenarioDateTimePos(int scenario, int pos);

        [DllImport("ITCImager.DLL", EntryPoint = "SetScenarioCaptionPos")]
        internal extern static void SetScenarioCaptionPos(int scenario, int pos);

        [DllImport("ITCImager.DLL", EntryPoint = "SetScenarioImageQuality")]
        internal extern static void SetScenarioImageQuality(int scenario, int ImageQuality);


        internal enum ISCPreturnValues : int
        {
            Error = (0),
            Success = (1)
        }

        /// <summary>
        /// Private, so only this class chooses a compression; the constructor selects JPEG.
        /// </summary>
        private enum OutputCompressionType : int
        {
            None = 0x00000000,
            JPEG = 0x00000001,
            RLE = 0x00000002
        }
        #endregion 

        /// <summary>
        /// The finalizer sets Disabled before its last Apply.
        /// </summary>
        public enum ModeType : int
        {
            Disabled = 0x00000000,
            Regular = 0x00000001,
            Framing = 0x00000002,
        }

        //All Barcodes defined in this Enumeration
        public enum BarcodeIdentifierType : int
        {
            ID_NULL = 0x00000000,
            ID_EAN13 = 0x00000001,
            ID_EAN8 = 0x00000002,
            ID_UPCA = 0x00000003,
            ID_UPCE = 0x00000004,
            ID_EAN13_ADD2 = 0x00000005,
            ID_EAN8_ADD2 = 0x00000006,
            ID_UPCA_ADD2 = 0x00000007,
            ID_UPCE_ADD2 = 0x00000008,
            ID_EAN13_ADD5 = 0x00000009,
            ID_EAN8_ADD5 = 0x0000000a,
            ID_UPCA_ADD5 = 0x0000000b,
            ID_UPCE_ADD5 = 0x0000000c,
            ID_39 = 0x0000000d,
            ID_RESERVED1 = 0x0000000e,
            ID_ITF = 0x0000000f,
            ID_25S = 0x00000010,
            ID_25M = 0x00000011,
            ID_RESERVED2 = 0x00000012,
            ID_CODABAR = 0x00000013,
            ID_AMES = 0x00000014,
            ID_MSI = 0x00000015,
            ID_PLESSEY = 0x00000016,
            ID_128 = 0x00000017,
            ID_16K = 0x00000018,
            ID_93 = 0x00000019,
            ID_11 = 0x0000001a,
            ID_TELEPEN = 0x0000001b,
            ID_49 = 0x0000001c,
            ID_39CPI = 0x0000001d,
            ID_CDBCK_A = 0x0000001e,
            ID_CDBCK_F = 0x0000001f,
            ID_CDBCK_256 = 0x00000020,
            ID_PDF = 0x00000021,
            ID_EAN128 = 0x00000022,
            ID_ISBT128 = 0x00000023,
            ID_MICRO_PDF = 0x00000024,
            ID_RSS_14 = 0x00000025,
            ID_RSS_LI = 0x00000026,
            ID_RSS_EX = 0x00000027,
            ID_DATAMATRIX = 0x00000028,
            ID_QR = 0x00000029,
            ID_MAXICODE = 0x0000002a,
            ID_RSS_14_CCA = 0x0000002b,
            ID_RSS_LI_CCA = 0x0000002c,
            ID_RSS_EX_CCA = 0x0000002d,
            ID_UCCEAN128_CCA = 0x0000002e,
            ID_EAN13_CCA = 0x0000002f,
            ID_EAN8_CCA = 0x00000030,
            ID_UPCA_CCA = 0x00000031,
            ID_UPCE_CCA = 0x00000032,
            ID_RSS_14_CCB = 0x00000033,
            ID_RSS_LI_CCB = 0x00000034,
            ID_RSS_EX_CCB = 0x00000035,
            ID_UCCEAN128_CCB = 0x00000036,
            ID_EAN13_CCB = 0x00000037,
            ID_EAN8_CCB = 0x00000038,
            ID_UPCA_CCB = 0x00000039,
            ID_UPCE_CCB = 0x0000003a,
            ID_UCCEAN128_CCC = 0x0000003b,
            ID_ISBN = 0x0000003c,
            ID_POSTNET = 0x0000003d,
            ID_PLANET = 0x0000003e,
            ID_BPO = 0x0000003f,
            ID_CANADAPOST = 0x00000040,
            ID_AUSTRALIANPOST = 0x00000041,
            ID_JAPANPOST = 0x00000042,
            ID_DUTCHPOST = 0x00000043,
            ID_CHINAPOST = 0x00000044,
            ID_KOREANPOST = 0x00000045,
            ID_TLC39 = 0x00000046,
            ID_TRIOPTIC = 0x00000047,
            ID_ISMN = 0x00000048,
            ID_ISSN = 0x00000049,
            ID_AZTEC = 0x0000004a
        }

        public enum FocusType : int
        {
            Disabled = 0x00000000,
            Medium = 0x00000001,
            High = 0x00000002
        }

        /// <summary>
        /// Apply sends this as a single byte through AddCommandByte, like every other enum setting.
        /// </summary>
        public enum AutomaticCorrectionType : int
        {
            Disabled = 0x00000000,
            HorizontalOnly = 0x00000001,
            VerticalOnly = 0x00000002,
            Both = 0x00000003
        }

        public enum EnableDisable : int
        {
            Disable = 0x00000000,
            Enable = 0x00000001
        }

        public enum ProjectiveMappingResolutionType : int
        {
            Disabled = 0x00000000,
            Automatic = 0x00000001,
            Fixed_1Pixel = 0x00000002,
            Fixed_2Pixels = 0x00000003,
            Fixed_3Pixels = 0x00000004,
            Fixed_4Pixels = 0x00000005
        }

        public enum OutputFormatMode : int
        {
            GrayScale = 0x00000000,
            Binary = 0x00000001
        }

        /// <summary>
        /// Passed as an int to SetScenarioFileType. The constructor selects JPG.
        /// </summary>
        public enum FileOutputFormatType : int
        {
            BMP = 0x00000000,
            JPG = 0x00000001
        }

        /// <summary>
        /// Passed as an int to SetScenarioFilePadding. The constructor selects None.
        /// </summary>
        public enum FilePaddingType : int
        {
            None = 0x00000000,
            IncrementalCounter = 0x00000001,
            DateTime = 0x00000002
        }

        public enum DateTimePositionType : int
        {
            Disabled = 0x00000000,
            LowerRight = 0x00000001,
            LowerLeft = 0x00000002,
            UpperRight = 0x00000003,
            UpperLeft = 0x00000004
        }

        public enum CaptionPositionType : int
        {
            Disabled = 0x00000000,
            LowerRight = 0x00000001,
            LowerLeft = 0x00000002,
            LowerCenter = 0x00000003,
            UpperRight = 0x00000004,
            UpperLeft = 0x00000005,
            UpperCenter = 0x00000006,
            Center = 0x00000007
        }

        /// <summary>
        /// Reads the current native settings for Idx into the backing fields. Direct field writes
        /// leave every Dirty flag false, so Apply sends only values changed later through the
        /// properties.
        /// </summary>
        public scenario(int Idx)
        {
            Index = Idx;
            int mode = 0;
            int barcodeIdentifier = 0;
            int focusCheck = 0;
            int imageRatioCheck = 0;
            int automaticCorrection = 0;
            int qualitySetting = 0;
            int projectiveMappingResolution = 0;
            int outputFormat = 0;
            int outputCompression = 0;
            int contrastEnhancement = 0;
            int sharpening = 0;
            int filtering = 0;
            int barcodeLength = 0; 
            int horizontalOffset = 0; 
            int verticalOffset = 0; 
            int areaWidth = 0; 
            int areaHeight = 0; 
            int barcodeWidth = 0; 
            int barcodeHeight = 0;
            // The mask buffer holds 256 characters, and its Capacity is passed as the limit the
            // native call may fill.
            StringBuilder barcodeMask = new StringBuilder(256);
            // Each ref local starts at zero and receives its native value. The sharpening local
            // sits in the EdgeEnhancement position, so Sharpening mirrors the native
            // edge-enhancement value.
            GetScenarioParameters(Idx, ref mode,
                                        ref barcodeIdentifier,
                                        ref focusCheck,
                                        ref imageRatioCheck,
                                        ref automaticCorrection,
                                        ref qualitySetting,
                                        ref projectiveMappingResolution,
                                        ref outputFormat,
                                        ref outputCompression,
                                        ref contrastEnhancement,
                                        ref sharpening,
                                        ref filtering,
                                        ref barcodeLength,
                                        ref horizontalOffset,
                                        ref verticalOffset,
                                        ref areaWidth,
                                        ref areaHeight,
                                        ref barcodeWidth,
                                        ref barcodeHeight,
                                        barcodeMask, 
                                        barcodeMask.Capacity);
            // Casting an int to an enum accepts any number, so a native value with no named member
            // is kept as that number.
            _Mode = (ModeType)mode;
            _BarcodeIdentifier = (BarcodeIdentifierType)barcodeIdentifier;
            _FocusCheck = (FocusType)focusCheck;
            _ImageRatioCheck = imageRatioCheck;
            _AutomaticCorrection = (AutomaticCorrectionType)automaticCorrection;
            _ProjectiveMappingResolution = (ProjectiveMappingResolutionType)projectiveMappingResolution;
            _OutputFormat = (OutputFormatMode)outputFormat;
            _ContrastEnhancement = (EnableDisable)contrastEnhancement;
            _Sharpening = (EnableDisable)sharpening;
            // Narrowed to a byte without a check, so only the low 8 bits of the native value are
            // kept. For example, 300 becomes 44.
            _Filtering = (byte)filtering;
            _BarcodeLength = barcodeLength;
            _HorizontalOffset = horizontalOffset;
            _VerticalOffset = verticalOffset;
            _AreaHeight = areaHeight;
            _AreaWidth = areaWidth;
            _BarcodeHeight = barcodeHeight;
            _BarcodeWidth = barcodeWidth;
            _BarcodeMask = barcodeMask.ToString(); 
            _QualitySetting = (byte)qualitySetting;
            _OutputCompression = (OutputCompressionType)outputCompression;
            // Set through the property after the raw read. If the native value was not JPEG,
            // compression is flagged and sent on the next Apply.
            this.OutputCompression = OutputCompressionType.JPEG;
            // These three setters call native code immediately, so every new scenario gets no
            // padding, the base name \SigCap and JPG output.
            FilePadding = FilePaddingType.None;
            Filename = "\\SigCap";
            FileOutputFormat = FileOutputFormatType.JPG;
            
        }
        /// <summary>
        /// On finalization the scenario is set to Disabled and pushed with Apply, which also sends
        /// any other flagged changes still pending. This runs on the finalizer thread and takes the
        /// same static lock as any other Apply.
        /// </summary>
        ~scenario()
        {
            Mode = ModeType.Disabled;
            Apply();
        }

        #region Properties
        /// <summary>
        /// Each queued property follows this pattern: a backing field, a Dirty flag that Apply
        /// reads, and a setter that raises the flag only when the value differs. Assigning the
        /// current value therefore queues nothing.
        /// </summary>
        ModeType _Mode;
        bool DirtyMode = false;
        public ModeType Mode
        {
            get
            {
                return _Mode;
            }
            set
            {
                if (value != _Mode)
                {
                    _Mode = value;
                    DirtyMode = true;
                }
            }
        }

        BarcodeIdentifierType _BarcodeIdentifier;
        bool DirtyBarcodeIdentifier = false;
        public BarcodeIdentifierType BarcodeIdentifier
        {
            get
            {
                return _BarcodeIdentifier;
            }
            set
            {
                if (value != _BarcodeIdentifier)
                {
                    _BarcodeIdentifier = value;
                    DirtyBarcodeIdentifier = true;
                }
            }
        }

        int _BarcodeLength;
        bool DirtyBarcodeLength = false;
        public int BarcodeLength
        {
            get
            {
                return _BarcodeLength;
            }
            set
            {
                if (value != _BarcodeLength)
                {
                    // Checked only when the value differs. An out-of-range value throws before it
                    // replaces the field: 65535 is accepted and 65536 throws.
                    TestValues(value, 0, 65535, "BarcodeLength");
                    _BarcodeLength = value;
                    DirtyBarcodeLength = true;
                }
            }
        }

        string _BarcodeMask;
        bool DirtyBarcodeMask = false;
        public string BarcodeMask
        {
            get
            {
                return _BarcodeMask;
            }
            set
            {
                // Unlike the numeric setters, the length check runs before the equality test, so
                // even an unchanged mask is checked. A 27-character mask throws, and a null value
                // fails when Length is read.
                TestValues(value.Length, 0, 26, "Barcode Mask Length");
                if (value != _BarcodeMask)
                {
                    _BarcodeMask = value;
                    DirtyBarcodeMask = true;
                }
            }
        }

        int _BarcodeWidth;
        bool DirtyBarcodeWidth = false;
        public int BarcodeWidth
        {
            get
            {
                return _BarcodeWidth;
            }
            set
            {
                if (value != _BarcodeWidth)
                {
                    TestValues(value, 0, 65535, "BarcodeWidth");
                    _BarcodeWidth = value;
                    DirtyBarcodeWidth = true;
                }
            }
        }

        int _BarcodeHeight;
        bool DirtyBarcodeHeight = false;
        public int BarcodeHeight
        {
            get
            {
                return _BarcodeHeight;
            }
            set
            {
                if (value != _BarcodeHeight)
                {
                    TestValues(value, 0, 65535, "BarcodeHeight");
                    _BarcodeHeight = value;
                    DirtyBarcodeHeight = true;
                }
            }
        }

        int _HorizontalOffset;
        bool DirtyHorizontalOffset = false;
        public int HorizontalOffset
        {
            get
            {
                return _HorizontalOffset;
            }
            set
            {
                if (value != _HorizontalOffset)
                {
                    // The accepted range is -32767..32767, one above the Int16 minimum. Apply
                    // sends this setting with AddCommandInt16.
                    TestValues(value, -32767, 32767, "HorizontalOffset");
                    _HorizontalOffset = value;
                    DirtyHorizontalOffset = true;
                }
            }
        }

        int _VerticalOffset;
        bool DirtyVerticalOffset = false;
        public int VerticalOffset
        {
            get
            {
                return _VerticalOffset;
            }
            set
            {
                if (value != _VerticalOffset)
                {
                    TestValues(value, -32767, 32767, "VerticalOffset");
                    _VerticalOffset = value;
                    DirtyVerticalOffset = true;
                }
            }
        }

        int _AreaWidth;
        bool DirtyAreaWidth = false;
        public int AreaWidth
        {
            get
            {
                return _AreaWidth;
            }
            set
            {
                if (value != _AreaWidth)
                {
                    TestValues(value, 0, 65535, "AreaWidth");
                    _AreaWidth = value;
                    DirtyAreaWidth = true;
                }
            }
        }

        int _AreaHeight;
        bool DirtyAreaHeight = false;
        public int AreaHeight
        {
            get
            {
                return _AreaHeight;
            }
            set
            {
                if (value != _AreaHeight)
                {
                    TestValues(value, 0, 65535, "AreaHeight");
                    _AreaHeight = value;
                    DirtyAreaHeight = true;
                }
            }
        }
        
        AutomaticCorrectionType _AutomaticCorrection;
        bool DirtyAutomaticCorrection = false;
        public AutomaticCorrectionType AutomaticCorrection
        {
            get
            {
                return _AutomaticCorrection;
            }
            set
            {
                if (value != _AutomaticCorrection)
                {
                    _AutomaticCorrection = value;
                    DirtyAutomaticCorrection = true;
                }
            }
        }

        FocusType _FocusCheck;
        bool DirtyFocusCheck = false;
        public FocusType FocusCheck
        {
            get
            {
                return _FocusCheck;
            }
            set
            {
                if (value != _FocusCheck)
                {
                    _FocusCheck = value;
                    DirtyFocusCheck = true;
                }
            }
        }

        int _ImageRatioCheck;
        bool DirtyImageRatioCheck = false;
        public int ImageRatioCheck
        {
            get
            {
                return _ImageRatioCheck;
            }
            set
            {
                if (value != _ImageRatioCheck)
                {
                    // Accepts 0..100. For example, 101 throws "ImageRatioCheck - Min value: 0 Max
                    // value: 100 Value: 101".
                    TestValues(value, 0, 100, "ImageRatioCheck");
                    _ImageRatioCheck = value;
                    DirtyImageRatioCheck = true;
                }
            }
        }

        ProjectiveMappingResolutionType _ProjectiveMappingResolution;
        bool DirtyProjectiveMappingResolution = false;
        public ProjectiveMappingResolutionType ProjectiveMappingResolution
        {
            get
            {
                return _ProjectiveMappingResolution;
            }
            set
            {
                if (value != _ProjectiveMappingResolution)
                {
                    _ProjectiveMappingResolution = value;
                    DirtyProjectiveMappingResolution = true;
                }
            }
        }

        OutputFormatMode _OutputFormat;
        bool DirtyOutputFormat = false;
        public OutputFormatMode OutputFormat
        {
            get
            {
                return _OutputFormat;
            }
            set
            {
                if (value != _OutputFormat)
                {
                    _OutputFormat = value;
                    DirtyOutputFormat = true;
                }
            }
        }

        OutputCompressionType _OutputCompression;
        bool DirtyOutputCompression = false;
        /// <summary>
        /// Has no access modifier, so it is private. Only the constructor assigns it, and Apply
        /// sends it when flagged.
        /// </summary>
        OutputCompressionType OutputCompression
        {
            get
            {
                return _OutputCompression;
            }
            set
            {
                if (value != _OutputCompression)
                {
                    _OutputCompression = value;
                    DirtyOutputCompression = true;
                }
            }
        }

        byte _QualitySetting;
        bool DirtyQualitySetting = false;
        public byte QualitySetting
        {
            get
            {
                return _QualitySetting;
            }
            // Unlike the other queued properties, this setter also calls SetScenarioImageQuality
            // on every assignment, including an unchanged value. The native quality therefore
            // changes at once, and Apply sends it again if it is flagged.
            set
            {
                if (value != _QualitySetting)
                {
                    // The value is a byte, so 101 through 255 pass the type but fail this check;
                    // 120 throws, for example.
                    TestValues(value, 0, 100, "QualitySetting");
                    _QualitySetting = value;
                    DirtyQualitySetting = true;
                }
                // Sets quality of JPEG image and based on filename extension Filename(100).JPG
                SetScenarioImageQuality(Index, value);
                
            }
        }

        EnableDisable _ContrastEnhancement;
        bool DirtyContrastEnhancement = false;
        public EnableDisable ContrastEnhancement
        {
            get
            {
                return _ContrastEnhancement;
            }
            set
            {
                if (value != _ContrastEnhancement)
                {
                    _ContrastEnhancement = value;
                    DirtyContrastEnhancement = true;
                }
            }
        }

        EnableDisable _Sharpening;
        bool DirtySharpening = false;
        public EnableDisable Sharpening
        {
            get
            {
                return _Sharpening;
            }
            set
            {
                if (value != _Sharpening)
                {
                    _Sharpening = value;
                    DirtySharpening = true;
                }
            }
        }

        byte _Filtering;
        bool DirtyFiltering = false;
        public byte Filtering
        {
            get
            {
                return _Filtering;
            }
            set
            {
                if (value != _Filtering)
                {
                    // With a byte value and an inclusive 0..255 range, this check cannot fail;
                    // only the change test decides whether the flag is raised.
                    TestValues(value, 0, 255, "Filtering");
                    _Filtering = value;
                    DirtyFiltering = true;
                }
            }
        }

        string _Filename;
        public string Filename
        {
            get
            {
                return _Filename;
            }
            set
            {
                // Allows up to 100 characters, counted before the extension is removed.
                TestValues(value.Length, 0, 100, "Filename");
                string[] temp;
                // Everything from the first dot on is dropped. For example, "photo.v2.jpg" splits
                // into three parts and is stored as "photo", while a name without a dot is stored
                // unchanged.
                temp = value.Split('.');
                if (temp.Length > 1)
                {
                    _Filename = temp[0];
                }
                else
                {
                    _Filename = value;
                }
                
                // Sent at once, outside the batch. The output type comes from FileOutputFormat,
                // not from the removed extension.
                SetScenarioFilename(Index, _Filename);
            }
        }

        FilePaddingType _filePad;
        public FilePaddingType FilePadding
        {
            get
            {
                return _filePad;
            }
            set
            {
                // There is no equality test and no Dirty flag: each assignment stores the value
                // and calls the native setter at once. FileOutputFormat, DateTimePosition and
                // CaptionPosition work the same way.
                _filePad = value;
                SetScenarioFilePadding(Index, (int)_filePad);
            }
        }
        
        FileOutputFormatType _FileOutputFormat;
        public FileOutputFormatType FileOutputFormat
        {
            get
            {
                return _FileOutputFormat;
            }
            set
            {
                _FileOutputFormat = value;
                SetScenarioFileType(Index, (int)_FileOutputFormat);
            }
        }

        DateTimePositionType _DateTimePosition;
        public DateTimePositionType DateTimePosition
        {
            get
            {
                return _DateTimePosition;
            }
            set
            {
                _DateTimePosition = value;
                SetScenarioDateTimePos(Index, (int)_DateTimePosition);
            }
        }

        CaptionPositionType _CaptionPosition;
        public CaptionPositionType CaptionPosition
        {
            get
            {
                return _CaptionPosition;
            }
            set
            {
                _CaptionPosition = value;
                SetScenarioCaptionPos(Index, (int)_CaptionPosition);
            }
        }

        string _CaptionString;
        public string CaptionString
        {
            get
            {
                return _CaptionString;
            }
            set
            {
                // The caption is limited to 64 characters. A 65-character string throws before the
                // field or the native caption changes.
                TestValues(value.Length, 0, 64, "CaptionString");
                _CaptionString = value;
                SetScenarioCaptionString(Index,_CaptionString);
            }
        }
        #endregion  Properties

        /// <summary>
        /// Shared range check with inclusive bounds. The message names the property and lists min,
        /// max and the rejected value, for example "AreaWidth - Min value: 0 Max value: 65535
        /// Value: -1".
        /// </summary>
        private void TestValues(int value, int min, int max, string PropertieName)
        {
            if ((value < min) || (value > max))
            {
                throw new System.ArgumentException(PropertieName +
                    " - Min value: " + min.ToString() +
                    " Max value: " + max.ToString() +
                    " Value: " + value.ToString()); 
            }
        }
    }
    #endregion Scenario
}
