using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Intermec.Communication.Serial;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Threading;

namespace Intermec.Print
{
    public class NPCPPrint
    {
        internal struct NPCPERRORS
        {
            internal short err;
            internal bool fatal;

            internal NPCPERRORS(short err, bool fatal)
            {
                this.err = err;
                this.fatal = fatal;
            }
        }

        #region Private Constants
        //device type for static SerialPort implementation
        private const int FILE_DEVICE_SERIAL_PORT = 0x0000001b; //see ceddk.h

        //flags
        private const int METHOD_BUFFERED = 0;
        private const int FILE_ANY_ACCESS = 0;

        //flags for CreateFile
        private const UInt32 GENERIC_READ = 0x80000000;
        private const UInt32 GENERIC_WRITE = 0x40000000;
        private const int OPEN_EXISTING = 3;
        private const int INVALID_HANDLE_VALUE = -1;
        private const int OPEN_ALWAYS = 4;
        private const int FILE_ATTRIBUTE_NORMAL = 0x00000080;

        private const int IDCANCEL = 0x2;


        //bullet countdown states
        private const byte BUFFER_EMPTY = 0x0;
        private const byte BUFFER_QUARTER = 0x1;
        private const byte BUFFER_HALF = 0x8;
        private const byte BUFFER_FULL = 0xF;
        private const byte BUFFER_WARN = 0xE;

        //npcp status flags
        private const byte bONLINE = 0x20;
        private const byte bHEADJAM = 0x01;
        private const byte bPAPEROUT = 0x02;
        private const byte bLOWVOLTAGE = 0x04;
        private const byte bOVERVOLTAGE = 0x08;
        private const byte bHEADERROR = 0x40;
        private const byte bFEEDFAULT = 0x80;

        private const short FRAME_NOT_ACKED = 0x1000;

        private const byte _HEADJAM = 0x01;
        private const byte _PAPEROUT = 0x02;
        private const byte _LOWVOLTS = 0x04;
        private const byte _HIVOLTS = 0x08;
        private const byte _LOWBAT = 0x10;
        private const byte _COVEROFF = 0x20;
        private const byte _HEADFAULT = 0x40;
        private const byte _PFFAULT = 0x80;

        //plate error codes
        private const byte IPLDUR = 221;
        private const byte HEADJAM = 222;
        private const byte PAPEROUT = 223;
        private const byte LOWVOLTS = 224;
        private const byte HIVOLTS = 225;
        private const byte LOWBAT = 226;
        private const byte COVEROFF = 227;
        private const byte HEADFAULT = 228;
        private const byte PFFAULT = 229;

        #endregion

        #region Private Variables

        private static int npcpDevice;
        private static int npcpFile;
        private static bool stillPrinting;

        #endregion

        #region Public Constants

        private static int IOCTL_NPCP_CANCEL = CtlCode(FILE_DEVICE_SERIAL_PORT, 0x400, METHOD_BUFFERED, FILE_ANY_ACCESS);

        private static int IOCTL_NPCP_BIND = CtlCode(FILE_DEVICE_SERIAL_PORT, 0x401, METHOD_BUFFERED, FILE_ANY_ACCESS);

        private static int IOCTL_NPCP_CLOSE = CtlCode(FILE_DEVICE_SERIAL_PORT, 0x402, METHOD_BUFFERED, FILE_ANY_ACCESS);

        private static int IOCTL_NPCP_ERROR = CtlCode(FILE_DEVICE_SERIAL_PORT, 0x403, METHOD_BUFFERED, FILE_ANY_ACCESS);

        private static int IOCTL_NPCP_FLUSH = CtlCode(FILE_DEVICE_SERIAL_PORT, 0x404, METHOD_BUFFERED, FILE_ANY_ACCESS);

        private static int IOCTL_NPCP_IOCTL = CtlCode(FILE_DEVICE_SERIAL_PORT, 0x405, METHOD_BUFFERED, FILE_ANY_ACCESS);

        private static int IOCTL_NPCP_PRTVER = CtlCode(FILE_DEVICE_SERIAL_PORT, 0x406, METHOD_BUFFERED, FILE_ANY_ACCESS);


        /// <summary>
        /// Pairs each driver error code with whether it is fatal. The entry with err 0 must stay
        /// last because NpcpWarningProc uses it as the scan terminator.
        /// </summary>
        internal static NPCPERRORS[] NPCPErrors = new NPCPERRORS[] 
	    { 
	    new NPCPERRORS(102, false),
	    new NPCPERRORS(104, false),
	    new NPCPERRORS(106, false),
	    new NPCPERRORS(113, false),
	    new NPCPERRORS(120, true),
	    new NPCPERRORS(121, true),
	    new NPCPERRORS(122, true),
	    new NPCPERRORS(123, false),
	    new NPCPERRORS(124, false),
	    new NPCPERRORS(200, true),
	    new NPCPERRORS(201, true),
	    new NPCPERRORS(202, true),
	    new NPCPERRORS(203, true),
	    new NPCPERRORS(204, true),
	    new NPCPERRORS(210, true),
	    new NPCPERRORS(221, true),
	    new NPCPERRORS(222, true),
	    new NPCPERRORS(223, false),
	    new NPCPERRORS(224, false),
	    new NPCPERRORS(225, false),
	    new NPCPERRORS(226, false),
	    new NPCPERRORS(227, false),
	    new NPCPERRORS(228, true),
	    new NPCPERRORS(229, true),
	    new NPCPERRORS(0, false)
	    };

        //start at the first printer
        internal static byte ComPortByte = (byte)'1';

        #endregion

        #region Public Members

        //By default the printer will be connected to Port 1
        public NPCPPrint()
        {
            // All state is static, so every instance shares one device and file; creating a second
            // instance resets the first.
            NPCPPrint.npcpDevice = 0;
            NPCPPrint.npcpFile = -1;
            NPCPPrint.stillPrinting = true;
            ComPortByte = (byte)'1';
        }

        public NPCPPrint(Int32 Port)
        {
            NPCPPrint.npcpDevice = 0;
            NPCPPrint.npcpFile = -1;
            NPCPPrint.stillPrinting = true;
            // Port is added to the ASCII digit '0', so values 0 to 9 give "COM0:" to "COM9:";
            // larger values produce non-digit characters.
            ComPortByte = (byte)'0';
            ComPortByte += (byte)Port;
        }

        /// <summary>
        /// Order matters: the driver must be registered before LPT9 can be opened, and the file
        /// handle must exist before bind, cancel and poll can use it.
        /// </summary>
        public void Open()
        {
            NPCPPrintException NPCPException = null;
            stillPrinting = true;
            try
            {
                NPCPRegisterDevice(); //registers the npcpport driver
                NPCPCreate(); //opens the printer file
                NPCPBind(); //sets up the shared memory.
                // The return value is ignored; any leftover job is cleared before the poll waits
                // for an empty buffer.
                NpcpCancel(npcpFile); //cancels an in progress print
                NpcpPrintPoll(); //polls for job done/paper ready etc.
            }
            catch (Exception theException)
            {
                NPCPException = ExceptionHandler(theException, MethodIdentification.Open, "Open");
            }
            if (NPCPException != null) throw NPCPException;
        }

        /// <summary>
        /// Shared cleanup for every public method. It stops printing, drains the printer, closes
        /// the file and deregisters the driver before returning the exception to throw, so after
        /// any failure Open must be called again.
        /// </summary>
        private static NPCPPrintException ExceptionHandler(Exception e, MethodIdentification MethodId, string MethodName)
        {
            //make sure the printer driver releases file handle.
            stillPrinting = false;

            //Clear stops the clock so close can close the port
            NPCPClearPoll();
            try
            {
                // Close and deregister failures are swallowed so the original exception is the one
                // reported.
                if ((npcpFile != -1)) SerialPort.CloseHandle(npcpFile);
            }
            catch
            {
            }
            npcpFile = -1;
            try
            {
                if ((npcpDevice != 0)) SerialPort.DeregisterDevice(npcpDevice);
            }
            catch
            {
            }
            npcpDevice = 0;
            if (e is NPCPPrintException)
            {
                // Driver errors are rebuilt with the readable text from NPCPErrorStr. Register
                // failures pass through unchanged, and any other NPCPPrintException code falls
                // through to the unexpected-error wrapper.
                if (((NPCPPrintException)e).ErrorCode == NPCPPrintException.ERROR_NPCP)
                    return new NPCPPrintException(NPCPPrintException.ERROR_NPCP, MethodId, string.Format("NPCP Error: {0} ({1})in {2}", ((NPCPPrintException)e).NPCPError, NPCPErrorStr(((NPCPPrintException)e).NPCPError), MethodName), ((NPCPPrintException)e).NPCPError);
                else if (((NPCPPrintException)e).ErrorCode == NPCPPrintException.ERROR_REGISTERDEVICE)
                    return ((NPCPPrintException)e);
            }
            else if (e is SerialPortException)
            {
                return new NPCPPrintException(((SerialPortException)e).ErrorCode, MethodId, "SerialPort Error in " + MethodName, (short)0, e);
            }
            return new NPCPPrintException(NPCPPrintException.E_UNEXPECTED, MethodId, "Unexpected error in " + MethodName, (short)0, e);
        }

        private static string NPCPErrorStr(short NPCPErr)
        {
            short i = NPCPErr;
            switch (i)
            {
                case 102:
                    return "Printer Not Ready, non-fatal"; //NPCP_ERR_NOT_READY

                case 104:
                    return "Not Receiving, non-fatal"; //NPCP_ERR_NOT_RECEIVING

                case 106:
                    return "Not Transmitting, non-fatal"; //NPCP_ERR_NOT_TRANSMITTING

                case 113:
                    return "MAC Length Parity Error, non-fatal"; //NPCP_ERR_MAC_PARITY

                case 120:
                    return "Invalid Frame Received, fatal";	    //NPCP_ERR_NPCP_BAD_STATE

                case 121:
                    return "NS != VR, fatal"; //NPCP_ERR_NPCP_VR_NS_DONT_MATCH

                case 122:
                    return "NR != VS, fatal";	//NPCP_ERR_NPCP_VS_NR_DONT_MATCH

                case 123:
                    return "Receive Length Error, non-fatal";	//NPCP_ERR_MAC_RX_LENGTH

                case 124:
                    return "CRC Error, non-fatal"; //NPCP_ERR_MAC_CRC

                case 200:
                    return "Frame Reject, fatal";	    //NPCP_ERR_REMOTE_REJECT

                case 201:
                    return "Invalid Frame Rejected, fatal";	    //NPCP_ERR_REMOTE_BAD_FRAME

                case 202:
                    return "NR Mismatch, fatal";	//NPCP_ERR_REMOTE_VS_NR

                case 203:
                    return "NS Mismatch, fatal";	//NPCP_ERR_REMOTE_NS_VR

                case 204:
                    return "Disconnect, fatal";	    //NPCP_ERR_REMOTE_DISCONNECT

                case 210:
                    return "Bind Error, fatal"; //NPCP_ERR_ALREADY_BOUND

                case 221:
                    return "Invalid PLDU, fatal";	    //NPCP_ERR_DEV_BAD_PLDU

                case 222:
                    return "Head Jam, fatal";	    //NPCP_ERR_DEV_HEADJAM

                case 223:
                    return "Paper Out, non-fatal";   //NPCP_ERR_DEV_PAPEROUT

                case 224:
                    return "Low Voltage, non-fatal";	//NPCP_ERR_DEV_LOWVOLTS

                case 225:
                    return "Over Voltage, non-fatal";	//NPCP_ERR_DEV_HIVOLTS

                case 226:
                    return "Low Battery, non-fatal";	//NPCP_ERR_DEV_LOWBAT

                case 227:
                    return "Cover Off, non-fatal";	//NPCP_ERR_DEV_COVEROFF

                case 228:
                    return "Print Head Error, fatal";
                //NPCP_ERR_DEV_HEADFAULT

                case 229:
                    return "Paper Feed Error, fatal";
                //NPCP_ERR_DEV_PFFAULT

                default:
                    return "Unkown";
            }
        }

        /// <summary>
        /// Silently does nothing once stillPrinting is false, which happens after any failure or
        /// ChangeWarning2Error, until Open is called again.
        /// </summary>
        public void Write(Byte[] Buffer)
        {
            if (!stillPrinting) return;
            int BytesWritten;
            BytesWritten = 0;
            short wCurErr = 0;

            NPCPPrintException NPCPException = null;
            try
            {
                do
                {
                    try
                    {
                        // Serial write exceptions are ignored; the driver error code read next
                        // decides whether to retry, warn or fail.
                        SerialPort.WriteFile(npcpFile, Buffer, Buffer.Length, ref BytesWritten, 0);
                    }
                    catch (SerialPortException)
                    {
                    }

                    wCurErr = NpcpGetError();
                    if ((wCurErr != 0))
                    {
                        if ((NpcpWarningProc(wCurErr) == IDCANCEL))
                            //break out, sufficient
                            throw new NPCPPrintException(NPCPPrintException.ERROR_NPCP, MethodIdentification.Write, "NPCP ERROR: ", (short)(wCurErr & 0xff));
                    }
                    // Leaves the loop unless bit 0x1000 is set in the error word; only a frame
                    // that was not acknowledged retries the WriteFile of the whole buffer, every
                    // other result ends the loop after one pass.
                    if ((~wCurErr & FRAME_NOT_ACKED) > 0)
                        wCurErr = 0;
                } while (wCurErr != 0);
            }
            catch (Exception theException)
            {
                NPCPException = ExceptionHandler(theException, MethodIdentification.Write, "Write");
            }
            if (NPCPException != null) throw NPCPException;
        }

        public void Close()
        {
            NPCPPrintException NPCPException = null;
            try
            {
                if ((npcpFile != -1))
                {
                    // Waits for the printer to drain before closing so queued data is not cut off.
                    NpcpPrintPoll();
                    SerialPort.CloseHandle(npcpFile);
                }
                npcpFile = -1;
                if ((npcpDevice != 0)) SerialPort.DeregisterDevice(npcpDevice);
                npcpDevice = 0;
            }
            catch (Exception theException)
            {
                NPCPException = ExceptionHandler(theException, MethodIdentification.Close, "Close");
            }
            if (NPCPException != null) throw (NPCPException);
        }
        #endregion

        #region NPCP Internal

        #region NPCP Definitions
        /// <summary>
        /// Field order and count must match the native status reply, because the struct is
        /// marshalled by its sequential layout and its size is passed as the output length.
        /// </summary>
        internal struct NPCP_PR_STATUS_RESPONSE
        {
            internal byte Response;
            internal byte Status;
            internal byte Errors;
            internal byte ProtocolErrors;
            internal byte HeadLocation;
            internal byte Activity;
            internal byte SequenceNumber;
            internal byte ReturnCommand;
            internal byte Jam1;
            internal byte Jam2;
            internal byte Jam3;
            internal byte Jam4;
        }

        #endregion

        #region Private Functions

        private static int CtlCode(int DeviceType, int Function, int Method, int Access)
        {
            // Standard CE control-code packing: device type in the high word, access at bit 14,
            // function at bit 2, method in the low two bits. 0x1b with function 0x403 gives
            // 0x001B100C.
            return ((DeviceType << 16) | (Access << 14) | (Function << 2) | Method);
        }

        #endregion

        #region NPCP DLL Imports

        /// <summary>
        /// Sequential layout keeps the six chars in order so native code sees a contiguous string.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct st
        {
            internal char c1;
            internal char c2;
            internal char c3;
            internal char c4;
            internal char c5;
            internal char c6;
        }

        [DllImport("LinePrtDll.dll", EntryPoint = "RegisterDevice_Interop", SetLastError = true)]
        private static extern int RegisterDevice_InteropL(
            String DeviceType,
            Int32 Index,
            String ModulePathAndName,
            ref st Info);

        [DllImport("LinePrtDLL.DLL", SetLastError = true)]
        private static extern int NpcpCancel(Int32 Handle);

        [DllImport("LinePrtDLL.DLL", SetLastError = true)]
        private static extern int NpcpDevIOCBind(Int32 Handle);
        #endregion

        #region NPCP Properties

        internal static int NpcpDevice
        {
            get
            {
                return NPCPPrint.npcpDevice;
            }
            set
            {
                NPCPPrint.npcpDevice = value;
            }
        }

        internal static int NpcpFile
        {
            get
            {
                return NPCPPrint.npcpFile;
            }
            set
            {
                NPCPPrint.npcpFile = value;
            }
        }
        #endregion

        #region NPCP Methods

        //register the NPCPPort.dll
        private static void NPCPRegisterDevice()
        {
            String ModuleNamePath = null;
            // Probed in order and the first existing file wins; the bare name last leaves the
            // search to the system's default path.
            String[] searchLoc = new String[] { Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase) + "\\npcpport.dll", 
                                                "\\windows\\npcpport.dll",               
                                                "\\Flash File Store\\System\\npcpport.dll",
                                                "NPCPPort.dll"
            };

            //in CE 5.0 the executing directory returns the path prepended with a file:
            if (searchLoc[0].StartsWith("file:\\"))
                searchLoc[0] = searchLoc[0].Substring(6);

            foreach (String fileLoc in searchLoc)
            {
                if (File.Exists(fileLoc))
                {
                    ModuleNamePath = fileLoc;
                    break;
                }
            }

            if (ModuleNamePath == null)
                throw new NPCPPrintException(NPCPPrintException.ERROR_REGISTERDEVICE, MethodIdentification.Open, "Could not register printer driver.", (short)0);



            // Builds the null-terminated port name "COMn:" that is handed to the driver as its
            // context; only a single-digit port fits in c4.
            st portInfo = new st();
            portInfo.c1 = 'C';
            portInfo.c2 = 'O';
            portInfo.c3 = 'M';
            portInfo.c4 = (char)ComPortByte;
            portInfo.c5 = ':';
            portInfo.c6 = '\0';

            // Registers the driver as LPT index 9, which is why NPCPCreate opens "LPT9:".
            npcpDevice = RegisterDevice_InteropL("LPT", 9, ModuleNamePath, ref portInfo);
        }

        //open the LPT9 port
        private static void NPCPCreate()
        {
            //Opens the file for use by the printer driver. The NPCPport.dll registers the device as 'LPT9',
            //so we can then open the device to fire requests to it.

            npcpFile = SerialPort.CreateFile("LPT9:",
                    (SerialPort.DWDESIREDACCESS_VALUES.GENERIC_READ | SerialPort.DWDESIREDACCESS_VALUES.GENERIC_WRITE),
                    0,
                    0, //needs to be null for sid this is used only on ntfs filesystems
                    SerialPort.DWCREATIONDISPOSTION_VALUES.OPEN_ALWAYS,
                    SerialPort.DWFLAGSANDATTRIBUTES_VALUES.FILE_ATTRIBUTE_NORMAL,
                    0);
        }

        //Tells the printer driver to start printing, IOCTL_NPCP_BIND;  binds the protocol
        private static void NPCPBind()
        {
            short bCurErr = 0;
            // Retries the bind for as long as the errors are non-fatal warnings; a fatal error or
            // ChangeWarning2Error ends it with an exception.
            do
            {
                try
                {
                    // Exceptions from the bind call are ignored, and the driver error read
                    // afterwards is the one that is checked.
                    NpcpDevIOCBind(npcpFile);
                }
                catch
                {
                }

                bCurErr = NpcpGetError();
                if (bCurErr != 0)
                    if ((NpcpWarningProc(bCurErr) != IDCANCEL))
                        continue;
                    else
                        throw new NPCPPrintException(NPCPPrintException.ERROR_NPCP, MethodIdentification.Open, "NPCP ERROR: ", bCurErr);
                else
                    break;
            } while (true);
        }

        //get the last error from the printer
        private static short NpcpGetError()
        {
            int BytesRecv = 0;
            int NpcpErrorCode = 0;
            // The driver writes an int, but only the low 16 bits are returned.
            SerialPort.DeviceIoControl(npcpFile, IOCTL_NPCP_ERROR, null, 0, ref NpcpErrorCode, Marshal.SizeOf(NpcpErrorCode), ref BytesRecv, null);
            return (short)NpcpErrorCode;
        }

        //Process the error codes from the printer
        private static short NpcpWarningProc(short wCurErr)
        {
            short i = 0;
            short npcpWarningRetCode = 0;
            // Only the low byte carries the error number; higher bits such as 0x1000 are flags and
            // would never match a table entry.
            wCurErr &= 0xff;
            i = 0;
            // Linear scan that stops at the first match or at the terminating entry with err 0, so
            // the NPCPErrors table must keep its zero sentinel last or an unknown code runs off
            // the end of the array.
            while ((NPCPErrors[i].err != 0) && (wCurErr != NPCPErrors[i].err))
                i++;
            // An unknown code lands on the sentinel entry, which is non-fatal, so unrecognised
            // errors are treated as warnings rather than cancels.
            if ((NPCPErrors[i].fatal))
                npcpWarningRetCode = IDCANCEL;
            else
            {
                // The event fires only while printing has not been switched off, so after
                // ChangeWarning2Error further warnings are not raised and go straight to cancel.
                if (StillPrinting)
                    NPCPes.FireNPCPWarningEvent(wCurErr);
                // A warning handler can call ChangeWarning2Error to clear stillPrinting; this
                // check turns that warning into a cancel on the same pass.
                npcpWarningRetCode = (!(stillPrinting) ? (short)IDCANCEL : npcpWarningRetCode);
            }
            return npcpWarningRetCode;
        }

        /// <summary>
        /// Returns the plate code for the lowest set bit only, so when several fault bits are set
        /// the earlier checks win; 0x03 yields HEADJAM. No bits set yields IPLDUR.
        /// </summary>
        private static byte NpcpGetDeverr(byte deverr)
        {
            // The caller only calls this with a non-zero Errors byte, except on the ioctl-failure
            // path where Errors can still be 0 and maps to IPLDUR.
            if ((deverr & _HEADJAM) != 0)
                return HEADJAM;
            if ((deverr & _PAPEROUT) != 0)
                return PAPEROUT;
            if ((deverr & _LOWVOLTS) != 0)
                return LOWVOLTS;
            if ((deverr & _HIVOLTS) != 0)
                return HIVOLTS;
            if ((deverr & _LOWBAT) != 0)
                return LOWBAT;
            if ((deverr & _COVEROFF) != 0)
                return COVEROFF;
            if ((deverr & _HEADFAULT) != 0)
                return HEADFAULT;
            if ((deverr & _PFFAULT) != 0)
                return PFFAULT;
            return IPLDUR;
        }

        //clear accumulated responses 
        private static void NPCPClearPoll()
        {
            int BytesRecv = 0;
            NPCP_PR_STATUS_RESPONSE NPCPResp = new NPCP_PR_STATUS_RESPONSE();
            int NPCPRespSize = Marshal.SizeOf(NPCPResp);


            NPCPResp.Errors = 0;
            NPCPResp.Status = 0;
            byte[] NPCPCmdBuffer = new byte[] { 3 };


            // Polls at most ten times so cleanup cannot hang on a printer that never reports an
            // empty buffer; with errors present each pass waits 500 ms, about five seconds at
            // worst.
            for (int i = 0; i < 10; i++)
            {
                DeviceIoControlEx2_Interop(npcpFile, IOCTL_NPCP_IOCTL, ref NPCPCmdBuffer[0], 1, ref NPCPResp, NPCPRespSize, ref BytesRecv, null);
                if (NPCPResp.Errors != 0) Thread.Sleep(500);
                // The low nibble of Status is the buffer countdown state; zero means the printer
                // has drained everything it was sent.
                if ((NPCPResp.Status & 0xf) == BUFFER_EMPTY) return;
            }
        }

        //Return accumulated responses 
        private static void NpcpPrintPoll()
        {
            int BytesRecv = 0;
            NPCP_PR_STATUS_RESPONSE NPCPResp = new NPCP_PR_STATUS_RESPONSE();
            int NPCPRespSize = Marshal.SizeOf(NPCPResp);
            byte[] NPCPCmdBuffer = new byte[] { 3 };

            NPCPResp.Errors = 0;
            // Unlike NPCPClearPoll this has no retry limit and loops until the buffer reports
            // empty or a fatal error throws.
            do
            {
                if (DeviceIoControlEx2_Interop(npcpFile, IOCTL_NPCP_IOCTL, ref NPCPCmdBuffer[0], 1, ref NPCPResp, NPCPRespSize, ref BytesRecv, null))
                {
                    if (NPCPResp.Errors != 0)
                        if (NpcpWarningProc(NpcpGetDeverr(NPCPResp.Errors)) == IDCANCEL)
                            throw new NPCPPrintException(NPCPPrintException.ERROR_NPCP, MethodIdentification.NpcpInternal, "NPCP ERROR: ", (short)NpcpGetDeverr(NPCPResp.Errors));
                }
                else if (NpcpWarningProc(NpcpGetError()) == IDCANCEL)
                    throw new NPCPPrintException(NPCPPrintException.ERROR_NPCP, MethodIdentification.NpcpInternal, "NPCP ERROR: ", (short)NpcpGetDeverr(NPCPResp.Errors));
            } while ((NPCPResp.Status & 0xf) != BUFFER_EMPTY);
        }

        //return an interop struct from the printer
        [DllImport("LinePrtDll.dll", EntryPoint = "DeviceIoControl_Interop", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool DeviceIoControlEx2_Interop(Int32 DeviceHandle, Int32 IoControlCode, ref byte InBuffer, Int32 InBufferSize, ref NPCP_PR_STATUS_RESPONSE OutBuffer, Int32 OutBufferSize, ref Int32 BytesReturned, byte[] Overlapped);



        #endregion

        #endregion

        #region EventSink Classes
        //This class provides a NPCPWarningHandler event which is fired whenever a printer error is triggered by the NPCPPrint service.  It is strongly recommended that
        //this event be processed in a handler which blocks until the warning condition is cleared.  If the handler returns and the status condition is not cleared within 
        //the NPCPprintService, the object asserts a fatal error condition to the application on its next data write, to prevent data from being mixed up due to the asynchronous
        //nature of the NPCPPrint event.
        public class NPCPEventSink
        {
            //Args to be passed to the NPCPWarningHandler event.
            public class NPCPWarningArgs : EventArgs
            {
                public int WarningCode;

                internal NPCPWarningArgs(int eCode)
                {
                    WarningCode = eCode;
                }
            }

            public delegate void NPCPWarningHandler(object source, NPCPWarningArgs e);

            private static NPCPWarningHandler theHandler;

            /// <summary>
            /// The handler is static, so subscribers receive warnings from every NPCPPrint
            /// instance. It is called synchronously on the printing thread, so Write, Open and
            /// Close block until the handler returns.
            /// </summary>
            public static event NPCPWarningHandler NPCPWarningEvent
            {
                [MethodImpl(MethodImplOptions.Synchronized)]
                add
                {
                    theHandler += value;
                }
                [MethodImpl(MethodImplOptions.Synchronized)]
                remove
                {
                    theHandler -= value;
                }
            }

            //Fire an event, packaging the EventArgs into a structure so the id code can be passed to the handler.
            internal void FireNPCPWarningEvent(int eCode)
            {
                // Reads the static delegate without a lock; a handler removed at the same moment
                // may still be called once.
                if ((theHandler != null))
                {
                    NPCPWarningArgs warnArgs = new NPCPWarningArgs(eCode);
                    theHandler(this, warnArgs);
                }
            }
        }
        #endregion

        #region Public Properties


        public static bool StillPrinting
        {
            get
            {
                return stillPrinting;
            }
        }

        private static NPCPEventSink NPCPes = new NPCPEventSink();

        /// <summary>
        /// Makes the next non-fatal warning into a cancel and makes Write a no-op until the next
        /// Open.
        /// </summary>
        public static void ChangeWarning2Error()
        {
            stillPrinting = false;
        }


        #endregion

        #region Method Identification Internal Enumeration
        internal enum MethodIdentification : uint
        {
            NPCPPrint = 0,
            Close,
            Open,
            Write,
            NpcpInternal
        }
        #endregion
    }

    #region NPCPPrintException
    ///<summary>An NPCPPrintException Exception is thrown when an error is encountered during a call to the NPCPPrint service.  
    ///The constructor for this object is internal because it is only needed by internal services to record internal failures.
    ///The NPCPPrintException is designed to fit the NPCPPrint service within the Windows.Mobile exception management framework.  
    ///As such the most common form of use is to catch exceptions of this class and evaluate the ErrorCode Property.  To obtain 
    ///more detailed information, the Message and InnerException properties can be consulted for details.  Post mortem analysis of the exception
    ///state is possible through the use of the MethodId, and MethodName properties which can be used in conjunction with symbols in the
    ///NPCPPrint.pdb to track down low-level failures and assist in resolution within the service.
    ///</summary>
    public class NPCPPrintException : Exception
    {
        #region Public Constant Definitions
        /// <summary> Provides an ErrorCode Property value of -2147418113 (0x8000ffff) represents a catch of general unexpected exceptions.
        ///<remarks>Box E_UNEXPECTED</remarks>
        ///</summary>
        public const int E_UNEXPECTED = unchecked((int)0x8000ffff);
        /// <summary> Provides an ErrorCode Property value of -2147220224 (0x80040100) indicates that a communication error was encountered with the printer hardware.
        ///<remarks>NPCPServiceError ERROR_NPCP</remarks>
        ///</summary>
        public const int ERROR_NPCP = unchecked((int)0x80040100);
        /// <summary> Provides an ErrorCode Property value of -2147220223 (0x80040101) indicates that an open() method call failed.  
        ///Open() failures are typically due to an im-proper path for the NPCP port driver (NPCPPort.dll).
        ///<remarks>NPCPServiceError ERROR_NPCP</remarks>
        ///</summary>
        public const int ERROR_REGISTERDEVICE = unchecked((int)0x80040101);
        #endregion

        #region Internal Constructors for NPCPPrint Service Development Use
        internal NPCPPrintException(int ErrorCode, NPCPPrint.MethodIdentification MethodId, string Msg, short NPCPError)
    : base(Msg)
        {
            ClassNameHolder = "NPCP";
            NamespaceHolder = "Intermec.Print";
            MethodIdentHolder = MethodId;
            ErrorCodeHolder = ErrorCode;
            NPCPErrorHolder = NPCPError;
        }

        internal NPCPPrintException(int ErrorCode, NPCPPrint.MethodIdentification MethodId, string Msg, short NPCPError, Exception exception)
            : base(Msg, exception)
        {
            ClassNameHolder = "NPCP";
            NamespaceHolder = "Intermec.Print";
            MethodIdentHolder = MethodId;
            ErrorCodeHolder = ErrorCode;
            NPCPErrorHolder = NPCPError;
        }

        #endregion

        #region Private Members
        private string ClassNameHolder;
        private string NamespaceHolder;
        private NPCPPrint.MethodIdentification MethodIdentHolder;
        private int ErrorCodeHolder;
        private short NPCPErrorHolder;
        #endregion

        #region Public Properties
        public int ErrorCode
        {
            get
            {
                return ErrorCodeHolder;
            }
        }

        ///<summary>Identifies the method in the NPCPPrint class for which the error occurred.  Font Method identification is needed by
        ///customers needing the symbols for writing a trap.  For most applications it is unlikely that user code needs to be concerned
        ///with this property being set to anything other than Write.
        ///<remarks>
        ///Data Type: <see cref="NPCPPrint.MethodIdentification">NPCPPrint.MethodIdentification</see>
        ///</remarks>
        ///</summary>
        internal NPCPPrint.MethodIdentification MethodId
        {
            get
            {
                return MethodIdentHolder;
            }
        }

        ///<summary>Identifies the namespace for the NPCPPrint Class
        ///Data Type: string
        ///</summary>
        public string Namespace
        {
            get
            {
                // Returns a copy of the stored string.
                return new string(NamespaceHolder.ToCharArray());
            }
        }

        ///<summary>Contains the NPCP spec. error code reported by the NPCP service in the event of an error during printing operations within the NPCPPrint service.  Proper interpretation of the values provided by this property
        ///relies on a proper understanding of the Marlin Protocol Specification and Description.
        ///<remarks>Data Type: short</remarks>
        ///</summary>
        public short NPCPError
        {
            get
            {
                return NPCPErrorHolder;
            }
        }

        ///<summary>Identifies the object type for the NPCPPrint Class
        ///Data Type: String
        ///</summary>
        public string TypeName
        {
            get
            {
                return new string(ClassNameHolder.ToCharArray());
            }
        }


        ///<summary>Identifies the method in the NPCPPrint class for which the error occurred.  Font Method identification is needed by
        ///customers needing the symbols for writing a trap.  For most applications it is unlikely that user code needs to be concerned
        ///with this property being set to anything other than Write.
        ///<remarks>Data Type: string</remarks>
        ///</summary>
        public string MethodName
        {
            get
            {
                switch (MethodIdentHolder)
                {
                    case NPCPPrint.MethodIdentification.Close:
                        return "Close";
                    case NPCPPrint.MethodIdentification.NPCPPrint:
                        return "NPCPPrint";
                    case NPCPPrint.MethodIdentification.Open:
                        return "Open";
                    case NPCPPrint.MethodIdentification.Write:
                        return "Write";
                    default:
                        return "Unknown";
                }
            }
        }
        #endregion
    }
    #endregion
}
