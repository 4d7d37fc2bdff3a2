/*
 * Runs the RFID Reader wrapper against StandIn files. rfidreaders.txt lists the readers,
 * rfidtags.xml holds the tags a Read or Identify returns, rfidattributes.txt holds the reader
 * attributes, and swtt.ini is the tag template. Each test seeds these files and opens IP4-1
 * through the Open helper, and then checks the returned XML, LastError codes, properties,
 * dispatched events and files that the wrapper writes back. XMLTagReader parses the command XML
 * into Tag and Field objects and builds the delta XML that Reader.Write applies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Intermec.DataCollection.RFID;
using Xunit;

namespace Tests
{
    public class RfidNativeTests
    {
        /// <summary>
        /// Two tags are defined. The first carries a string SWTT field and a hex memory field with
        /// start 18 and length 2. The second has only an ID and antenna 2, so it tests that absent
        /// attributes read empty.
        /// </summary>
        const string Tags =
            "<Tags><Tag ID=\"E2001\" SWTT=\"Pallet\" HWTAGTYPE=\"G2\" Antenna=\"1\">" +
            "<Field Type=\"SWTT\" EntryNr=\"1\" Name=\"Lot\" DataType=\"s\">LOT42</Field>" +
            "<Field Type=\"Mem\" Name=\"User\" DataType=\"h\" DataStart=\"18\" DataLen=\"2\">0A0B</Field></Tag>" +
            "<Tag ID=\"E2002\" Antenna=\"2\"/></Tags>";

        /// <summary>
        /// Seeds the four input files before the Reader is built and opened. Tests nest the
        /// reader's using inside the StandIn's, so the reader is disposed before the folder is
        /// deleted.
        /// </summary>
        static Reader Open(StandIn s)
        {
            s.Write("rfidreaders.txt", "IP4-1\nIP4-2\n").Write("rfidtags.xml", Tags)
             .Write("rfidattributes.txt", "IT500_IDENTIFY_TRIES=3\nIT500_ATTR_BAUD=9600\n").Write("swtt.ini", "[SWTT]\n");
            var reader = new Reader();
            Assert.True(reader.Open("IP4-1"));
            return reader;
        }

        [Fact]
        public void OpenAndCloseAReader()
        {
            using (var s = new StandIn())
            using (var reader = Open(s))
            {
                // Opening a reader that is already open fails, a second Close fails, and a name
                // not in rfidreaders.txt cannot be opened.
                Assert.False(reader.Open("IP4-1"));
                Assert.True(reader.Close());
                Assert.False(reader.Close());
                Assert.False(reader.Open("none"));
            }
        }

        [Fact]
        public void FindReaders()
        {
            using (var s = new StandIn())
            using (var reader = Open(s))
            {
                // Reader names come back padded with NUL characters, which are trimmed before
                // comparing.
                Assert.Equal("IP4-1", reader.FindFirstReader().TrimEnd('\0'));
                Assert.Equal("IP4-2", reader.FindNextReader().TrimEnd('\0'));
                // Past the last listed reader, FindNextReader returns an empty string and sets
                // LastError to -3253.
                Assert.Equal("", reader.FindNextReader());
                Assert.Equal(-3253, reader.LastError);
            }
        }

        [Fact]
        public void CommandGivesTheTagXml()
        {
            using (var s = new StandIn())
            using (var reader = Open(s))
            {
                // A successful Identify leaves LastError at 2, not 0.
                string xml = reader.Command("Identify");
                Assert.Equal(2, reader.LastError);
                Assert.Contains("<Identify Reader=\"IP4-1\"", xml);
                Assert.Contains("ID=\"E2002\"", xml);
                // An unknown command returns an empty string. Its code, -3201, is the one that
                // ErrorText shows maps to a parser invalid-command message.
                Assert.Equal("", reader.Command("Erase"));
                Assert.Equal(-3201, reader.LastError);
            }
        }

        [Fact]
        public void ParseTagXmlIntoTagsAndFields()
        {
            using (var s = new StandIn())
            using (var reader = Open(s))
            {
                // The template must be loaded before Read returns anything, as
                // LoadAndUnloadATagTemplate shows with -3301.
                Assert.True(reader.loadSWTT(Path.Combine(s.Dir, "swtt.ini")));
                var tags = new XMLTagReader(reader.Command("Read"));
                Assert.Equal(XMLTagReader.EventTypes.Read, tags.EventType);
                Assert.Equal("IP4-1", tags.Reader);
                Assert.Equal(2, tags.TagCount);
                Tag first = tags.Tags[0], second = tags.Tags[1];
                Assert.Equal("E2001", first.ID);
                Assert.Equal("Pallet", first.SWTT);
                Assert.Equal("G2", first.HWType);
                Assert.Equal(2, first.FieldCount);
                Assert.Equal(Field.FieldTypes.SWTT, first.Fields[0].FieldType);
                Assert.Equal(1, first.Fields[0].SWTTEntyNr);
                Assert.Equal("LOT42", first.Fields[0].Data);
                Assert.Equal(Field.DataTypes.Hex, first.Fields[1].DataType);
                Assert.Equal(18, first.Fields[1].Start);
                Assert.Equal(2, first.Fields[1].Len);
                // The second tag lacks SWTT and HWTAGTYPE: they read empty, not the first tag's.
                Assert.Equal("E2002", second.ID);
                // Attributes the second tag lacks read as empty rather than keeping the first
                // tag's values.
                Assert.Equal("", second.SWTT);
                Assert.Equal("", second.HWType);
                Assert.Equal(2, second.Antenna);
                Assert.Empty(second.Fields);
            }
        }

        [Fact]
        public void ChangedFieldsAreWrittenBack()
        {
            using (var s = new StandIn())
            using (var reader = Open(s))
            {
                reader.loadSWTT(Path.Combine(s.Dir, "swtt.ini"));
                var tags = new XMLTagReader(reader.Command("Read"));
                // With no field changed, the delta is empty. After the two edits it becomes a
                // WriteTags document.
                Assert.Equal("", tags.CreateDeltaXML());
                tags.Tags[0].Fields[0].Data = "LOT43";
                tags.Tags[0].Fields[1].Data = "FFFF";
                string delta = tags.CreateDeltaXML();
                Assert.Contains("<WriteTags>", delta);
                // Write stores the delta in the tag data, so a fresh Read returns the edited
                // values.
                Assert.True(reader.Write(delta));
                var again = new XMLTagReader(reader.Command("Read"));
                Assert.Equal("LOT43", again.Tags[0].Fields[0].Data);
                Assert.Equal("FFFF", again.Tags[0].Fields[1].Data);
            }
        }

        [Fact]
        public void ReaderProperties()
        {
            using (var s = new StandIn())
            using (var reader = Open(s))
            {
                // IdentifyTries comes from IT500_IDENTIFY_TRIES in rfidattributes.txt, as a
                // string.
                Assert.Equal("3", reader.ReaderProperty.IdentifyTries);
                reader.ReaderProperty.Baud = Intermec.DataCollection.RFID.ReaderProperties.BaudRate.BR19200;
                Assert.Equal(Intermec.DataCollection.RFID.ReaderProperties.BaudRate.BR19200, reader.ReaderProperty.Baud);
                reader.ReaderProperty.IdentifyReadEndAddr = 40;
                // The second value, 106, is not accepted, so the property keeps 40.
                reader.ReaderProperty.IdentifyReadEndAddr = 106;
                Assert.Equal(40, reader.ReaderProperty.IdentifyReadEndAddr);
                Assert.Equal("", reader.ReaderProperty.PortName);
            }
        }

        [Fact]
        public void LoadAndUnloadATagTemplate()
        {
            using (var s = new StandIn())
            using (var reader = Open(s))
            {
                // SWTT fields can't be read without the template.
                Assert.Equal("", reader.Command("Read"));
                // Without the template, Read fails with -3301. After UnloadSWTT it returns empty
                // again. A missing template file gives -3304.
                Assert.Equal(-3301, reader.LastError);
                reader.ReaderProperty.SWTTfilename = Path.Combine(s.Dir, "swtt.ini");
                Assert.True(reader.loadSWTT());
                Assert.NotEqual("", reader.Command("Read"));
                reader.UnloadSWTT();
                Assert.Equal("", reader.Command("Read"));
                Assert.False(reader.loadSWTT(Path.Combine(s.Dir, "none.ini")));
                Assert.Equal(-3304, reader.LastError);
            }
        }

        [Fact]
        public void ReaderEventsArrive()
        {
            using (var s = new StandIn())
            {
                // The events file is seeded first. Open(s).Dispose() seeds the other files through
                // the helper and frees that reader, so the handler is attached to a new Reader
                // before its Open, and the Open event is not missed.
                s.Write("rfidevents.txt", "1 14 0 trigger pulled\n");
                var seen = new List<string>();
                var done = new ManualResetEvent(false);
                Open(s).Dispose();
                using (var reader = new Reader())
                {
                    // Events are handled off the test thread, which is why the list is locked and
                    // the ReaderIdentify event signals completion.
                    reader.OnMessageDispatch += (sender, e) =>
                    {
                        lock (seen) seen.Add(reader.GetDispatchType(e.MessageDispType) + "/" + reader.GetDispatchSubSystem(e.MessageSubSystem) + "/" + e.MessageData);
                        if (e.MessageSubSystem == Intermec.DataCollection.RFID.Reader.DispatchSubSystem.ReaderIdentify) done.Set();
                    };
                    reader.Open("IP4-1");
                    reader.Command("Identify");
                    // Waits up to 5000 ms for the Identify event. The expected order is the Open
                    // event, then the seeded trigger event, then Identify.
                    Assert.True(done.WaitOne(5000));
                }
                Assert.Equal(new[] { "Info/Reader Open/IP4-1", "Warning/IP3TriggerPull/trigger pulled", "Info/Reader Identify/Identify" }, seen);
            }
        }

        [Fact]
        public void ErrorText()
        {
            using (var s = new StandIn())
            using (var reader = Open(s))
            {
                // Given an explicit code, GetLastErrorMessage formats the text for that code.
                // Without an argument it reports the last call, which after a successful Identify
                // is No error.
                Assert.Equal("Parser: Invalid command : Result -3201", reader.GetLastErrorMessage(-3201));
                Assert.Equal("RFID-wrapper Error [-1] Reader not found", reader.GetLastErrorMessage(-1));
                reader.Command("Identify");
                Assert.Equal("No error", reader.GetLastErrorMessage());
            }
        }

        [Fact]
        public void TriggerAutonomousTimeoutAndSoundOptions()
        {
            using (var s = new StandIn())
            using (var reader = Open(s))
            {
                reader.UseScannerHandle = true;
                Assert.True(reader.UseScannerHandle);
                reader.AutonomousMode = true;
                // Autonomous mode forces IdentifyTries to 0. Close later restores the 3 from the
                // attribute file.
                Assert.Equal("0", reader.ReaderProperty.IdentifyTries);
                reader.CommunicationTimeout = 30;
                // Property changes are written back into rfidattributes.txt.
                Assert.Contains("CommTimeOut=30", s.Read("rfidattributes.txt"));
                reader.Snd_NotifyOn = true;
                reader.Snd_Bad = "bad.wav";
                reader.Command("Identify");
                reader.Command("Erase");
                // With sounds on, the two commands produce three memory lines and then the
                // configured bad sound file.
                Assert.Equal("memory 44\nmemory 44\nmemory 44\nfile bad.wav\n", s.Read("rfidsounds.txt"));
                reader.Close();
                // Close clears the scanner-trigger option, writes UseScanTrigger=0 and restores
                // IdentifyTries.
                Assert.False(reader.UseScannerHandle);
                Assert.Equal("3", reader.ReaderProperty.IdentifyTries);
                Assert.Contains("UseScanTrigger=0", s.Read("rfidattributes.txt"));
                // With the reader closed the trigger can't be used.
                reader.UseScannerHandle = true;
                Assert.False(reader.UseScannerHandle);
            }
        }

        [Fact]
        public void VersionAndTooOldALibrary()
        {
            using (var s = new StandIn())
            {
                using (var reader = Open(s))
                    Assert.Equal("1.2", reader.GetITCRFIDversion());
                s.Write("rfid.txt", "Version=1.1\n");
                // With rfid.txt reporting an older library, the Reader constructor itself throws a
                // plain Exception, whose message is compared exactly.
                var e = Assert.Throws<Exception>(() => new Reader());
                Assert.Equal("Installed version (1.01). Need ITCRFID.DLL v1.2 or higher", e.Message);
            }
        }
    }
}
