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
        public readonly StandInReader Reader;

        public BriSetup(string tags = "", string attributes = "TAGTYPE=EPCC1G2\n", string facts = "BRIVER=BRI 3.01\n")
        {
            S.Write("britags.txt", tags).Write("briattributes.txt", attributes).Write("brireader.txt", facts);
            Reader = new StandInReader(S.Dir);
        }

        public string Uri => "TCP://127.0.0.1:" + Reader.Port;

        public BasicBRIReader.LoggerOptions NoLog => new BasicBRIReader.LoggerOptions { LogEnable = false };

        public void Events(string lines) => S.Write("brievents.txt", lines);

        public void Dispose()
        {
            Reader.Dispose();
            S.Dispose();
        }

        public static bool WaitFor(Func<bool> condition, int seconds = 10)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < end) Thread.Sleep(20);
            return condition();
        }
    }

    public class RfidBasicTests
    {
        [Fact]
        public void ConnectExecuteAndClose()
        {
            using (var bri = new BriSetup(facts: "PING=PONG\n"))
            {
                var reader = new BasicBRIReader(null, bri.NoLog);
                reader.Open(bri.Uri);
                Assert.True(reader.IsConnected);
                Assert.Equal("PONG\r\nOK>", reader.Execute("PING"));
                var response = new byte[64];
                int length = reader.Execute(System.Text.Encoding.ASCII.GetBytes("PING"), response);
                Assert.Equal("PONG\r\nOK>", System.Text.Encoding.ASCII.GetString(response, 0, length));
                Assert.Equal("ERR\r\nOK>", reader.Execute("NOSUCH"));
                var again = Assert.Throws<BasicReaderException>(() => reader.Open(bri.Uri));
                Assert.Equal(BasicReaderException.BEX_READER_ALREADY_OPEN, again.ErrorCode);
                reader.Close();
                Assert.False(reader.IsConnected);
                var closed = Assert.Throws<BasicReaderException>(() => reader.Execute("PING"));
                Assert.Equal(BasicReaderException.BEX_NO_CONNECTION, closed.ErrorCode);
            }
        }

        [Fact]
        public void MalformedAndUnsupportedUris()
        {
            var reader = new BasicBRIReader(null, new BasicBRIReader.LoggerOptions { LogEnable = false });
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
                reader.ReaderEvent += (sender, e) => { lock (events) events.Add(e.EventType + ":" + e.EventData); };
                reader.Open(bri.Uri);
                bri.Events("EVT:TAG H1111\r\nEVT:TRIGGER T1 GPIO 3\r\nEVT:RADIO DUTY_CYCLE TIMELEFT 500\r\n");
                Assert.True(BriSetup.WaitFor(() => { lock (events) return events.Count == 3; }));
                Assert.Contains("EVT_TAG:H1111", events);
                Assert.Contains("EVT_TRIGGER:T1 GPIO 3", events);
                Assert.Contains("EVT_RADIO:DUTY_CYCLE TIMELEFT 500", events);
                // The trigger is armed on open and again after the trigger event.
                Assert.True(BriSetup.WaitFor(() => bri.S.Read("bricommands.txt").Split('\n').Length > 3));
                Assert.Equal(2, Array.FindAll(bri.S.Read("bricommands.txt").Split('\n'), c => c == "TRIGGERWAIT").Length);
                reader.Close();
            }
        }

        [Fact]
        public void AReplyWithoutThePromptTimesOut()
        {
            using (var bri = new BriSetup(facts: "Hang=SLOW\nSLOW=WORKING\n"))
            {
                var reader = new BasicBRIReader(null, bri.NoLog);
                reader.Open(bri.Uri);
                var e = Assert.Throws<BasicReaderException>(() => reader.Execute("SLOW", 100));
                Assert.Equal(BasicReaderException.BEX_TIMEOUT_EXCEPTION, e.ErrorCode);
                reader.Close();
            }
        }

        [Fact]
        public void ReconnectsAfterALostLink()
        {
            using (var bri = new BriSetup(facts: "PING=PONG\n"))
            {
                var reader = new BasicBRIReader(null, bri.NoLog);
                var reconnected = new ManualResetEvent(false);
                reader.ReaderEvent += (sender, e) => { if (e.EventType == BasicReaderEventArgs.EventTypes.EVT_READER_RECONNECTED) reconnected.Set(); };
                reader.Open(bri.Uri);
                bri.Events("DROP\n");
                Assert.True(reconnected.WaitOne(15000));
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
                reader.Open(bri.Uri);
                Assert.True(reader.IsConnected);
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
                var reader = new BasicBRIReader(null, new BasicBRIReader.LoggerOptions { LogEnable = true, LogFilePath = log });
                reader.Open(bri.Uri);
                reader.Execute("PING");
                reader.Close();
                string text = File.ReadAllText(log);
                Assert.Contains("PING", text);
                Assert.Contains("PONG", text);
            }
        }
    }
}
