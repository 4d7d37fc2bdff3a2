// The BRI readers' assembly and the native reader's both define Intermec.DataCollection.RFID.Tag.
extern alias bri;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using bri::Intermec.DataCollection.RFID;
using Xunit;

namespace Tests
{
    /// <summary>A stand-in BRI reader on this machine, playing the input the test writes.</summary>
    sealed class BriSetup : IDisposable
    {
        public readonly StandIn S = new StandIn();
        /// <summary>
        /// Disposed before S in Dispose, the reverse of the order in which the two are created.
        /// </summary>
        public readonly StandInReader Reader;

        /// <summary>
        /// Each argument is newline-separated KEY=VALUE or tag lines; the defaults give an empty
        /// tag list, tag type EPCC1G2 and BRI version 3.01, and tests that pass their own facts
        /// must repeat BRIVER if they need it.
        /// </summary>
        public BriSetup(string tags = "", string attributes = "TAGTYPE=EPCC1G2\n", string facts = "BRIVER=BRI 3.01\n")
        {
            // All three files are written before the StandInReader is constructed on the same
            // directory.
            S.Write("britags.txt", tags).Write("briattributes.txt", attributes).Write("brireader.txt", facts);
            Reader = new StandInReader(S.Dir);
        }

        /// <summary>
        /// A loopback TCP URI on the port StandInReader reports, in the form both
        /// BasicBRIReader.Open and the BRIReader constructor accept.
        /// </summary>
        public string Uri => "TCP://127.0.0.1:" + Reader.Port;

        /// <summary>
        /// Builds a new options object on every access, so no test shares or alters another test's
        /// logger settings.
        /// </summary>
        public BasicBRIReader.LoggerOptions NoLog => new BasicBRIReader.LoggerOptions { LogEnable = false };

        /// <summary>
        /// AReplyWithoutThePromptTimesOut treats the disappearance of brievents.txt as the sign
        /// that the written lines were taken up.
        /// </summary>
        public void Events(string lines) => S.Write("brievents.txt", lines);

        /// <summary>
        /// Reader goes first, while the directory it was built on still exists.
        /// </summary>
        public void Dispose()
        {
            Reader.Dispose();
            S.Dispose();
        }

        /// <summary>
        /// Polls every 20 ms until the condition holds or the deadline passes, then returns one
        /// last evaluation, so a condition that turns true right at the deadline still passes; with
        /// the default 10 seconds that is about 500 calls, so the condition must be cheap and free
        /// of side effects.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int seconds = 10)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < end) Thread.Sleep(20);
            return condition();
        }
    }

    /// <summary>
    /// Covers BasicBRIReader and BasicEPCReader: open, execute and close, URI errors, unsolicited
    /// events, timeouts, reconnecting and file logging.
    /// </summary>
    public class RfidBasicTests
    {
        [Fact]
        public void ConnectExecuteAndClose()
        {
            // The fact PING=PONG makes StandInReader answer PING with PONG followed by the OK>
            // prompt.
            using (var bri = new BriSetup(facts: "PING=PONG\n"))
            {
                var reader = new BasicBRIReader(null, bri.NoLog);
                // A reader that can't be reached fails the Open, and leaves the next Open free.
                var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
                // Binding to port 0 gets a free port from the OS; stopping the listener right away
                // leaves nothing listening on it, so the connect below is refused.
                listener.Start();
                int closedPort = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                // The same reader object then opens normally, showing a failed Open leaves no
                // half-open state behind.
                Assert.Throws<BasicReaderException>(() => reader.Open("TCP://127.0.0.1:" + closedPort));
                reader.Open(bri.Uri);
                Assert.True(reader.IsConnected);
                // The returned text keeps the CRLF and the trailing OK> prompt.
                Assert.Equal("PONG\r\nOK>", reader.Execute("PING"));
                var response = new byte[64];
                // The byte overload fills the caller's buffer and returns the byte count; the
                // reply is 9 bytes, well inside the 64 given.
                int length = reader.Execute(System.Text.Encoding.ASCII.GetBytes("PING"), response);
                Assert.Equal("PONG\r\nOK>", System.Text.Encoding.ASCII.GetString(response, 0, length));
                // An unknown command is not an exception: the reader's ERR reply comes back as
                // text.
                Assert.Equal("ERR\r\nOK>", reader.Execute("NOSUCH"));
                // Opening an open reader throws BEX_READER_ALREADY_OPEN; the connection itself is
                // not disturbed by the attempt.
                var again = Assert.Throws<BasicReaderException>(() => reader.Open(bri.Uri));
                Assert.Equal(BasicReaderException.BEX_READER_ALREADY_OPEN, again.ErrorCode);
                reader.Close();
                Assert.False(reader.IsConnected);
                // After Close, Execute throws BEX_NO_CONNECTION instead of trying to reconnect.
                var closed = Assert.Throws<BasicReaderException>(() => reader.Execute("PING"));
                Assert.Equal(BasicReaderException.BEX_NO_CONNECTION, closed.ErrorCode);
                // A second Close on a closed reader must not throw.
                reader.Close();
            }
        }

        [Fact]
        public void MalformedAndUnsupportedUris()
        {
            var reader = new BasicBRIReader(null, new BasicBRIReader.LoggerOptions { LogEnable = false });
            // The transport scheme is checked: IRDA is rejected as unsupported, and a string with
            // no scheme at all as malformed.
            Assert.Equal(BasicReaderException.BEX_UNSUPPORTED_TRANSPORT, Assert.Throws<BasicReaderException>(() => reader.Open("IRDA://reader")).ErrorCode);
            Assert.Equal(BasicReaderException.BEX_MALFORMED_URI, Assert.Throws<BasicReaderException>(() => reader.Open("reader")).ErrorCode);
        }

        [Fact]
        public void ReaderEventsAndTriggerRearm()
        {
            using (var bri = new BriSetup())
            {
                var reader = new BasicBRIReader(null, bri.NoLog);
                var events = new List<string>();
                // Handlers run off the test thread, so every access to the list is locked.
                reader.ReaderEvent += (sender, e) => { lock (events) events.Add(e.EventType + ":" + e.EventData); };
                reader.Open(bri.Uri);
                // Three CRLF-terminated event lines in one write; each becomes its own event,
                // typed EVT_ plus the keyword, with the rest of the line as data.
                bri.Events("EVT:TAG H1111\r\nEVT:TRIGGER T1 GPIO 3\r\nEVT:RADIO DUTY_CYCLE TIMELEFT 500\r\n");
                Assert.True(BriSetup.WaitFor(() => { lock (events) return events.Count == 3; }));
                Assert.Contains("EVT_TAG:H1111", events);
                Assert.Contains("EVT_TRIGGER:T1 GPIO 3", events);
                Assert.Contains("EVT_RADIO:DUTY_CYCLE TIMELEFT 500", events);
                // The trigger is armed on open and again after the trigger event.
                Assert.True(BriSetup.WaitFor(() => bri.S.Read("bricommands.txt").Split('\n').Length > 3));
                // The file holds one command per line, and only whole lines equal to TRIGGERWAIT
                // are counted: one from Open and one after the trigger event.
                Assert.Equal(2, Array.FindAll(bri.S.Read("bricommands.txt").Split('\n'), c => c == "TRIGGERWAIT").Length);
                // A trigger event with no state still reaches the handler, with state 0, and re-arms.
                var states = new List<string>();
                // Added only after the first trigger event was handled, so this handler sees just
                // the next one.
                reader.EventHandlerGPIO += (sender, e) => { lock (states) states.Add(e.TriggerNameString + "=" + e.GPIOstate); };
                // The trigger name holds a space and the line ends with no state value.
                bri.Events("EVT:TRIGGER dock door GPIO\r\n");
                Assert.True(BriSetup.WaitFor(() => { lock (states) return states.Count == 1; }));
                Assert.Equal("dock door=0", states[0]);
                // A third TRIGGERWAIT shows the stateless trigger re-armed as well.
                Assert.True(BriSetup.WaitFor(() => Array.FindAll(bri.S.Read("bricommands.txt").Split('\n'), c => c == "TRIGGERWAIT").Length == 3));
                reader.Close();
            }
        }

        [Fact]
        public void AReplyWithoutThePromptTimesOut()
        {
            // With these facts, SLOW does not get its prompt within the short timeout given below.
            using (var bri = new BriSetup(facts: "Hang=SLOW\nSLOW=WORKING\nPING=PONG\n"))
            {
                var reader = new BasicBRIReader(null, bri.NoLog);
                reader.Open(bri.Uri);
                // The 100 passed here overrides the default wait, and the call throws
                // BEX_TIMEOUT_EXCEPTION.
                var e = Assert.Throws<BasicReaderException>(() => reader.Execute("SLOW", 100));
                Assert.Equal(BasicReaderException.BEX_TIMEOUT_EXCEPTION, e.ErrorCode);
                // The prompt comes late; the next command still waits for its own reply.
                bri.Events("OK>\n");
                // Waits until the late prompt line has been taken up.
                Assert.True(BriSetup.WaitFor(() => !File.Exists(Path.Combine(bri.S.Dir, "brievents.txt"))));
                // The extra pause lets the stray OK> arrive at the reader before PING is sent, so
                // the next assertion checks that PING gets its own PONG and not that left-over
                // prompt.
                Thread.Sleep(300);
                Assert.Equal("PONG\r\nOK>", reader.Execute("PING"));
                reader.Close();
            }
        }

        [Fact]
        public void ReconnectsAfterALostLink()
        {
            using (var bri = new BriSetup(facts: "PING=PONG\n"))
            {
                var reader = new BasicBRIReader(null, bri.NoLog);
                // A ManualResetEvent stays set, so a reconnect event raised before WaitOne starts
                // is still caught.
                var reconnected = new ManualResetEvent(false);
                reader.ReaderEvent += (sender, e) => { if (e.EventType == BasicReaderEventArgs.EventTypes.EVT_READER_RECONNECTED) reconnected.Set(); };
                reader.Open(bri.Uri);
                // After the DROP line the reader must raise EVT_READER_RECONNECTED within 15
                // seconds.
                bri.Events("DROP\n");
                Assert.True(reconnected.WaitOne(15000));
                // Commands work again without a second Open call.
                Assert.Equal("PONG\r\nOK>", reader.Execute("PING"));
                reader.Close();
            }
        }

        [Fact]
        public void EpcReader()
        {
            using (var bri = new BriSetup(facts: "PING=PONG\n"))
            {
#pragma warning disable 618
                var reader = new BasicEPCReader(null);
#pragma warning restore 618
                // A peer that answers the handshake wrongly fails the Open, and leaves the next
                // Open free.
                var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
                listener.Start();
                var wrong = System.Text.Encoding.ASCII.GetBytes("RPR1ER10T1T1ER00END1");
                // Accepts one client and sends it these bytes once, in place of a valid handshake
                // reply.
                listener.AcceptTcpClientAsync().ContinueWith(client => client.Result.GetStream().Write(wrong, 0, wrong.Length));
                var failed = Assert.Throws<BasicReaderException>(() => reader.Open("TCP://127.0.0.1:" + ((System.Net.IPEndPoint)listener.LocalEndpoint).Port));
                // The wrong reply is reported as BEX_READER_HANDSHAKE_FAILED, not as a connection
                // error.
                Assert.Equal(BasicReaderException.BEX_READER_HANDSHAKE_FAILED, failed.ErrorCode);
                // The same reader object then opens StandInReader normally.
                listener.Stop();
                reader.Open(bri.Uri);
                Assert.True(reader.IsConnected);
                // Only checks that PONG appears, not the exact reply framing.
                Assert.Contains("PONG", reader.Execute("PING"));
                reader.Close();
            }
        }

        [Fact]
        public void FileLogging()
        {
            using (var bri = new BriSetup(facts: "PING=PONG\n"))
            {
                string log = Path.Combine(bri.S.Dir, "bri.log");
                // With LogEnable true the traffic goes to the file at LogFilePath.
                var reader = new BasicBRIReader(null, new BasicBRIReader.LoggerOptions { LogEnable = true, LogFilePath = log });
                reader.Open(bri.Uri);
                reader.Execute("PING");
                reader.Close();
                // Read after Close; both the command sent and the reply received must be in the
                // log.
                string text = File.ReadAllText(log);
                Assert.Contains("PING", text);
                Assert.Contains("PONG", text);
            }
        }
    }
}

namespace Tests
{
    /// <summary>
    /// Covers BRIReader, which connects inside its constructor, together with its tag reading and
    /// writing, attributes, reader info, triggers and events.
    /// </summary>
    public class RfidAdvancedTests
    {
        /// <summary>
        /// Two tags, one per line: the key first, then space-separated fields; H1111 is on antenna
        /// 1 with COUNT 5, H2222 on antenna 2 with COUNT 6.
        /// </summary>
        const string Tags = "H1111 ANT=1 COUNT=5 TAGTYPE=EPCC1G2\nH2222 ANT=2 COUNT=6 TAGTYPE=EPCC1G2\n";

        /// <summary>
        /// The constructor opens the connection, so the reader it returns is already connected.
        /// </summary>
        static BRIReader Open(BriSetup bri) =>
            new BRIReader(null, bri.Uri, new BRIReader.LoggerOptionsAdv { LogEnable = false });

        static string Key(Tag tag) => tag.ToString().Split(' ')[0];

        [Fact]
        public void ConnectSetsUpTheReader()
        {
            using (var bri = new BriSetup(Tags))
            {
                var reader = Open(bri);
                Assert.True(reader.IsConnected);
                // Connecting writes the reader's attributes: IDREPORT=ON, and a single space as
                // the field separator.
                string attributes = bri.S.Read("briattributes.txt");
                Assert.Contains("IDREPORT=ON", attributes);
                Assert.Contains("FIELDSEP=\" \"", attributes);
                // Dispose also closes the connection.
                reader.Dispose();
                Assert.False(reader.IsConnected);
            }
        }

        [Fact]
        public void ReadTags()
        {
            using (var bri = new BriSetup(Tags))
            {
                var reader = Open(bri);
                // A null filter reads every tag; the field list is space-separated and GetField
                // indexes follow its order, so for H1111 GetField(1) is COUNT, 5.
                Assert.True(reader.Read(null, "ANT COUNT"));
                Assert.Equal(2, reader.TagCount);
                // TagKey holds the key as ASCII bytes.
                Assert.Equal("H1111", SupportClassAdv_ToString(reader.Tags[0].TagKey));
                Assert.Equal(5, reader.Tags[0].TagFields.GetField(1).DataInt);
                // The filter ANT=2 leaves only H2222, and with COUNT as the only field it is
                // GetField(0), "6".
                Assert.True(reader.Read("ANT=2", "COUNT"));
                Assert.Equal(1, reader.TagCount);
                Assert.Equal("6", reader.Tags[0].TagFields.GetField(0).DataString);
                // A 4-byte value keeps its unsigned value.
                File.AppendAllText(Path.Combine(bri.S.Dir, "britags.txt"), "H4444 ANT=3 COUNT=H89ABCDEF TAGTYPE=EPCC1G2\n");
                Assert.True(reader.Read("ANT=3", "COUNT"));
                // 0x89ABCDEF is 2309737967, above int.MaxValue (2147483647); the same 32 bits read
                // as an int would be negative, so this checks DataInt gives the unsigned value.
                Assert.Equal(0x89ABCDEFL, reader.Tags[0].TagFields.GetField(0).DataInt);
                reader.Dispose();
            }
        }

        /// <summary>
        /// Decodes a TagKey's bytes as ASCII text for comparison.
        /// </summary>
        static string SupportClassAdv_ToString(byte[] key) => System.Text.Encoding.ASCII.GetString(key);

        [Fact]
        public void TagEventsWhileEventReadingIsOn()
        {
            using (var bri = new BriSetup(Tags))
            {
                var reader = Open(bri);
                var seen = new List<string>();
                reader.EventHandlerTag += (sender, e) => { lock (seen) seen.Add(SupportClassAdv_ToString(e.Tag.TagKey)); };
                // In EVENT mode each tag is delivered through EventHandlerTag: the two tags
                // present come first, and a tag appended to the file while reading is on arrives
                // as a third.
                Assert.True(reader.StartReadingTags(null, "COUNT", BRIReader.TagReportOptions.EVENT));
                Assert.True(BriSetup.WaitFor(() => { lock (seen) return seen.Count == 2; }));
                File.AppendAllText(Path.Combine(bri.S.Dir, "britags.txt"), "H3333 ANT=1 COUNT=7 TAGTYPE=EPCC1G2\n");
                Assert.True(BriSetup.WaitFor(() => { lock (seen) return seen.Count == 3; }));
                Assert.Equal("H3333", seen[2]);
                // Stopping sends READ STOP to the reader.
                reader.StopReadingTags();
                Assert.Contains("READ STOP", bri.S.Read("bricommands.txt"));
                reader.Dispose();
            }
        }

        [Fact]
        public void PolledReading()
        {
            using (var bri = new BriSetup(Tags))
            {
                var reader = Open(bri);
                // In POLL mode nothing is reported until PollTags; the ANT=1 filter leaves only
                // H1111, whose COUNT is 5.
                Assert.True(reader.StartReadingTags("ANT=1", "COUNT", BRIReader.TagReportOptions.POLL));
                Assert.True(reader.PollTags());
                Assert.Equal(1, reader.TagCount);
                Assert.Equal("5", reader.Tags[0].TagFields.GetField(0).DataString);
                reader.Dispose();
            }
        }

        [Fact]
        public void WriteTagFields()
        {
            using (var bri = new BriSetup(Tags))
            {
                var reader = Open(bri);
                // Tags keeps the file's order, so index 1 is H2222.
                reader.Read(null, "COUNT");
                reader.Tags[1].TagFields.GetField(0).DataString = "9";
                // Update writes the changed field as WRITE COUNT=9 WHERE EPCID=H2222, the tag file
                // then shows the new value, and the field's Status becomes STATUS_OK.
                Assert.True(reader.Update());
                Assert.Equal(TagField.STATUS_OK, reader.Tags[1].TagFields.GetField(0).Status);
                Assert.Contains("H2222 ANT=2 COUNT=9", bri.S.Read("britags.txt"));
                Assert.Contains("WRITE COUNT=9 WHERE EPCID=H2222", bri.S.Read("bricommands.txt"));
                // A field the tag doesn't have can't be written.
                reader.Read(null, "ANT LOT");
                reader.Tags[0].TagFields.GetField(1).DataString = "7";
                Assert.False(reader.Update());
                Assert.Equal(TagField.STATUS_WRITE_ERROR, reader.Tags[0].TagFields.GetField(1).Status);
                reader.Dispose();
            }
        }

        [Fact]
        public void RawCommandAndErrReplies()
        {
            using (var bri = new BriSetup(Tags, facts: "BRIVER=BRI 3.01\nPING=PONG\n"))
            {
                var reader = Open(bri);
                Assert.Equal("PONG\r\nOK>", reader.Execute("PING"));
                Assert.Equal("ERR\r\nOK>", reader.Execute("NOSUCH"));
                // Unlike Execute, which hands back ERR as text, GetAttribute on an unknown name
                // throws BRIParserException.
                Assert.Throws<BRIParserException>(() => reader.Attributes.GetAttribute("NOSUCH"));
                reader.Dispose();
            }
        }

        [Fact]
        public void Attributes()
        {
            // The CAP lines give the reader maximum and minimum field strengths per antenna.
            using (var bri = new BriSetup(Tags, "TAGTYPE=EPCC1G2\nANTS=1,2\nIDTRIES=3\nFIELDSTRENGTH=30DB,25DB\n",
                                          "BRIVER=BRI 3.01\nCAP FIELDSTRENGTH MAX=30DB,30DB\nCAP FIELDSTRENGTH MIN=15DB,15DB\n"))
            {
                var reader = Open(bri);
                // The comma list ANTS=1,2 is returned as an int array.
                Assert.Equal(new[] { 1, 2 }, reader.Attributes.Antennas);
                Assert.Equal(3, reader.Attributes.IdentifyTries);
                // Setting the property writes IDTRIES=5 straight to the reader.
                reader.Attributes.IdentifyTries = 5;
                Assert.Contains("IDTRIES=5", bri.S.Read("briattributes.txt"));
                Assert.Equal(BRIReader.RFIDTagTypes.EPCC1G2, reader.Attributes.RFIDTagType);
                // Each DB suffix is dropped: "30DB,25DB" becomes 30 and 25.
                Assert.Equal(new[] { 30, 25 }, reader.Attributes.FieldStrengthDB);
                // SESSION is not among the starting attributes; setting it adds it, and
                // GetAttribute reads "2" back.
                Assert.True(reader.Attributes.SetAttribute("SESSION", "2"));
                Assert.Equal("2", reader.Attributes.GetAttribute("SESSION"));
                reader.Dispose();
            }
        }

        [Fact]
        public void VersionInformation()
        {
            using (var bri = new BriSetup(Tags, facts: "BRIVER=BRI 3.01\nSWVER=2.10\nHWPROD=IP30|rev B\nHWVER=3\nHWREGION=FCC\nHWID=0x1A2B\n"))
            {
                var reader = Open(bri);
                // "BRI 3.01" yields the number 3.01, and SWVER=2.10 yields 2.1.
                Assert.Equal(3.01, reader.ReaderInfo.BRI_version);
                Assert.Equal(2.10, reader.ReaderInfo.ModuleFirmwareVersion);
                // Only the part of HWPROD before '|' is kept, so "IP30|rev B" gives "IP30".
                Assert.Equal("IP30", reader.ReaderInfo.ModuleProductInfo);
                Assert.Equal(3, reader.ReaderInfo.ModuleHardwareVersion);
                Assert.Equal("FCC", reader.ReaderInfo.ModuleRegion);
                reader.Dispose();
            }
        }

        [Fact]
        public void GpiTriggers()
        {
            using (var bri = new BriSetup(Tags))
            {
                var reader = Open(bri);
                var trigger = new GPITrigger("dock", GPITrigger.GPILineStates.INPUT_1_HIGH) { Delay = 100 };
                Assert.True(reader.SetGPITrigger(trigger));
                // Setting the trigger records an entry starting with "dock=" in britriggers.txt.
                Assert.Contains("dock=", bri.S.Read("britriggers.txt"));
                var seen = new List<EVTADV_GPIO_EventArgs>();
                reader.EventHandlerGPIO += (sender, e) => { lock (seen) seen.Add(e); };
                bri.Events("EVT:TRIGGER dock GPIO 1\r\n");
                Assert.True(BriSetup.WaitFor(() => { lock (seen) return seen.Count == 1; }));
                Assert.Equal("dock", seen[0].TriggerNameString);
                // A trigger line whose name has a space and that carries no state still reaches
                // the handler, with the whole name.
                bri.Events("EVT:TRIGGER dock door GPIO\r\n");
                Assert.True(BriSetup.WaitFor(() => { lock (seen) return seen.Count == 2; }));
                Assert.Equal("dock door", seen[1].TriggerNameString);
                // Deleting the trigger set above returns true.
                Assert.True(reader.DeleteGPITrigger(trigger));
                reader.Dispose();
            }
        }

        [Fact]
        public void RfidButtonsAndCenterTrigger()
        {
            using (var bri = new BriSetup(Tags))
            {
                var reader = Open(bri);
                // Enable and disable round-trip, each reflected in IsRFIDButtonEnabled.
                Assert.True(reader.RFIDButtonEnable(BRIReader.RFIDButtonIDs.LEFT));
                Assert.True(reader.IsRFIDButtonEnabled(BRIReader.RFIDButtonIDs.LEFT));
                Assert.True(reader.RFIDButtonDisable(BRIReader.RFIDButtonIDs.LEFT));
                Assert.False(reader.IsRFIDButtonEnabled(BRIReader.RFIDButtonIDs.LEFT));
                var buttons = new List<string>();
                reader.EventHandlerRFIDButton += (sender, e) => { lock (buttons) buttons.Add(e.ButtonID + " " + e.ButtonState); };
                reader.EventHandlerCenterTrigger += (sender, e) => { lock (buttons) buttons.Add("trigger " + e.CenterTriggerState); };
                // Each center-button line raises two events, a button event and a center-trigger
                // event, so two lines give four entries.
                bri.Events("EVT:DCE BUTTON CENTER 1\r\nEVT:DCE BUTTON CENTER 0\r\n");
                Assert.True(BriSetup.WaitFor(() => { lock (buttons) return buttons.Count == 4; }));
                var states = typeof(EVTADV_RFIDButton_EventArgs.RFIDButtonStates);
                // Names come from the enum by value; for each line the button event is handled
                // before the trigger event: pressed then PULLED, released then RELEASED.
                Assert.Equal(new[] { "CENTER " + Enum.GetName(states, EVTADV_RFIDButton_EventArgs.RFIDButtonStates.PRESSED), "trigger PULLED",
                                     "CENTER " + Enum.GetName(states, EVTADV_RFIDButton_EventArgs.RFIDButtonStates.RELEASED), "trigger RELEASED" }, buttons);
                reader.Dispose();
            }
        }

        [Fact]
        public void DceAndDeviceStateEvents()
        {
            using (var bri = new BriSetup(Tags))
            {
                var reader = Open(bri);
                var seen = new List<string>();
                reader.EventHandlerDCE += (sender, e) => { lock (seen) seen.Add("dce " + e.EventType + " " + e.DataString); };
                reader.EventHandlerDeviceConnectState += (sender, e) => { lock (seen) seen.Add("device " + e.ReaderID + " " + e.DeviceConnectState); };
                // One DCE DEVICE line raises both the DCE handler and the device-connect handler,
                // in that order.
                bri.Events("EVT:DCE DEVICE 2 CONNECTED\r\n");
                Assert.True(BriSetup.WaitFor(() => { lock (seen) return seen.Count == 2; }));
                Assert.Equal(new[] { "dce DEVICE 2 CONNECTED", "device 2 CONNECTED" }, seen);
                reader.Dispose();
            }
        }

        [Fact]
        public void ReaderStateEvents()
        {
            using (var bri = new BriSetup(Tags))
            {
                var reader = Open(bri);
                var seen = new List<string>();
                Action<string> add = text => { lock (seen) seen.Add(text); };
                reader.EventHandlerBattery += (sender, e) => add("battery " + e.StateString);
                reader.EventHandlerThermal += (sender, e) => add("thermal " + e.StateString + " " + e.Temperature);
                reader.EventHandlerRadio += (sender, e) => add("radio " + e.RadioDutyCycleTimeleft);
                reader.EventHandlerTriggerAction += (sender, e) => add("action " + e.TriggerName);
                reader.EventHandlerReset += sender => add("reset");
                reader.EventHandlerAntennaFault += (sender, e) => add("antenna " + e.AntennaID);
                reader.EventHandlerNxpAlarm += sender => add("alarm");
                // Seven lines, one for each handler: 75C yields Temperature 75, and the quotes
                // around dock are dropped from TriggerName.
                bri.Events("EVT:BATTERY LOW\r\nEVT:THERMAL OVERTEMP 75C\r\nEVT:RADIO DUTY_CYCLE TIMELEFT 500\r\n" +
                           "EVT:TRIGGERACTION \"dock\" 1\r\nEVT:RESET\r\nEVT:ANTFAULT 3\r\nEVT:NXP ALARM\r\n");
                // On failure the message lists whatever was seen, joined by semicolons.
                Assert.True(BriSetup.WaitFor(() => { lock (seen) return seen.Count == 7; }), string.Join(";", seen));
                // Contains checks membership only, so the order in which these handlers ran is not
                // checked.
                foreach (var expected in new[] { "battery LOW", "thermal OVERTEMP 75", "radio 500", "action dock", "reset", "antenna 3", "alarm" })
                    Assert.Contains(expected, seen);
                reader.Dispose();
            }
        }
    }
}
