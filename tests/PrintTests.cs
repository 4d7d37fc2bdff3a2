/*
 * Runs the printing and serial-port wrappers against StandIn, which backs each port, printer
 * status and configuration with a file in a fresh folder for each test. NPCPPrint output lands in
 * the LPT9 file, and its warnings and errors come from printer.txt. SerialPort calls read from and
 * write to the COMn files. LinePrinter takes its printer entries from an XML configuration. The
 * warning event and properties such as StillPrinting are static, so each test removes its handler
 * in finally and relies on StandIn turning off parallel test runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Intermec.Communication.Serial;
using Intermec.Print;
using Xunit;
using SP = Intermec.Communication.Serial.SerialPort;

namespace Tests
{
    public class PrintTests
    {
        /// <summary>
        /// Subscribes a recorder to the static NPCP warning event and returns the list it fills in
        /// arrival order. The handler goes out through the out parameter so that the caller can
        /// unsubscribe it in finally; otherwise it would keep recording in later tests. With
        /// escalate set, ChangeWarning2Error is called from inside the handler while the warning is
        /// being raised, which is how the escalation test turns a warning into an exception.
        /// </summary>
        static List<int> Warnings(out NPCPPrint.NPCPEventSink.NPCPWarningHandler handler, bool escalate = false)
        {
            var codes = new List<int>();
            handler = (sender, e) => { codes.Add(e.WarningCode); if (escalate) NPCPPrint.ChangeWarning2Error(); };
            NPCPPrint.NPCPEventSink.NPCPWarningEvent += handler;
            return codes;
        }

        [Fact]
        public void NpcpPrinting()
        {
            // COM1 is created empty only so that the port can be opened. The file is never checked
            // here: everything written through the printer is read back from LPT9 after Close.
            using (var s = new StandIn().Write("COM1", ""))
            {
                var printer = new NPCPPrint(1);
                printer.Open();
                printer.Write(Encoding.ASCII.GetBytes("HELLO\r\n"));
                printer.Close();
                Assert.Equal("HELLO\r\n", s.Read("LPT9"));
                // The driver is registered on the port, which must be there.
                Assert.Throws<NPCPPrintException>(() => new NPCPPrint(6).Open());
            }
        }

        [Fact]
        public void NpcpWarningsAreRaisedAndPrintingGoesOn()
        {
            // Open reads the first status, Error=102, as a warning. printer.txt is then rewritten
            // before Write, so Write and Close see a different status than Open did.
            using (var s = new StandIn().Write("COM1", "").Write("printer.txt", "Error=102\n"))
            {
                NPCPPrint.NPCPEventSink.NPCPWarningHandler handler;
                var codes = Warnings(out handler);
                try
                {
                    var printer = new NPCPPrint();
                    printer.Open();
                    // A frame not acknowledged at Write (0x1000 with warning 223) is sent again,
                    // and printed once; the device error is taken by Close's poll.
                    s.Write("printer.txt", "Error=0x10DF\nDevErrors=4\n");
                    printer.Write(new byte[] { 0x41 });
                    printer.Close();
                    // 102 comes first because it is raised by Open before printer.txt changes. The
                    // resent frame still leaves a single A in LPT9.
                    Assert.Equal(new[] { 102, 223, 224 }, codes);
                    Assert.Equal("A", s.Read("LPT9"));
                }
                finally { NPCPPrint.NPCPEventSink.NPCPWarningEvent -= handler; }
            }
        }

        [Fact]
        public void AFatalNpcpErrorBecomesNpcpPrintException()
        {
            using (new StandIn().Write("COM1", "").Write("printer.txt", "Error=222\n"))
            {
                // A fatal code throws from Open instead of raising a warning. The exception
                // carries ERROR_NPCP as its code, the raw NPCP number and the failing method, and
                // its message is compared character for character.
                var e = Assert.Throws<NPCPPrintException>(() => new NPCPPrint().Open());
                Assert.Equal(NPCPPrintException.ERROR_NPCP, e.ErrorCode);
                Assert.Equal(222, e.NPCPError);
                Assert.Equal("Open", e.MethodName);
                Assert.Equal("NPCP Error: 222 (Head Jam, fatal)in Open", e.Message);
            }
        }

        [Fact]
        public void ChangeWarning2ErrorTurnsAWarningIntoAnError()
        {
            using (var s = new StandIn().Write("COM1", "").Write("printer.txt", "Error=226\n"))
            {
                NPCPPrint.NPCPEventSink.NPCPWarningHandler handler;
                // Here the handler escalates, so the single warning 226 is recorded and then comes
                // back as the exception Open throws.
                var codes = Warnings(out handler, escalate: true);
                try
                {
                    var e = Assert.Throws<NPCPPrintException>(() => new NPCPPrint().Open());
                    Assert.Equal(new[] { 226 }, codes);
                    Assert.Equal(226, e.NPCPError);
                    // The escalated error leaves the static StillPrinting flag false. A new
                    // instance's Open and Close set it true again, so one failed job does not
                    // block later ones.
                    Assert.False(NPCPPrint.StillPrinting);
                    // Open again, and printing goes on.
                    var again = new NPCPPrint();
                    again.Open();
                    again.Write(new byte[] { 0x42 });
                    again.Close();
                    Assert.True(NPCPPrint.StillPrinting);
                    Assert.Equal("B", s.Read("LPT9"));
                }
                finally { NPCPPrint.NPCPEventSink.NPCPWarningEvent -= handler; }
            }
        }

        [Fact]
        public void SerialPortCalls()
        {
            // COM1 is seeded with the bytes the device answers with. COM3 exists only so that it
            // can be opened later. COM2 is deliberately left out.
            using (var s = new StandIn().Write("COM1", "ACK\r\n").Write("COM3", ""))
            {
                int port = SP.CreateFile("COM1:", SP.DWDESIREDACCESS_VALUES.GENERIC_READ | SP.DWDESIREDACCESS_VALUES.GENERIC_WRITE, 0, 0,
                    SP.DWCREATIONDISPOSTION_VALUES.OPEN_EXISTING, SP.DWFLAGSANDATTRIBUTES_VALUES.FILE_ATTRIBUTE_NORMAL, 0);
                var dcb = new SP.DCB { BaudRate = 19200, ByteSize = 8 };
                SP.SetCommState(port, ref dcb);
                var read = new SP.DCB();
                SP.GetCommState(port, ref read);
                Assert.Equal(19200u, read.BaudRate);
                var timeouts = new SP.COMMTIMEOUTS { ReadTotalTimeoutConstant = 500 };
                SP.SetCommTimeouts(port, ref timeouts);
                var readTimeouts = new SP.COMMTIMEOUTS();
                SP.GetCommTimeouts(port, ref readTimeouts);
                Assert.Equal(500u, readTimeouts.ReadTotalTimeoutConstant);
                SP.EscapeCommFunction(port, EscapeFunction.SETDTR);
                // An escape function value that the enum does not define is rejected with a
                // SerialPortException and error code 87, not ignored.
                var badFunction = Assert.Throws<SerialPortException>(() => SP.EscapeCommFunction(port, (EscapeFunction)12));
                Assert.Equal(87, badFunction.ErrorCode);
                // What the device sent.
                var buffer = new byte[8];
                int got = 0;
                // ReadFile takes only the three bytes asked for. GetRawCommResponse then returns
                // what is left of the seeded input, the CR LF.
                SP.ReadFile(port, buffer, 3, ref got, 0);
                Assert.Equal("ACK", Encoding.ASCII.GetString(buffer, 0, got));
                SP.GetRawCommResponse(port, buffer, ref got);
                Assert.Equal("\r\n", Encoding.ASCII.GetString(buffer, 0, got));
                int written = 0;
                SP.WriteFile(port, new byte[] { 1, 2, 3 }, 3, ref written, 0);
                Assert.Equal(3, written);
                SP.CloseHandle(port);
                // After CloseHandle the port file holds the five seeded bytes followed by the
                // three written ones, so writes add to the input rather than replacing it.
                Assert.Equal(new byte[] { 0x41, 0x43, 0x4B, 13, 10, 1, 2, 3 }, File.ReadAllBytes(Path.Combine(s.Dir, "COM1")));
                // The settings of a closed port are not another port's.
                int com3 = SP.CreateFile("COM3:", SP.DWDESIREDACCESS_VALUES.GENERIC_READ, 0, 0,
                    SP.DWCREATIONDISPOSTION_VALUES.OPEN_EXISTING, SP.DWFLAGSANDATTRIBUTES_VALUES.FILE_ATTRIBUTE_NORMAL, 0);
                // The read DCB still holds 19200 from COM1. Getting 0 back proves the call
                // overwrote it and that COM3 has its own settings, not the ones left by the closed
                // port.
                SP.GetCommState(com3, ref read);
                Assert.Equal(0u, read.BaudRate);
                SP.CloseHandle(com3);
                // The COM1 handle is already closed, so WriteFile fails with error code 6 and
                // names itself as the failing method.
                var e = Assert.Throws<SerialPortException>(() => SP.WriteFile(port, new byte[1], 1, ref written, 0));
                Assert.Equal(6, e.ErrorCode);
                Assert.Equal("WriteFile", e.MethodName);
                // No COM2 file was created, so opening it fails inside CreateFile, which is
                // reported through MethodId.
                var missing = Assert.Throws<SerialPortException>(() => SP.CreateFile("COM2:", SP.DWDESIREDACCESS_VALUES.GENERIC_WRITE, 0, 0,
                    SP.DWCREATIONDISPOSTION_VALUES.OPEN_EXISTING, SP.DWFLAGSANDATTRIBUTES_VALUES.FILE_ATTRIBUTE_NORMAL, 0));
                Assert.Equal(SerialPortMethodId.CreateFile, missing.MethodId);
            }
        }

        /// <summary>
        /// PB42 and PR3 have working ports and different ResetFont bytes. PB50 points at COM2,
        /// which no test creates. RW9 has a ResetFont that is not valid hex.
        /// </summary>
        const string Config = "<LinePrinter><Printer ID=\"PB42\"><Port>COM1:</Port><ResetFont>1B 40</ResetFont></Printer>" +
                              "<Printer ID=\"PR3\"><Port>COM3:</Port><ResetFont>1B 21</ResetFont></Printer>" +
                              "<Printer ID=\"PB50\"><Port>COM2:</Port></Printer>" +
                              "<Printer ID=\"RW9\"><Port>COM1:</Port><ResetFont>1B 4G</ResetFont></Printer></LinePrinter>";

        [Fact]
        public void LinePrinter()
        {
            using (var s = new StandIn().Write("COM1", "").Write("COM3", "").Write("config.xml", Config))
            {
                var status = new List<string>();
                // PrinterID picks the configuration entry that the parameterless Open uses.
                var printer = new LinePrinter { ConfigurationFile = Path.Combine(s.Dir, "config.xml"), PrinterID = "PB42" };
                printer.StatusMessageEventEx += (sender, e) => status.Add(e.Message);
                printer.Open();
                Assert.True(Intermec.Print.LinePrinter.StillPrinting);
                Assert.Equal(1u, printer.PageNumber);
                // ResetFont sends the entry's hex bytes to its port. Cancel ends the job and
                // clears StillPrinting. Each step raises one status message, checked in order
                // below.
                printer.ResetFont();
                printer.Cancel();
                Assert.False(Intermec.Print.LinePrinter.StillPrinting);
                Assert.Equal(new byte[] { 0x1B, 0x40 }, File.ReadAllBytes(Path.Combine(s.Dir, "COM1")));
                Assert.Equal(new[] { "Printing on COM1:", "Font reset", "Cancelled" }, status);
                // Once cancelled, the printer refuses to send, with the NotOpen error type.
                var notOpen = Assert.Throws<LinePrinterException>(() => printer.ResetFont());
                Assert.Equal(LinePrinterErrorType.NotOpen, notOpen.ErrorType);
                // Another printer prints on its own port; Dispose ends the job.
                printer.Open();
                // Opening again by ID moves output to PR3's port. COM1 is checked afterwards to
                // show it received nothing more.
                printer.Open("PR3");
                printer.ResetFont();
                Assert.Equal(new byte[] { 0x1B, 0x21 }, File.ReadAllBytes(Path.Combine(s.Dir, "COM3")));
                Assert.Equal(new byte[] { 0x1B, 0x40 }, File.ReadAllBytes(Path.Combine(s.Dir, "COM1")));
                // Dispose ends the open job the way Cancel does, clearing StillPrinting and
                // raising a final Cancelled message.
                printer.Dispose();
                Assert.False(Intermec.Print.LinePrinter.StillPrinting);
                Assert.Equal("Cancelled", status[status.Count - 1]);
            }
        }

        [Fact]
        public void LinePrinterWithoutAnEntryOrAPort()
        {
            using (var s = new StandIn().Write("config.xml", Config))
            {
                var warnings = new List<string>();
                // No PrinterID is set, so each Open below names its entry. Only Open("PB50", 2) is
                // asserted to raise a warning.
                var printer = new LinePrinter { ConfigurationFile = Path.Combine(s.Dir, "config.xml") };
                printer.WarningMessageEventEx += (sender, e) => warnings.Add(e.Message);
                // Both a missing entry and an unparsable ResetFont are reported as Configuration
                // errors.
                var noEntry = Assert.Throws<LinePrinterException>(() => printer.Open("PB99"));
                Assert.Equal(LinePrinterErrorType.Configuration, noEntry.ErrorType);
                var notHex = Assert.Throws<LinePrinterException>(() => printer.Open("RW9"));
                Assert.Equal(LinePrinterErrorType.Configuration, notHex.ErrorType);
                // The entry parses, but COM2 does not exist, so this is a Port error that carries
                // the port and method names.
                var noPort = Assert.Throws<LinePrinterException>(() => printer.Open("PB50", 2));
                Assert.Equal(LinePrinterErrorType.Port, noPort.ErrorType);
                Assert.Equal(2, noPort.ErrorCode);
                Assert.Equal("COM2:", noPort.PortName);
                Assert.Equal("Open", noPort.MethodName);
                // Exactly one retry warning is raised. The two Configuration failures above add
                // none.
                Assert.Equal(new[] { "Cannot open COM2:, trying again" }, warnings);
            }
        }
    }
}
