/*
 * Drives a serial line printer. It reads one printer entry, a port and optional reset bytes, from
 * an XML configuration file, opens that port through the SerialPort wrappers, and reports progress
 * through status and warning events. The port field is the shared state. Open sets it to a handle,
 * Cancel or Dispose closes it and returns it to -1, and ResetFont refuses to run while it is -1.
 * StillPrinting and the static events belong to the class, not to one instance. Configuration and
 * port failures reach callers as LinePrinterException, with the underlying exception kept as the
 * inner one.
 */
using System;
using System.Linq;
using System.Xml;
using Intermec.Print;
using Intermec.Communication.Serial;

namespace Intermec.Print
{
    public enum LinePrinterErrorType { Configuration, Port, NotOpen }
    public enum LinePrinterMethodId { Open, Cancel, ResetFont }
    public enum LinePrinterMethodCategory { }

    /// <summary>
    /// A job is open exactly while port is not -1. Open, Cancel and ResetFont all test that value.
    /// </summary>
    [Microsoft.CompactFramework.Design.ToolboxBitmapAttribute("LinePrinter")]
    public class LinePrinter : System.ComponentModel.Component
    {
        public class StatusMessageArgs : EventArgs
        {
            public StatusMessageArgs(string message) { Message = message; }
            public string Message { get; }
        }
        public delegate void StatusMessageEventHandler(object sender, StatusMessageArgs es);
        /// <summary>
        /// Static, so a handler added here hears every LinePrinter instance. Status and the Open
        /// retry loop raise the static and the matching Ex instance event together, with the same
        /// args object.
        /// </summary>
        public static event StatusMessageEventHandler StatusMessageEvent;

        public class WarningMessageArgs : EventArgs
        {
            public WarningMessageArgs(string message) { Message = message; }
            public string Message { get; }
        }
        public delegate void WarningMessageEventHandler(object sender, WarningMessageArgs es);
        public static event WarningMessageEventHandler WarningMessageEvent;

        public delegate void HeaderEventHandler(object sender, EventArgs es);
        public static event HeaderEventHandler HeaderEvent;


        public delegate void FooterEventHandler(object sender, EventArgs es);
        public static event FooterEventHandler FooterEvent;

        [System.ComponentModel.BrowsableAttribute(true)]
        [System.ComponentModel.CategoryAttribute("Action")]
        [System.ComponentModel.DescriptionAttribute("Invoked with each update of the print job status.")]
        public event StatusMessageEventHandler StatusMessageEventEx;
        [System.ComponentModel.BrowsableAttribute(true)]
        [System.ComponentModel.CategoryAttribute("Action")]
        [System.ComponentModel.DescriptionAttribute("Invoked if a print warning is generated.")]
        public event WarningMessageEventHandler WarningMessageEventEx;
        [System.ComponentModel.DescriptionAttribute("Invoked at top of each page to print header lines.")]
        [System.ComponentModel.BrowsableAttribute(true)]
        [System.ComponentModel.CategoryAttribute("Action")]
        public event HeaderEventHandler HeaderEventEx;
        [System.ComponentModel.CategoryAttribute("Action")]
        [System.ComponentModel.DescriptionAttribute("Invoked at bottom of each page to print footer lines.")]
        [System.ComponentModel.BrowsableAttribute(true)]
        public event FooterEventHandler FooterEventEx;
        [System.ComponentModel.BrowsableAttribute(false)]
        public uint PageNumber { get; private set; }
        /// <summary>
        /// Static, so Open or Cancel on any instance changes the value every instance reports.
        /// </summary>
        public static bool StillPrinting { get; private set; }
        [System.ComponentModel.DescriptionAttribute("Name of LinePrinter configuration file.")]
        [System.ComponentModel.CategoryAttribute("Data")]
        [System.ComponentModel.BrowsableAttribute(true)]
        [System.ComponentModel.DefaultValueAttribute(typeof(string), "ITC_CONFIG.XML")]
        public string ConfigurationFile { set { configurationFile = value; } }
        [System.ComponentModel.CategoryAttribute("Data")]
        [System.ComponentModel.BrowsableAttribute(true)]
        [System.ComponentModel.DescriptionAttribute("The selected printer to use.  Must be an entry from the LinePrinter configuration file.")]
        public string PrinterID { set { printerID = value; } }
        /// <summary>
        /// If PrinterID was never set, name is null. No ID attribute can equal null, so Open throws
        /// the "No printer entry" error.
        /// </summary>
        public void Open() { Open(printerID); }
        /// <summary>
        /// A single try, so the first port failure throws instead of warning.
        /// </summary>
        public void Open(string name) { Open(name, 1); }
        /// <summary>
        /// Opens the port of the configuration file's printer entry with that ID; option is how
        /// many times the port is tried, each failed try but the last raising a warning.
        /// </summary>
        public void Open(string name, int option)
        {
            XmlElement entry = null;
            // The loop does not stop at a match, so when two Printer elements share an ID, the
            // later one is used.
            try
            {
                var config = new XmlDocument();
                config.Load(configurationFile);
                foreach (XmlElement printer in config.GetElementsByTagName("Printer"))
                    if (printer.GetAttribute("ID") == name) entry = printer;
            }
            catch (Exception e)
            {
                // Any load failure, such as a missing file or malformed XML, becomes a
                // Configuration error with the cause kept as the inner exception.
                throw new LinePrinterException(LinePrinterErrorType.Configuration, 0, LinePrinterMethodId.Open, "Cannot read " + configurationFile, null, e);
            }
            // An entry is usable only with a Port child element. ResetFont may be absent.
            if (entry == null || entry["Port"] == null)
                throw new LinePrinterException(LinePrinterErrorType.Configuration, 0, LinePrinterMethodId.Open, "No printer entry " + name + " in " + configurationFile);
            byte[] reset;
            try
            {
                // Each space-separated token is parsed as base-16. For example, "1B 40" gives {27,
                // 64}. A missing or empty ResetFont gives an empty array, so ResetFont later
                // writes nothing.
                reset = entry["ResetFont"] == null ? new byte[0] : Array.ConvertAll(
                    entry["ResetFont"].InnerText.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), b => Convert.ToByte(b, 16));
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                // "ZZ" fails with FormatException and "100" (256) fails with OverflowException.
                // Both mean the text is not hex bytes.
                throw new LinePrinterException(LinePrinterErrorType.Configuration, 0, LinePrinterMethodId.Open, "ResetFont of " + name + " is not hex bytes", null, e);
            }
            // Another printer is opened on its own port: the current job ends first.
            Cancel();
            // Trimmed so line breaks or spaces around the text in the XML do not become part of
            // the port name.
            portName = entry["Port"].InnerText.Trim();
            resetSequence = reset;
            // Cancel has just set port to -1, so the loop always runs at least once, and it ends
            // as soon as CreateFile returns a handle other than -1.
            for (int attempt = 1; port == -1; attempt++)
            {
                try
                {
                    port = SerialPort.CreateFile(portName, SerialPort.DWDESIREDACCESS_VALUES.GENERIC_READ | SerialPort.DWDESIREDACCESS_VALUES.GENERIC_WRITE,
                        0, 0, SerialPort.DWCREATIONDISPOSTION_VALUES.OPEN_EXISTING, SerialPort.DWFLAGSANDATTRIBUTES_VALUES.FILE_ATTRIBUTE_NORMAL, 0);
                }
                catch (SerialPortException e)
                {
                    // With option 3, failed tries 1 and 2 each raise a warning, and a failure on
                    // try 3 throws a Port error carrying the serial error code. An option of 1 or
                    // less throws on the first failure.
                    if (attempt >= option)
                        throw new LinePrinterException(LinePrinterErrorType.Port, e.ErrorCode, LinePrinterMethodId.Open, "Cannot open " + portName, portName, e);
                    var warning = new WarningMessageArgs("Cannot open " + portName + ", trying again");
                    WarningMessageEvent?.Invoke(this, warning);
                    WarningMessageEventEx?.Invoke(this, warning);
                }
            }
            // These are set only after a handle is obtained. A failed Open leaves port at -1 and
            // StillPrinting false, since Cancel already cleared it.
            StillPrinting = true;
            PageNumber = 1;
            Status("Printing on " + portName);
        }
        /// <summary>Ends the print job and releases the port.</summary>
        public void Cancel()
        {
            // Returns quietly when nothing is open. Open can therefore call it unconditionally,
            // and a repeated Cancel or Dispose raises no second "Cancelled" status.
            if (port == -1) return;
            SerialPort.CloseHandle(port);
            // Resetting to -1 marks the instance as closed, so ResetFont will reject calls and the
            // next Open will try the port again.
            port = -1;
            StillPrinting = false;
            Status("Cancelled");
        }
        /// <summary>Sends the printer entry's reset sequence.</summary>
        public void ResetFont()
        {
            // resetSequence is assigned only by Open, so this check also keeps the write from
            // using an unset array.
            if (port == -1)
                throw new LinePrinterException(LinePrinterErrorType.NotOpen, 0, LinePrinterMethodId.ResetFont, "The printer is not open");
            int written = 0;
            // The whole sequence is sent in one call with overlapped 0, and the byte count comes
            // from the array itself.
            SerialPort.WriteFile(port, resetSequence, resetSequence.Length, ref written, 0);
            Status("Font reset");
        }

        /// <summary>
        /// Default used until the ConfigurationFile property is set.
        /// </summary>
        private string configurationFile = "ITC_CONFIG.XML";
        private string printerID;
        private string portName;
        private byte[] resetSequence;
        /// <summary>
        /// -1 means no open handle. This is the starting state and the state after Cancel.
        /// </summary>
        private int port = -1;

        /// <summary>Releases the port as Cancel does.</summary>
        protected override void Dispose(bool disposing)
        {
            // Cancel runs only for an explicit Dispose, not when disposing is false.
            if (disposing) Cancel();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds one args object and hands it to the static event and then the instance event.
        /// Either may have no handlers.
        /// </summary>
        private void Status(string message)
        {
            var status = new StatusMessageArgs(message);
            StatusMessageEvent?.Invoke(this, status);
            StatusMessageEventEx?.Invoke(this, status);
        }
    }

    public class LinePrinterException : Exception
    {
        /// <summary>
        /// The shorter constructors pass null for portName and innerException. Configuration and
        /// NotOpen errors use them, so only Port errors carry a port name.
        /// </summary>
        public LinePrinterException(Intermec.Print.LinePrinterErrorType errorType, int errorCode, Intermec.Print.LinePrinterMethodId methodId, string message) : this(errorType, errorCode, methodId, message, null) { }
        public LinePrinterException(Intermec.Print.LinePrinterErrorType errorType, int errorCode, Intermec.Print.LinePrinterMethodId methodId, string message, string portName) : this(errorType, errorCode, methodId, message, portName, null) { }
        public LinePrinterException(Intermec.Print.LinePrinterErrorType errorType, int errorCode, Intermec.Print.LinePrinterMethodId methodId, string message, string portName, Exception innerException) : base(message, innerException)
        {
            ErrorType = errorType;
            ErrorCode = errorCode;
            MethodId = methodId;
            PortName = portName;
            // Namespace and TypeName are fixed text. MethodName is the enum name, so
            // LinePrinterMethodId.Open gives "Open".
            Namespace = "Intermec.Print";
            TypeName = "LinePrinter";
            MethodName = methodId.ToString();
        }
        public string PortName { get; }
        public Intermec.Print.LinePrinterErrorType ErrorType { get; }
        public int ErrorCode { get; }
        public Intermec.Print.LinePrinterMethodId MethodId { get; }
        public string Namespace { get; }
        public string TypeName { get; }
        public string MethodName { get; }
        public Intermec.Print.LinePrinterMethodCategory MethodCategory { get; }
    }
}
namespace Intermec.Communication.Serial
{
    /// <summary>
    /// EscapeCommFunction casts these to int, so each value is the code handed to the native
    /// function.
    /// </summary>
    public enum EscapeFunction { SETXOFF = 1, SETXON = 2, SETRTS = 3, CLRRTS = 4, SETDTR = 5, CLRDTR = 6, SETBREAK = 8, CLRBREAK = 9 }
    public enum SerialPortMethodId
    {
        CreateFile, SetCommTimeouts, GetCommTimeouts, SetCommState, GetCommState, EscapeCommFunction, WriteFile,
        ReadFile, GetRawCommResponse, CloseHandle, DeviceIoControl, DeregisterDevice
    }

    public partial class SerialPort
    {
        /// <summary>
        /// Each wrapper forwards its arguments to the CoreDll function of the same name and passes
        /// the result, together with the wrapper's own SerialPortMethodId, to Check.
        /// </summary>
        public static void SetCommTimeouts(int handle, ref Intermec.Communication.Serial.SerialPort.COMMTIMEOUTS timeouts) { Check(CoreDll.SetCommTimeouts(handle, ref timeouts), SerialPortMethodId.SetCommTimeouts); }
        public static void GetCommTimeouts(int handle, ref Intermec.Communication.Serial.SerialPort.COMMTIMEOUTS timeouts) { Check(CoreDll.GetCommTimeouts(handle, ref timeouts), SerialPortMethodId.GetCommTimeouts); }
        public static void SetCommState(int handle, ref Intermec.Communication.Serial.SerialPort.DCB dcb) { Check(CoreDll.SetCommState(handle, ref dcb), SerialPortMethodId.SetCommState); }
        public static void GetCommState(int handle, ref Intermec.Communication.Serial.SerialPort.DCB dcb) { Check(CoreDll.GetCommState(handle, ref dcb), SerialPortMethodId.GetCommState); }
        public static void EscapeCommFunction(int handle, Intermec.Communication.Serial.EscapeFunction function) { Check(CoreDll.EscapeCommFunction(handle, (int)function), SerialPortMethodId.EscapeCommFunction); }
        public static void WriteFile(int handle, byte[] buffer, int bytesToWrite, ref int bytesWritten, int overlapped) { Check(CoreDll.WriteFile(handle, buffer, bytesToWrite, ref bytesWritten, overlapped), SerialPortMethodId.WriteFile); }
        public static void ReadFile(int handle, byte[] buffer, int bytesToRead, ref int bytesRead, int overlapped) { Check(CoreDll.ReadFile(handle, buffer, bytesToRead, ref bytesRead, overlapped), SerialPortMethodId.ReadFile); }
        /// <summary>
        /// Reads through CoreDll.ReadFile with the whole buffer length and overlapped 0. Failures
        /// are tagged GetRawCommResponse, not ReadFile. length receives the count of bytes read.
        /// </summary>
        public static void GetRawCommResponse(int handle, byte[] buffer, ref int length) { Check(CoreDll.ReadFile(handle, buffer, buffer.Length, ref length, 0), SerialPortMethodId.GetRawCommResponse); }
        public static void CloseHandle(int handle) { Check(CoreDll.CloseHandle(handle), SerialPortMethodId.CloseHandle); }
        public static void DeviceIoControl(int handle, int ioControlCode, string inBuffer, int inBufferSize, ref int outBuffer, int outBufferSize, ref int bytesReturned, byte[] overlapped) { Check(CoreDll.DeviceIoControl(handle, ioControlCode, inBuffer, inBufferSize, ref outBuffer, outBufferSize, ref bytesReturned, overlapped), SerialPortMethodId.DeviceIoControl); }
        public static void DeregisterDevice(int handle) { Check(CoreDll.DeregisterDevice(handle), SerialPortMethodId.DeregisterDevice); }
    }

    /// <summary>
    /// Carries the failing wrapper's id and error code. LinePrinter.Open copies ErrorCode into its
    /// Port error and keeps this exception as the inner one.
    /// </summary>
    public class SerialPortException : Exception
    {
        public SerialPortException(int errorCode, Intermec.Communication.Serial.SerialPortMethodId methodId, string message) : this(errorCode, methodId, message, null) { }
        public SerialPortException(int errorCode, Intermec.Communication.Serial.SerialPortMethodId methodId, string message, Exception innerException) : base(message, innerException)
        {
            ErrorCode = errorCode;
            MethodId = methodId;
            Namespace = "Intermec.Communication.Serial";
            TypeName = "SerialPort";
            // Built from the enum name, so SerialPortMethodId.WriteFile gives "WriteFile".
            MethodName = methodId.ToString();
        }
        public int ErrorCode { get; }
        public Intermec.Communication.Serial.SerialPortMethodId MethodId { get; }
        public string Namespace { get; }
        public string TypeName { get; }
        public string MethodName { get; }
    }
}
