/*
 * Wraps the native ITCRFID library so a .NET caller can drive an RFID reader through one object. A
 * constructor checks the library version, starts the native session and gets the handle, then Init
 * builds the error, dispatcher and property helpers around that handle. The public methods send
 * commands, writes and tag-table loads through the handle, store each result code in LastError and
 * a shared Hresult, and can play sounds that report the outcome. The handle is released by Dispose
 * or the finalizer.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Intermec.DataCollection.RFID
{
	public class Reader:MessageDispatcher, IDisposable
    {
        /// <summary>
        /// Shared error holder. Most methods write the latest native return code into it, and
        /// GetLastErrorMessage reads its message back. It stays null until Init runs.
        /// </summary>
        private Hresult hResult = null;       
        /// <summary>
        /// Built in Init around the same handle. AutonomousMode and the parameterless loadSWTT read
        /// it, so it must exist before they are used.
        /// </summary>
        public ReaderProperties ReaderProperty;

        [DllImport(@"ITCRFID.dll", CharSet = CharSet.Unicode)]
        private static extern int ITCRFID_StartAll(ref System.IntPtr comHandle,
            string ConfigFileName);

        [DllImport(@"ITCRFID.dll", CharSet = CharSet.Unicode)]
        private static extern int ITCRFID_StopAll(ref System.IntPtr comHandle);

        [DllImport(@"ITCRFID.dll", CharSet = CharSet.Unicode)]
        private static extern int ITCRFID_Open(System.IntPtr comHandle,
            string Device);

        [DllImport(@"ITCRFID.dll", CharSet = CharSet.Unicode)]
        private static extern int ITCRFID_PlaySndFile(string sound);

        [DllImport(@"ITCRFID.dll", CharSet = CharSet.Unicode)]
        private static extern int ITCRFID_PlaySndMemory(byte[] sound);

        [DllImport(@"ITCRFID.dll", CharSet = CharSet.Unicode)]
        private static extern int ITCRFID_Close(System.IntPtr comHandle);

        [DllImport(@"ITCRFID.dll", CharSet = CharSet.Unicode)]
        private static extern int ITCRFID_SetAttribute(System.IntPtr comHandle,
            string Attribute, string data);

        [DllImport(@"ITCRFID.dll", CharSet = CharSet.Unicode)]
        private static extern int ITCRFID_GetAttribute(System.IntPtr comHandle,
            string Attribute, System.Text.StringBuilder data);

        [DllImport(@"ITCRFID.dll", CharSet = CharSet.Unicode)]
        private static extern bool ITCRFID_GetErrorString(IntPtr pHandle, int
            ErrorNumber, System.Text.StringBuilder lpErrorString);

        [DllImport(@"ITCRFID.dll", CharSet = CharSet.Unicode)]
        private static extern int ITCRFID_GetXMLData(IntPtr pHandle, System.Text.StringBuilder
            pszXML_Tags, int XMLLen);

        [DllImport(@"ITCRFID.dll", CharSet = CharSet.Unicode)]
        private static extern int ITCRFID_Command(IntPtr pHandle,
            string Command, out int XMLSize, out int ValidTags);

        [DllImport(@"ITCRFID.dll", CharSet = CharSet.Unicode)]
        private static extern int ITCRFID_Write(IntPtr pHandle, string
            XMLDoc);

        [DllImport(@"ITCRFID.dll", CharSet = CharSet.Unicode)]
        private static extern int ITCRFID_FindFirstReader(IntPtr pHandle,
            string reader, string filename);

        [DllImport(@"ITCRFID.dll", CharSet = CharSet.Unicode)]
        private static extern int ITCRFID_FindNextReader(IntPtr pHandle,
            string reader);

        [DllImport(@"ITCRFID.dll", CharSet = CharSet.Unicode)]
        private static extern void ITCRFID_UnloadSWTT(System.IntPtr comHandle);

        [DllImport(@"ITCRFID.dll", CharSet = CharSet.Unicode)]
        private static extern int ITCRFID_LoadSWTT(System.IntPtr comHandle,
            string Filename);

        [DllImport(@"ITCRFID.dll", CharSet = CharSet.Unicode)]
        private static extern void ITCRFID_Version(out int Major, out int Minor);

        [DllImport(@"ITCRFID.dll", CharSet = CharSet.Unicode)]
        private static extern int SetUseScanTrigger(System.IntPtr pHandle,
            bool OnOff);

        [DllImport(@"ITCRFID.dll", CharSet = CharSet.Unicode)]
        private static extern int SetCommTimeOut(System.IntPtr pHandle,
            int seconds);

        /// <summary>
        /// Must run after ITCRFID_StartAll has filled _comHandle through its ref parameter, because
        /// all three helpers capture the handle value at construction. hResult is created first so
        /// ReaderProperties can be given it.
        /// </summary>
        internal void Init()
        {
            hResult = new Hresult(_comHandle);
            IntPtr hDlg = new IntPtr(0);
            StartDispatcher(_comHandle, hDlg);
            ReaderProperty = new ReaderProperties(_comHandle, hResult);
        }

        /// <summary>
        /// Indexed by the int value of DispatchType, so the order must match that enum exactly.
        /// </summary>
        private string[] DispType = { "Info", "Warning", "Error", "Fatal" };

        /// <summary>
        /// Indexed by the int value of DispatchSubSystem. The 26 entries line up with enum values 0
        /// to 25, so adding or reordering one without the other gives the wrong text.
        /// </summary>
        private string[] DispSubSys = {
            "General",
            "XML",
            "Parser",
            "RFConfig",
            "SWTT",
            "Reader Open",
            "Reader Close",
            "Reader Identify",
            "Reader Read",
            "Reader Write",
            "Reader Write TAG",
            "Reader SetAttr",
            "ReaderGetAttr",
            "IP3Trigger",
            "IP3TriggerPull",
            "IP3TriggerRelease",
            "External Trigger 1",
            "External Trigger 2",
            "External Trigger 3",
            "External Trigger 4",
            "External Trigger 5",
            "External Trigger 6",
            "External Trigger 7",
            "External Trigger 8",
            "CommunicationTimer",
            "Communication restored"
        };

        public enum DispatchType
        {
            Info=0,
            Warning=1,
            Error=2,
            Fatal=3
        }
     
        public enum DispatchSubSystem
        {
            General=0,
            XML=1,
            Parser=2,
            RFConfig=3,
            SWTT=4,
            ReaderOpen=5,
            ReaderClose=6,
            ReaderIdentify=7,
            ReaderRead=8,
            ReaderWrite=9,
            ReaderWriteTag=10,
            ReaderSetAttr=11,
            ReaderGetAttr=12,
            IP3Trigger=13,
            IP3TriggerPull=14,
            IP3TriggerRelease=15,
            ExternalTrigger1=16,
            ExternalTrigger2=17,
            ExternalTrigger3=18,
            ExternalTrigger4=19,
            ExternalTrigger5=20,
            ExternalTrigger6=21,
            ExternalTrigger7=22,
            ExternalTrigger8=23,
            CommunicationTimer=24,
            CommunicationRestored=25

        }
        private bool disposed=false;
        private System.IntPtr _comHandle = System.IntPtr.Zero;
        private bool _AutonomousMode = false;
        private bool _UseScannerHandle = false;
        private int _CommunicationTimeout = 0;
        /// <summary>
        /// Public copy of the last native result code. Command, Write, loadSWTT, FindFirstReader
        /// and FindNextReader set it, and a failed scanner-handle change sets it too. Open, Close
        /// and CommunicationTimeout leave it unchanged.
        /// </summary>
        public int LastError;
        /// <summary>
        /// Holds the IdentifyTries value that AutonomousMode replaced with "0", so it can be put
        /// back when autonomous mode is switched off.
        /// </summary>
        string _SaveIdentifyTries;

       //notification
        private byte[] BadRead_Snd = null;
        private byte[] GoodNoTags_Snd = null;
        private byte[] GoodTagsSnd = null;
        private byte[] GoodWriteSnd = null;
        private byte[] StartInterogatorSnd=null;
        private bool _Snd_NotifyOn = false;
        /// <summary>
        /// Sound file paths. An empty string selects the embedded sound of the same kind instead of
        /// a file.
        /// </summary>
        private string _Snd_Interogate="";
        private string _Snd_GoodWrite="";
        private string _Snd_GoodTags="";
        private string _Snd_GoodNoTags="";
        private string _Snd_Bad="";

        /// <summary>
        /// The version check comes first, so an old library throws before any native session is
        /// started. An empty configuration name is passed to StartAll.
        /// </summary>
        public Reader()
		{
            Check_ITCRFIDdll_version();
            ITCRFID_StartAll(ref _comHandle, "") ;
            Init();
        }

        public Reader(string ConfigurationFile)
        {
            Check_ITCRFIDdll_version();
            ITCRFID_StartAll(ref _comHandle, ConfigurationFile);
            Init();
        }


        /// <summary>
        /// The disposed flag makes repeat calls do nothing, so Dispose followed by the finalizer,
        /// or a double Dispose, stops the session only once. The dispatcher is stopped before the
        /// native session ends, and the handle is then zeroed.
        /// </summary>
        private void Dispose(bool disposing) 
        {
            if (!disposed) 
            {
                StopDispatcher();
                // Release unmanaged resources
                ITCRFID_StopAll(ref _comHandle);
                _comHandle = System.IntPtr.Zero;
            }
            disposed=true;         
        }

        ~Reader()
        {
            // call Dispose with false.  Since we're in the
            // destructor call, the managed resources will be
            // disposed of anyways.
            Dispose(false);
        }

        public void Dispose()
        {
            // call dispose with true - clean up for managed objects.
            Dispose(true);

            // Take yourself off of the finalization queue
            // to prevent finalization code for 
            // this object from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The cast value indexes DispType directly. A value outside 0 to 3 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public string GetDispatchType(Reader.DispatchType Type)
        {
            return DispType[(int)Type];
        }

        public string GetDispatchSubSystem(Reader.DispatchSubSystem Type)
        {
            return DispSubSys[(int)Type];
        }

        /// <summary>
        /// Overwrites the shared hResult code with Res before reading its message, so the text
        /// describes Res and not the last call.
        /// </summary>
        public string GetLastErrorMessage(int Res)
        {
            hResult.hResult = Res;
            return hResult.message;
        }

        /// <summary>
        /// Uses the code kept in LastError, which may differ from hResult when GetXMLData ran after
        /// ITCRFID_Command.
        /// </summary>
        public string GetLastErrorMessage()
        {
            hResult.hResult = LastError;
            return hResult.message;
        }

        /// <summary>
        /// Success means a return of exactly 0. Any other value, positive or negative, gives false,
        /// whereas most other methods here fail only on negatives. The code is not stored in
        /// LastError.
        /// </summary>
        public bool Open(string Reader) 
        {
            if (ITCRFID_Open(_comHandle,Reader)==0) 
            {
                return true;
            }
            return false;     
        }

        /// <summary>
        /// Switches off scanner-handle use and autonomous mode through their setters first. This
        /// sends SetUseScanTrigger(false) and restores the saved IdentifyTries before the native
        /// close. Only a negative close result gives false, and the handle is kept for later calls.
        /// </summary>
        public bool Close()
        {
            bool res=true;

            if (UseScannerHandle)
            {
                UseScannerHandle = false;
            }
            if (AutonomousMode)
            {
                AutonomousMode = false;
            }

            if (_comHandle != System.IntPtr.Zero)
            {
                if (ITCRFID_Close(_comHandle) < 0)
                    res = false;
            }
            return res;
        }

        /// <summary>
        /// The five Play methods share one rule. They do nothing while notifications are off, use
        /// the embedded bytes when the matching path is empty, and otherwise play the file at that
        /// path.
        /// </summary>
        private void PlayIterogatorStartSound()
        {
            if (!_Snd_NotifyOn) return;
            if (_Snd_Interogate == "")
                ITCRFID_PlaySndMemory(StartInterogatorSnd);
            else
                ITCRFID_PlaySndFile(_Snd_Interogate);
        }

        private void PlayGoodSoundTags()
        {
            if (!_Snd_NotifyOn) return;
            if (_Snd_GoodTags == "")
                ITCRFID_PlaySndMemory(GoodTagsSnd);
            else
                ITCRFID_PlaySndFile(_Snd_GoodTags);
        }

        private void PlayGoodSoundNoTags()
        {
            if (!_Snd_NotifyOn) return;
            if (_Snd_GoodNoTags == "")
                ITCRFID_PlaySndMemory(GoodNoTags_Snd);
            else
                ITCRFID_PlaySndFile(_Snd_GoodNoTags);
        }

        private void PlayGoodWrite()
        {
            if (!_Snd_NotifyOn) return;
            if (_Snd_GoodWrite == "")
                ITCRFID_PlaySndMemory(GoodWriteSnd);
            else
                ITCRFID_PlaySndFile(_Snd_GoodWrite);
        }

        private void PlayBadSound()
        {
            if (!_Snd_NotifyOn) return;
            if (_Snd_Bad == "")
                ITCRFID_PlaySndMemory(BadRead_Snd);
            else
                ITCRFID_PlaySndFile(_Snd_Bad);
        }

        /// <summary>
        /// Plays the start sound, then runs the command. A negative code plays the bad sound and
        /// returns an empty string. Otherwise it plays the tags or no-tags sound, depending on
        /// whether Tags is above 0, and then fetches XMLSize characters of XML.
        /// </summary>
        public string Command(string cmd) 
        {
            PlayIterogatorStartSound();
            int XMLSize, Tags;
            LastError=ITCRFID_Command(_comHandle, cmd, out XMLSize, out Tags);
            hResult.hResult = LastError;
            if (hResult.hResult < 0)
            {
                PlayBadSound();
                return "";
            }
            else
            {
                if (Tags > 0)
                    PlayGoodSoundTags();
                else
                    PlayGoodSoundNoTags();
            }
            // One char more than XMLSize is allocated for the terminator. For example, XMLSize 100
            // gives a 101-char buffer. The GetXMLData result goes to hResult only, so LastError
            // keeps the code from ITCRFID_Command.
            System.Text.StringBuilder str = new System.Text.StringBuilder(XMLSize + 1);
            hResult.hResult = ITCRFID_GetXMLData(_comHandle, str, XMLSize);
            return str.ToString();
        }

        /// <summary>
        /// Plays the start sound, then writes the XML document. A negative code plays the bad sound
        /// and returns false, while zero or positive plays the good-write sound and returns true.
        /// </summary>
        public bool Write(string XMLdoc)
        {
            bool res = true;
            PlayIterogatorStartSound();
            LastError=hResult.hResult = ITCRFID_Write(_comHandle, XMLdoc);

            if (hResult.hResult < 0)
            {
                res=false;
                PlayBadSound();
            }
            else
                PlayGoodWrite();
            return res ;
        }

        /// <summary>
        /// The native call returns nothing, so LastError and hResult are left as they were.
        /// </summary>
        public void UnloadSWTT()
        {
           ITCRFID_UnloadSWTT(_comHandle);
       }

        /// <summary>
        /// Loads the tag table from the file named by ReaderProperty.SWTTfilename. It fails only on
        /// a negative code, which is also kept in LastError.
        /// </summary>
        public Boolean loadSWTT()
        {
            Boolean res = true;
            LastError = hResult.hResult = ITCRFID_LoadSWTT(_comHandle, ReaderProperty.SWTTfilename);
            if (hResult.hResult < 0)
            {
                res = false;
            }
            return res;
        }

        /// <summary>
        /// Same as the parameterless overload, but takes the file name from the caller instead of
        /// the reader properties.
        /// </summary>
        public Boolean loadSWTT(string FileName)
        {
            Boolean res = true;
            LastError = hResult.hResult = ITCRFID_LoadSWTT(_comHandle, FileName);
            if (hResult.hResult < 0)
            {
                res = false;
            }
            return res;
        }

        /// <summary>
        /// Passes a string of 33 NUL characters as the reader buffer and an empty file name. On
        /// success it returns that 33-character string as it stands, with no trimming of NULs, and
        /// on a negative code it returns an empty string.
        /// </summary>
        public string FindFirstReader()
        {
            string Reader = new string('\0',33);
            LastError = hResult.hResult = ITCRFID_FindFirstReader(_comHandle, Reader,string.Empty);
            if (hResult.hResult < 0)
            {
                return "";
            }
            return Reader;
        }

        /// <summary>
        /// Same buffer handling as FindFirstReader, continuing the search the native library began
        /// there.
        /// </summary>
        public string FindNextReader()
        {
            string Reader = new string('\0',33);
            LastError = hResult.hResult = ITCRFID_FindNextReader(_comHandle, Reader);
            if (hResult.hResult < 0)
            {
                return "";
            }
            return Reader;
        }

        /// <summary>
        /// Turning on saves the current IdentifyTries and sets it to "0". Turning off restores the
        /// saved value only if the mode was on, so switching off while already off never writes a
        /// stale or null value.
        /// </summary>
        public bool AutonomousMode
        {
            get
            {
                return _AutonomousMode;
            }
            set
            {
                //if on, set repeat to 0
                if (value)
                {
                    _SaveIdentifyTries = ReaderProperty.IdentifyTries;
                    ReaderProperty.IdentifyTries = "0";
                }
                else
                {
                    if (_AutonomousMode)
                    {
                        ReaderProperty.IdentifyTries=_SaveIdentifyTries;
                    }
                }
                _AutonomousMode = value;
            }
        }
        
        /// <summary>
        /// Behaves the same as UseScannerHandle and is kept under the old name.
        /// </summary>
        [Obsolete("Don't use UseIP3ScannerHandle; use UseScannerHandle instead")]
        public bool UseIP3ScannerHandle{
            set
            {
                _UseScannerHandle = value;
                hResult.hResult=SetUseScanTrigger(_comHandle, value);
                if (hResult.hResult < 0)
                {
                    LastError = hResult.hResult;
                    _UseScannerHandle = false;
                }
            }
            get
            {
                return _UseScannerHandle;
            }
        }
        /// <summary>
        /// The field takes the requested value first. If SetUseScanTrigger returns a negative code,
        /// LastError gets that code and the field falls back to false, not to its earlier value, so
        /// a failed request to turn off still reads false.
        /// </summary>
        public bool UseScannerHandle
        {
            set
            {
                _UseScannerHandle = value;
                hResult.hResult = SetUseScanTrigger(_comHandle, value);
                if (hResult.hResult < 0)
                {
                    LastError = hResult.hResult;
                    _UseScannerHandle = false;
                }
            }
            get
            {
                return _UseScannerHandle;
            }
        }

        /// <summary>
        /// The value goes to the native SetCommTimeOut, whose parameter is in seconds, and is
        /// stored whatever the native call returns. The getter therefore shows the last requested
        /// value.
        /// </summary>
        public int CommunicationTimeout
        {
            set
            {
                SetCommTimeOut(_comHandle, value);
                _CommunicationTimeout = value;
            }
            get
            {
                return _CommunicationTimeout;
            }

        }

        /// <summary>
        /// Folds the version into one number as major times 10 plus minor and compares it with 12.
        /// For example, 1.2 gives 12 and passes, while 1.1 gives 11 and throws with the text
        /// "1.01", because the minor number is padded to two digits.
        /// </summary>
        private void Check_ITCRFIDdll_version()
        {
            int vmaj;
            int vmin;

            ITCRFID_Version(out vmaj, out vmin);

            if ((vmaj * 10 + vmin) < 12)
                throw new Exception("Installed version (" + vmaj + "." +
                    vmin.ToString( "D2") +
                    "). Need ITCRFID.DLL v1.2 or higher");
        }

        /// <summary>
        /// The minor number is not padded here, so version 1.2 is returned as "1.2".
        /// </summary>
        public string GetITCRFIDversion() {
            int vmaj;
            int vmin;
            ITCRFID_Version(out vmaj, out vmin);
            return vmaj + "." + vmin;
        }

        //NOTIFICATIONS ----

        public bool Snd_NotifyOn
        {
            get
            {
                return _Snd_NotifyOn;
            }
            // Each time this is set to true, the five default WAV resources are read again from
            // the executing assembly, under names made of the assembly name plus ".intbad.wav" and
            // so on. Setting it to false only stops playback and keeps the loaded bytes.
            set
            {
                _Snd_NotifyOn = value;
                //Load the Default sounds
                if (_Snd_NotifyOn)
                {

                    string AssemblyName = System.Reflection.
                        Assembly.GetExecutingAssembly().GetName().Name.ToString();

                    System.IO.Stream snd;
                    snd = System.Reflection.Assembly.GetExecutingAssembly().
                        GetManifestResourceStream(AssemblyName + ".intbad.wav");
                    BadRead_Snd = new byte[snd.Length];
                    // Reads the whole resource in one call, sized by the stream length, into an
                    // array of the same length.
                    snd.Read(BadRead_Snd, 0, (int)snd.Length);

                    snd = System.Reflection.Assembly.GetExecutingAssembly().
                        GetManifestResourceStream(AssemblyName + ".intgoodnotags.wav");
                    GoodNoTags_Snd = new byte[snd.Length];
                    snd.Read(GoodNoTags_Snd, 0, (int)snd.Length);

                    snd = System.Reflection.Assembly.GetExecutingAssembly().
                        GetManifestResourceStream(AssemblyName + ".intgoodtags.wav");
                    GoodTagsSnd = new byte[snd.Length];
                    snd.Read(GoodTagsSnd, 0, (int)snd.Length);

                    snd = System.Reflection.Assembly.GetExecutingAssembly().
                        GetManifestResourceStream(AssemblyName + ".intgoodwrite.wav");
                    GoodWriteSnd = new byte[snd.Length];
                    snd.Read(GoodWriteSnd, 0, (int)snd.Length);

                    snd = System.Reflection.Assembly.GetExecutingAssembly().
                        GetManifestResourceStream(AssemblyName + ".intstart.wav");
                    StartInterogatorSnd = new byte[snd.Length];
                    snd.Read(StartInterogatorSnd, 0, (int)snd.Length);

                }
            }

        }


        /// <summary>
        /// An empty path makes the start sound come from the embedded intstart.wav. Any other value
        /// is passed to the native player as a file name.
        /// </summary>
        public string Snd_Interogate
        {
            get
            {
                return _Snd_Interogate;
            }
            set
            {
                _Snd_Interogate = value;
            }
        }

        /// <summary>
        /// An empty path selects the embedded intgoodwrite.wav, which Write plays after a
        /// non-negative result.
        /// </summary>
        public string Snd_GoodWrite
        {
            get
            {
                return _Snd_GoodWrite;
            }
            set
            {
                _Snd_GoodWrite = value;
            }
        }

        /// <summary>
        /// An empty path selects the embedded intgoodtags.wav, which Command plays when it reports
        /// one or more tags.
        /// </summary>
        public string Snd_GoodTags
        {
            get
            {
                return _Snd_GoodTags;
            }
            set
            {
                _Snd_GoodTags = value;
            }
        }

        /// <summary>
        /// An empty path selects the embedded intgoodnotags.wav, which Command plays when it
        /// succeeds with zero tags.
        /// </summary>
        public string Snd_GoodNoTags
        {
            get
            {
                return _Snd_GoodNoTags;
            }
            set
            {
                _Snd_GoodNoTags = value;
            }
        }

        /// <summary>
        /// An empty path selects the embedded intbad.wav, which Command and Write play on a
        /// negative result.
        /// </summary>
        public string Snd_Bad
        {
            get
            {
                return _Snd_Bad;
            }
            set
            {
                _Snd_Bad = value;
            }
        }
	}
}
