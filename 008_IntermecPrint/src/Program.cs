using System;
using System.Linq;
using Intermec.Print;
using Intermec.Communication.Serial;

namespace Intermec.Print
{
    public enum LinePrinterErrorType { }
    public enum LinePrinterMethodId { }
    public enum LinePrinterMethodCategory { }

    [Microsoft.CompactFramework.Design.ToolboxBitmapAttribute("LinePrinter")]
    public class LinePrinter : System.ComponentModel.Component
    {
        public class StatusMessageArgs : EventArgs { }
        public delegate void StatusMessageEventHandler(object sender, StatusMessageArgs es);
        /// <summary>
        /// Static event shared by every LinePrinter instance. A handler stays attached until it is
        /// removed explicitly, regardless of which component raised the event.
        /// </summary>
        public static event StatusMessageEventHandler StatusMessageEvent;

        public class WarningMessageArgs : EventArgs { }
        public delegate void WarningMessageEventHandler(object sender, WarningMessageArgs es);
        public static event WarningMessageEventHandler WarningMessageEvent;

        public delegate void HeaderEventHandler(object sender, EventArgs es);
        public static event HeaderEventHandler HeaderEvent;


        public delegate void FooterEventHandler(object sender, EventArgs es);
        public static event FooterEventHandler FooterEvent;

        /// <summary>
        /// Instance counterpart of the static status event. The attributes list it under "Action"
        /// in the designer so it can be wired per component.
        /// </summary>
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
        /// <summary>
        /// Hidden from the designer property grid. It is read-only, so callers can observe the page
        /// count but never set it.
        /// </summary>
        [System.ComponentModel.BrowsableAttribute(false)]
        public uint PageNumber { get; }
        /// <summary>
        /// Static, so it describes printing state for the type as a whole, not for one component
        /// instance.
        /// </summary>
        public static bool StillPrinting { get; }
        /// <summary>
        /// The DefaultValue attribute only tells the designer that "ITC_CONFIG.XML" is the default,
        /// so that value is not serialized. It does not assign the value itself. The property is
        /// write-only.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Name of LinePrinter configuration file.")]
        [System.ComponentModel.CategoryAttribute("Data")]
        [System.ComponentModel.BrowsableAttribute(true)]
        [System.ComponentModel.DefaultValueAttribute(typeof(string), "ITC_CONFIG.XML")]
        public string ConfigurationFile { set { } }
        /// <summary>
        /// Write-only. The description requires the value to match an entry in the configuration
        /// file named by ConfigurationFile.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Data")]
        [System.ComponentModel.BrowsableAttribute(true)]
        [System.ComponentModel.DescriptionAttribute("The selected printer to use.  Must be an entry from the LinePrinter configuration file.")]
        public string PrinterID { set { } }
        /// <summary>
        /// Three Open overloads, each adding one more argument: none, a name, then a name plus an
        /// int option.
        /// </summary>
        public void Open() { }
        public void Open(string name) { }
        public void Open(string name, int option) { }
        public void Cancel() { }
        public void ResetFont() { }
    }

    public class LinePrinterException : Exception
    {
        /// <summary>
        /// The constructors build on one another. This one takes no port name, the next adds one,
        /// and the last adds an inner exception so the underlying failure is kept.
        /// </summary>
        public LinePrinterException(Intermec.Print.LinePrinterErrorType errorType, int errorCode, Intermec.Print.LinePrinterMethodId methodId, string message) { }
        public LinePrinterException(Intermec.Print.LinePrinterErrorType errorType, int errorCode, Intermec.Print.LinePrinterMethodId methodId, string message, string portName) { }
        public LinePrinterException(Intermec.Print.LinePrinterErrorType errorType, int errorCode, Intermec.Print.LinePrinterMethodId methodId, string message, string portName, Exception innerException) { }
        /// <summary>
        /// Read-only diagnostic fields. A handler can branch on ErrorType, ErrorCode and MethodId
        /// instead of parsing the message.
        /// </summary>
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
    public enum EscapeFunction { }
    public enum SerialPortMethodId { }

    public partial class SerialPort
    {
        /// <summary>
        /// Handles are passed as int. The structure is passed by ref so the Get variants can fill
        /// the caller's own instance.
        /// </summary>
        public static void SetCommTimeouts(int handle, ref Intermec.Communication.Serial.SerialPort.COMMTIMEOUTS timeouts) { }
        public static void GetCommTimeouts(int handle, ref Intermec.Communication.Serial.SerialPort.COMMTIMEOUTS timeouts) { }
        public static void SetCommState(int handle, ref Intermec.Communication.Serial.SerialPort.DCB dcb) { }
        public static void GetCommState(int handle, ref Intermec.Communication.Serial.SerialPort.DCB dcb) { }
        public static void EscapeCommFunction(int handle, Intermec.Communication.Serial.EscapeFunction function) { }
        /// <summary>
        /// bytesWritten is passed by ref so the call can report how many bytes were actually
        /// written, which may be fewer than bytesToWrite.
        /// </summary>
        public static void WriteFile(int handle, byte[] buffer, int bytesToWrite, ref int bytesWritten, int overlapped) { }
        public static void ReadFile(int handle, byte[] buffer, int bytesToRead, ref int bytesRead, int overlapped) { }
        public static void GetRawCommResponse(int handle, byte[] buffer, ref int length) { }
        public static void CloseHandle(int handle) { }
        public static void DeviceIoControl(int handle, int ioControlCode, string inBuffer, int inBufferSize, ref int outBuffer, int outBufferSize, ref int bytesReturned, byte[] overlapped) { }
        public static void DeregisterDevice(int handle) { }
    }

    public class SerialPortException : Exception
    {
        /// <summary>
        /// Mirrors LinePrinterException without an error type or port name. The second overload
        /// keeps an inner exception.
        /// </summary>
        public SerialPortException(int errorCode, Intermec.Communication.Serial.SerialPortMethodId methodId, string message) { }
        public SerialPortException(int errorCode, Intermec.Communication.Serial.SerialPortMethodId methodId, string message, Exception innerException) { }
        public int ErrorCode { get; }
        public Intermec.Communication.Serial.SerialPortMethodId MethodId { get; }
        public string Namespace { get; }
        public string TypeName { get; }
        public string MethodName { get; }
    }
}
namespace Intermec.Print
{
    public class NPCPPrint
    {
        /// <summary>
        /// Separate from LinePrinter.StillPrinting, since each class declares its own static
        /// property.
        /// </summary>
        public static bool StillPrinting { get; }
        public void Open() { }
        public void Write(byte[] data) { }
        public void Close() { }
        public static void ChangeWarning2Error() { }

        public class NPCPEventSink
        {
            /// <summary>
            /// Static event, so one subscription receives NPCP warnings for all NPCPPrint use in
            /// the process.
            /// </summary>
            public static event NPCPPrint.NPCPEventSink.NPCPWarningHandler NPCPWarningEvent;

            public class NPCPWarningArgs : EventArgs { }
            public delegate void NPCPWarningHandler(object sender, NPCPPrint.NPCPEventSink.NPCPWarningArgs es);
        }
    }

    public class NPCPPrintException : Exception
    {
        public int ErrorCode { get; }
        public string Namespace { get; }
        public short NPCPError { get; }
        public string TypeName { get; }
        public string MethodName { get; }
        /// <summary>
        /// Only a parameterless constructor is declared, so instances carry no message or inner
        /// exception passed in by the caller.
        /// </summary>
        public NPCPPrintException() { }
    }
}
