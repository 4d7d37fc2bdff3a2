/*
 * Runs the Intermec.DataCollection types (BarcodeReader, CSymbology, Imager, SignatureCapture,
 * SignatureCapture2, VirtualWedge and Blink) against files in a StandIn directory. Files such as
 * barcodes.txt, scannerdevices.txt, picture.bmp, trigger and button.txt feed the devices. Settings
 * files such as scanner.txt and imager.txt are read back to see what each call stored. Events
 * raised on another thread are awaited with a ManualResetEvent. Events that come through window
 * messages need UseMessageLoop before the object is built, then Pump to run the loop. ThreadRuns
 * looks up worker threads by name to prove they stop once their owner is disposed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Intermec.DataCollection;
using Xunit;

namespace Tests
{
    public class DataCollectionTests
    {
        /// <summary>Runs the Windows Forms message loop of this thread until the condition holds.</summary>
        internal static bool Pump(Func<bool> until, double seconds = 10)
        {
            // The deadline comes from the wall clock. For example, a condition that turns true
            // after three turns returns after about 15 ms of sleeping, while a condition that
            // never holds returns false after the full 10 seconds.
            var end = DateTime.Now.AddSeconds(seconds);
            while (!until() && DateTime.Now < end)
            {
                Application.DoEvents();
                // The short sleep stops the loop from spinning a core while it waits.
                Thread.Sleep(5);
            }
            // Checking once more after the loop means a condition that became true during the last
            // turn still counts as success.
            return until();
        }

        /// <summary>Messages for windows created after this go through this thread's message loop.</summary>
        internal static void UseMessageLoop()
        {
            // Only the current thread is affected, so the tests call this on the test thread right
            // before creating the reader, imager or capture that posts the messages.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        }

        /// <summary>Whether a thread of this process has that name.</summary>
        static bool ThreadRuns(string name)
        {
            // Each entry under Linux's /proc/self/task is one thread of the process, and its comm
            // file holds the thread's name with a trailing newline, hence Trim.
            return Directory.GetDirectories("/proc/self/task").Any(task =>
            {
                // A thread can end between listing the directory and reading its comm file. The
                // resulting IOException means that thread is no longer running.
                try { return File.ReadAllText(Path.Combine(task, "comm")).Trim() == name; }
                catch (IOException) { return false; }
            });
        }

        static void WritePicture(StandIn s, Color color)
        {
            // Only pixel (0,0) is coloured, and every picture check compares that pixel alone.
            using (var bmp = new Bitmap(2, 2))
            {
                bmp.SetPixel(0, 0, color);
                bmp.Save(Path.Combine(s.Dir, "picture.bmp"), ImageFormat.Bmp);
            }
        }

        [Fact]
        public void ReadABarcode()
        {
            using (new StandIn().Write("barcodes.txt", "1 0 ABC123\n7 0 XYZ\n"))
            using (var reader = new BarcodeReader())
            {
                // Each Read returns the next line of barcodes.txt; the symbology of this first
                // line reads back as Code 39.
                reader.Read();
                Assert.Equal("ABC123", reader.DataBufferToString());
                Assert.Equal((uint)BarcodeReader.BARCODE_SYMBOLOGY_CODE39, reader.BCSymbology);
                reader.Read(100);
                Assert.Equal("XYZ", reader.DataBufferToString());
                // Once the lines run out, Read throws with this hResult and a timeout message.
                var e = Assert.Throws<BarcodeReaderException>(() => reader.Read());
                // The literal exceeds int.MaxValue, so it is a uint and needs an unchecked cast to
                // match the int hResult.
                Assert.Equal(unchecked((int)0xC1600004), e.hResult);
                Assert.Equal("Timeout for Barcode Reader", e.Message);
            }
        }

        [Fact]
        public void ScannerControl()
        {
            using (var s = new StandIn())
            using (var reader = new BarcodeReader("default"))
            {
                reader.ScannerEnable = false;
                Assert.False(reader.ScannerEnable);
                reader.ScannerEnable = true;
                Assert.True(reader.ScannerEnable);
                reader.DataLED = true;
                reader.ReadLED = false;
                reader.ContinuesScan = true;
                // Each setter is written straight to scanner.txt under its own key. ContinuesScan
                // is stored as ContinuousRead, and ThreadedRead(true) sets both AutoRead and
                // WaitEvent.
                reader.SetAttribute(3, 9);
                reader.ThreadedRead(true);
                string settings = s.Read("scanner.txt");
                foreach (var setting in new[] { "DataLED=1", "ReadLED=0", "ContinuousRead=1", "Attribute3=9", "AutoRead=1", "WaitEvent=1" })
                    Assert.Contains(setting, settings);
            }
        }

        [Fact]
        public void FilterGrid()
        {
            using (new StandIn())
            using (var reader = new BarcodeReader())
            {
                reader.FilterGrid = "SYMBOLOGY=CODE39";
                Assert.Equal("SYMBOLOGY=CODE39", reader.FilterGrid);
                // A null FilterGrid is rejected with a message instead of being stored.
                var e = Assert.Throws<BarcodeReaderException>(() => reader.FilterGrid = null);
                Assert.Equal("Invalid FilterGrid string", e.Message);
            }
        }

        [Fact]
        public void BarcodeEventsWhileTheTriggerIsOn()
        {
            using (new StandIn().Write("barcodes.txt", "1 0 ONE\n6 0 012345678905\n1 0 TWO\n"))
            using (var reader = new BarcodeReader())
            {
                var read = new List<string>();
                var done = new ManualResetEvent(false);
                // With the mask set to Code 39 only, the middle line is not delivered, so the
                // events are ONE then TWO.
                reader.SymbologyMask = BarcodeReader.BARCODE_SYMBOLOGY_CODE39_MASK;
                // The handler runs on another thread, so the list is locked, and TWO signals the
                // test to continue.
                reader.BarcodeRead += (sender, e) => { lock (read) read.Add(e.strDataBuffer); if (e.strDataBuffer == "TWO") done.Set(); };
                reader.ScannerOn = true;
                Assert.True(done.WaitOne(5000));
                Assert.Equal(new[] { "ONE", "TWO" }, read);
                // DataBufferToString keeps the data of the last delivered barcode.
                Assert.Equal("TWO", reader.DataBufferToString());
            }
        }

        [Fact]
        public void CancelEventsCountWhatWasDiscarded()
        {
            using (new StandIn().Write("barcodes.txt", "1 0 AB\n1 0 CDE\n"))
            using (var reader = new BarcodeReader())
            {
                var cancelled = new ManualResetEvent(false);
                int messages = 0;
                reader.BarcodeReadCanceled += (sender, e) => { messages = e.TotalDiscardedMessages; cancelled.Set(); };
                // Disabling the scanner drops the two unread lines. The totals count messages and
                // bytes: 2 and 3 bytes give 2 messages and 5 bytes.
                reader.ScannerEnable = false;
                Assert.True(cancelled.WaitOne(5000));
                Assert.Equal(2, messages);
                Assert.Equal(2, reader.BCTotalDiscardedMessages);
                Assert.Equal(5, reader.BCTotalDiscardedBytes);
            }
        }

        [Fact]
        public void DeviceNotificationsFillDevices()
        {
            // scannerdevices.txt has one pipe-separated line per device, and the devices get
            // handles 100 and 101 in line order.
            using (var s = new StandIn().Write("scannerdevices.txt", "1|Internal imager|EV15|COM1:\n3|Ring scanner|SR61|COM3:\n")
                                .Write("barcodes.txt", "1 0 RING\n"))
            {
                UseMessageLoop();
                using (var reader = new BarcodeReader())
                {
                    var notices = new List<string>();
                    reader.ScannerNotify += (sender, e) => notices.Add(e.GroupEvent + " " + e.PortState + " " + e.DeviceInfo.DeviceHandle);
                    BarcodeReadEventArgs read = null;
                    reader.BarcodeRead += (sender, e) => read = e;
                    // Device notices arrive as window messages, so the loop must be pumped before
                    // they appear.
                    Assert.True(Pump(() => notices.Count == 2));
                    Assert.Equal(new[] { "DeviceAdded DeviceEnabled 100", "DeviceAdded DeviceEnabled 101" }, notices);
                    Assert.Equal(2, reader.Devices.Length);
                    Assert.Equal("Ring scanner", reader.Devices[1].FriendlyName);
                    reader.Devices[1].FilterGrid = "RING";
                    Assert.Equal("RING", reader.Devices[1].FilterGrid);
                    // A device's own FilterGrid leaves the reader-wide FilterGrid empty.
                    Assert.Equal("", reader.FilterGrid);
                    reader.ScannerOn = true;
                    Assert.True(Pump(() => read != null));
                    // Devices hands out the same device objects each time, so the event's MyDevice
                    // can be compared by reference.
                    Assert.Same(reader.Devices[0], read.MyDevice);
                    // The ring scanner goes away and the imager is disabled.
                    s.Write("scannerdevices.txt", "1|Internal imager|EV15|COM1:|1\n");
                    // Rewriting the file produces a removal notice for 101 and a port-state change
                    // for 100, and Devices shrinks to match.
                    Assert.True(Pump(() => notices.Count == 4));
                    Assert.Equal("DeviceRemoved DeviceDisconnected 101", notices[2]);
                    Assert.Equal("DevicePortStateChange DeviceDisabled 100", notices[3]);
                    Assert.Single(reader.Devices);
                    Assert.False(reader.Devices[0].Online);
                }
                // A second reader is told of the devices as the first was.
                using (var second = new BarcodeReader())
                {
                    var notices = new List<string>();
                    second.ScannerNotify += (sender, e) => notices.Add(e.GroupEvent + " " + e.PortState + " " + e.DeviceInfo.DeviceHandle);
                    Assert.True(Pump(() => notices.Count == 1));
                    // The new reader is told of the devices as they are now: a single device,
                    // already disabled.
                    Assert.Equal("DeviceAdded DeviceDisabled 100", notices[0]);
                }
            }
        }

        [Fact]
        public void SymbologySettings()
        {
            using (var s = new StandIn().Write("codes.txt", "Code128.Enable=1\n"))
            using (var reader = new BarcodeReader())
            {
                // Each symbology setting reads back at once; Code128 stays off until the file is
                // loaded.
                reader.symbology.Code39.Enable = true;
                Assert.True(reader.symbology.Code39.Enable);
                reader.symbology.UPCEan.UPCAXmitAsEan13 = true;
                Assert.True(reader.symbology.UPCEan.UPCAXmitAsEan13);
                Assert.False(reader.symbology.Code128.Enable);
                // SetCfgValuesFromFile takes Name.Setting=value lines and applies them to the same
                // symbology objects.
                reader.symbology.SetCfgValuesFromFile(Path.Combine(s.Dir, "codes.txt"));
                Assert.True(reader.symbology.Code128.Enable);
                // GetConfigItem is static and looks settings up by key and scanner name; it sees
                // the Code39 change made above.
                Assert.Equal("1", CSymbology.GetConfigItem("Code39.Enable", "default"));
                // The exception switch is set through this reader, yet it changes how the static
                // GetConfigItem reports a missing value. The finally block turns it off again so
                // later tests are not affected.
                reader.symbology.EnableSymbologyExceptions(true);
                try
                {
                    var e = Assert.Throws<SymbologyException>(() => CSymbology.GetConfigItem("Code93.Enable", "default"));
                    Assert.Equal("Exception, no attribute value returned", e.Message);
                }
                finally { reader.symbology.EnableSymbologyExceptions(false); }
            }
        }

        [Fact]
        public void AScannerWithoutANameFails()
        {
            using (new StandIn())
            {
                // The cast selects the string constructor; a null name is refused.
                var e = Assert.Throws<BarcodeReaderException>(() => new BarcodeReader((string)null));
                Assert.Equal("Invalid scanner name", e.Message);
            }
        }

        [Fact]
        public void ImagerVideoShowsThePicture()
        {
            using (var s = new StandIn())
            {
                WritePicture(s, Color.Red);
                UseMessageLoop();
                using (var box = new PictureBox())
                using (var imager = new Imager(box, Imager.PictureResolutionSize.Quarter))
                {
                    // Frames reach the PictureBox through the message loop, so Pump waits until an
                    // Image is set.
                    imager.VideoRunning = true;
                    Assert.True(Pump(() => box.Image != null));
                    Assert.Equal(Color.Red.ToArgb(), ((Bitmap)box.Image).GetPixel(0, 0).ToArgb());
                    imager.VideoRunning = false;
                    // Stopping the video does not end its thread while the imager is still alive.
                    Assert.True(ThreadRuns("imager-video"));
                }
                // With no window reading pictures the video thread ends, so a program can end.
                Assert.True(Pump(() => !ThreadRuns("imager-video")));
            }
        }

        [Fact]
        public void SnapshotToAFileAndARawImage()
        {
            using (var s = new StandIn())
            {
                WritePicture(s, Color.Blue);
                using (var imager = new Imager(new PictureBox()))
                {
                    string file = Path.Combine(s.Dir, "snap.bmp");
                    // SnapShot writes a file whose first pixel matches picture.bmp.
                    imager.SnapShot(file, Imager.PictureResolutionSize.Full, Imager.FileModeType.BMP);
                    using (var snap = new Bitmap(file))
                        Assert.Equal(Color.Blue.ToArgb(), snap.GetPixel(0, 0).ToArgb());
                    var raw = new byte[100000];
                    int len = imager.GetRawImage(raw, Imager.PictureResolutionSize.Full);
                    // At the same resolution the raw image is as long as the BMP file; 100000
                    // bytes is far more than a 2×2 picture needs.
                    Assert.Equal(new FileInfo(file).Length, len);
                }
            }
        }

        [Fact]
        public void TheImagerTakesOneClientAtATime()
        {
            using (new StandIn())
            using (var imager = new Imager(new PictureBox()))
            {
                // A second Imager is refused with hResult -15 while the first one lives.
                var e = Assert.Throws<ImagerException>(() => new Imager(new PictureBox()));
                Assert.Equal(-15, e.hResult);
                // A SignatureCapture can exist alongside the open Imager, but only one
                // SignatureCapture at a time.
                using (new SignatureCapture())
                {
                    var sigcap = Assert.Throws<SignatureCaptureException>(() => new SignatureCapture());
                    Assert.Equal("Only one Signature capture client allowed", sigcap.Message);
                }
            }
        }

        [Fact]
        public void ImagerSettings()
        {
            using (var s = new StandIn())
            using (var imager = new Imager(new PictureBox()))
            {
                imager.LightGoal = 1;
                Assert.Equal(1, imager.LightGoal);
                // Zero is not accepted for LightGoal, and the earlier value 1 stays.
                imager.LightGoal = 0;
                Assert.Equal(1, imager.LightGoal);
                imager.IllumLevel = 7;
                Assert.Equal(7, imager.IllumLevel);
                imager.Brightness = 20;
                imager.OnScreenCaption = "Dock 4";
                // Imager settings go to imager.txt, with the caption under the key
                // OnscreenCaption.
                string settings = s.Read("imager.txt");
                Assert.Contains("Brightness=20", settings);
                Assert.Contains("OnscreenCaption=Dock 4", settings);
            }
        }

        [Fact]
        public void SignatureCaptureWritesThePicture()
        {
            // An aimer duration is preset so the test can see it changed during capture and
            // restored after disposal.
            using (var s = new StandIn().Write("imager.txt", "AimerDuration=300\n"))
            {
                WritePicture(s, Color.Black);
                UseMessageLoop();
                using (var capture = new SignatureCapture())
                {
                    var files = new List<string>();
                    bool failed = false;
                    capture.SigcapRead += (sender, e) => files.Add(e.SigCapFile);
                    capture.FailedSigcapRead += (sender, e) => failed = true;
                    string file = Path.Combine(s.Dir, "sig.bmp");
                    // The capture writes the file and reports its path through SigcapRead on the
                    // message loop.
                    capture.DoSigCapture(file, Imager.FileModeType.BMP);
                    Assert.True(Pump(() => files.Count == 1));
                    Assert.Equal(file, files[0]);
                    Assert.True(File.Exists(file));
                    // A capture writes its shape settings and sets AimerDuration to 0 while the
                    // capture object lives.
                    Assert.Contains("SigCapShape=2 400 400 0 0 8", s.Read("imager.txt"));
                    Assert.Contains("AimerDuration=0", s.Read("imager.txt"));
                    // On the trigger: the pulled trigger starts the capture.
                    s.Write("trigger", "");
                    string onTrigger = Path.Combine(s.Dir, "trigger.bmp");
                    // The trigger file was written first, so this capture starts at once and
                    // produces a second file.
                    capture.DoSigCaptureOnTrigger(onTrigger, Imager.FileModeType.BMP);
                    Assert.True(Pump(() => files.Count == 2));
                    Assert.True(File.Exists(onTrigger));
                    capture.RestoreTrigger();
                    // Without picture.bmp the next capture raises FailedSigcapRead instead of
                    // SigcapRead.
                    File.Delete(Path.Combine(s.Dir, "picture.bmp"));
                    capture.DoSigCapture(file, Imager.FileModeType.BMP);
                    Assert.True(Pump(() => failed));
                }
                // Disposing the capture puts the preset aimer duration back.
                Assert.Contains("AimerDuration=300", s.Read("imager.txt"));
            }
        }

        [Fact]
        public void ScenarioCapture()
        {
            // Each trigger pull consumes one line of sigcap2.txt: first a capture with scenario 2
            // and its data, then a direction event.
            using (var s = new StandIn().Write("sigcap2.txt", "capture 1 0123456789012\ndirection 5\n"))
            {
                WritePicture(s, Color.Green);
                UseMessageLoop();
                using (var capture = new SignatureCapture2())
                {
                    CaptureEventArgs captured = null;
                    DirectionEventArgs direction = null;
                    capture.Capture += (sender, e) => captured = e;
                    capture.Direction += (sender, e) => direction = e;
                    // The settings made after construction apply to the capture.
                    string ceDir = s.Dir.Replace('/', '\\');
                    capture.Scenario2.Filename = ceDir + "\\label.jpg";
                    capture.Scenario2.FileOutputFormat = scenario.FileOutputFormatType.BMP;
                    // Quality 150 is refused with ArgumentException, and nothing is written for
                    // it.
                    Assert.Throws<ArgumentException>(() => capture.Scenario2.QualitySetting = 150);
                    Assert.DoesNotContain("ImageQuality=150", s.Read("scenarios.txt"));
                    // Each pull of the trigger: a line of what the imager sees.
                    s.Write("trigger", "");
                    Assert.True(Pump(() => captured != null));
                    Assert.Equal(2, captured.Scenario);
                    // The file name keeps its stem, but its extension follows FileOutputFormat, so
                    // label.jpg becomes label.bmp.
                    Assert.Equal(ceDir + "\\label.bmp", captured.Filename);
                    Assert.Equal("0123456789012", captured.strDataBuffer);
                    Assert.True(File.Exists(Path.Combine(s.Dir, "label.bmp")));
                    s.Write("trigger", "");
                    Assert.True(Pump(() => direction != null));
                    capture.Scenario2.BarcodeLength = 13;
                    // BarcodeLength reaches scenarios.txt only after Apply.
                    capture.Scenario2.Apply();
                    Assert.Contains("1/128=13", s.Read("scenarios.txt"));
                }
                // Disposing the capture ends its named worker thread.
                Assert.True(Pump(() => !ThreadRuns("imager-sigcap2")));
            }
        }

        [Fact]
        public void VirtualWedge()
        {
            using (var s = new StandIn())
            {
                var wedge = new VirtualWedge("ExtScanner");
                wedge.Enabled = true;
                wedge.Preamble = "[";
                wedge.Postamble = "]";
                wedge.DataGrid = "SYMBOLOGY=CODE128";
                wedge.CodePage = 1252;
                Assert.True(wedge.Enabled);
                Assert.Equal("[", wedge.Preamble);
                Assert.Equal("]", wedge.Postamble);
                Assert.Equal("SYMBOLOGY=CODE128", wedge.DataGrid);
                // CodePage is a uint, hence the 1252u.
                Assert.Equal(1252u, wedge.CodePage);
                // A wedge made without a name reports Enabled false even after ExtScanner was
                // enabled.
                Assert.False(new VirtualWedge().Enabled);
                // A port name like COM9 is rejected as a scanner name.
                var e = Assert.Throws<VirtualWedgeException>(() => new VirtualWedge("COM9"));
                Assert.Equal("Invalid scanner name", e.Message);
            }
        }

        [Fact]
        public void MemoryButton()
        {
            using (var s = new StandIn().Write("button.txt", Button))
            {
                byte contact = 0;
                // Blink is a set of static calls, so state carries from Blink_On through to
                // Blink_Off.
                Assert.Equal(0, Blink.Blink_On(1, 9600, 0));
                Blink.Blink_Contact(ref contact);
                Assert.Equal(1, contact);
                Assert.Equal(Blink.btnErrNone, Blink.Blink_BtnRead(0, "", (short)Blink.BtnReadKind.kBtnRead_All));
                Assert.Equal((ushort)Blink.BtnReadKind.kBtnRead_All, Blink.Blink_BtnGetReadKind());
                Assert.Equal(1, Blink.Blink_BtnGetNumFiles());
                var name = new StringBuilder(32);
                ushort size = 0;
                // The single file LOG holds "first", which is 5 bytes.
                Blink.Blink_BtnGetFileInfo(0, name, ref size);
                Assert.Equal("LOG", name.ToString());
                Assert.Equal(5, size);
                var serial = new StringBuilder(32);
                Blink.Blink_BtnGetSerialNumStr(serial);
                Assert.Equal("0000012A9B01", serial.ToString());
                Blink.Blink_BtnSelectFile(0, 0);
                // Appending adds ",second"; WriteBlk writes only the first 3 characters, ABC.
                Blink.Blink_BtnFileAppendStr(",second");
                Blink.Blink_BtnFileWriteBlk("ABCDEF", 3);
                // Moving back to position 0 lets ReadStr return the whole text.
                Blink.Blink_BtnFileSetPos(0);
                var text = new StringBuilder(64);
                Blink.Blink_BtnFileReadStr(text, 64);
                Assert.Equal("first,secondABC", text.ToString());
                // Blink_BtnWrite saves the changed file back into button.txt.
                Assert.Equal(Blink.btnErrNone, Blink.Blink_BtnWrite());
                Assert.Contains("File.LOG=first,secondABC", s.Read("button.txt"));
                Blink.Blink_Off();
                // After Blink_Off, reading the button fails with btnErrRead.
                Assert.Equal(Blink.btnErrRead, Blink.Blink_BtnRead(0, "", 0));
            }
        }

        /// <summary>
        /// Button holds key=value lines, and each File.NAME line holds that file's contents.
        /// </summary>
        const string Button = "Serial=0000012A9B01\nCreator=ACME\nLot=7\nRun=123456\nAttributes=5\nVersion=2.1\n" +
                              "BlinkVersion=1.4\nDLLVersion=3.2\nDLLInfo=77\nFile.LOG=first\n";

        [Fact]
        public void MemoryButtonDetailsLockUndoAndFiles()
        {
            using (var s = new StandIn().Write("button.txt", Button).Write("cfg.txt", "x=1"))
            {
                byte major = 0, minor = 0;
                ulong info = 0;
                Blink.Blink_GetVersion(ref major, ref minor);
                Assert.Equal("2.1", major + "." + minor);
                Blink.Blink_GetBlinkVersion(ref major, ref minor);
                Assert.Equal("1.4", major + "." + minor);
                Blink.Blink_DLLVersion(ref major, ref minor);
                Assert.Equal("3.2", major + "." + minor);
                Assert.Equal(0, Blink.Blink_GetDLLVersion(ref major, ref minor, ref info));
                Assert.Equal(77ul, info);
                Blink.Blink_On(1, 9600, 0);
                Blink.Blink_BtnRead(0, "", (short)Blink.BtnReadKind.kBtnRead_4K);
                Assert.Equal((ushort)Blink.BtnReadKind.kBtnRead_4K, Blink.Blink_BtnGetReadKind());
                ushort lot = 0;
                uint run = 0;
                var serial = new byte[6];
                Blink.Blink_BtnGetLotNumber(ref lot);
                Blink.Blink_BtnGetRunNumber(ref run);
                Blink.Blink_BtnGetSerialNum(serial);
                Assert.Equal(7, lot);
                Assert.Equal(123456u, run);
                Assert.Equal(new byte[] { 0x00, 0x00, 0x01, 0x2A, 0x9B, 0x01 }, serial);
                Assert.Equal(5, Blink.Blink_BtnGetAttributes());
                // Files to and from paths, a file made larger, and back to what was read.
                Assert.Equal(0, Blink.Blink_BtnFileReallocate(0, 8, (byte)'-'));
                Assert.Equal(0, Blink.Blink_SaveButtonFile(0, Path.Combine(s.Dir, "log.txt")));
                Assert.Equal("first---", s.Read("log.txt"));
                Assert.Equal(0, Blink.Blink_SaveFileToButton("CFG", Path.Combine(s.Dir, "cfg.txt")));
                Assert.Equal(0, Blink.Blink_SaveButtonFileByName("CFG", Path.Combine(s.Dir, "copy.txt")));
                Assert.Equal("x=1", s.Read("copy.txt"));
                Assert.Equal(2, Blink.Blink_BtnGetNumFiles());
                // Undo drops both the added CFG file and the padding, going back to what was read:
                // one file holding "first".
                Assert.Equal(0, Blink.Blink_BtnUndo());
                Assert.Equal(1, Blink.Blink_BtnGetNumFiles());
                Blink.Blink_SaveButtonFile(0, Path.Combine(s.Dir, "log.txt"));
                Assert.Equal("first", s.Read("log.txt"));
                // A locked button takes no changes until it is unlocked.
                Assert.Equal(0, Blink.Blink_BtnLock(Encoding.ASCII.GetBytes("KEEP\0")));
                Assert.Equal(Blink.btnErrLocked, Blink.Blink_BtnAddFile("NEW", 4, 0x20));
                Assert.Equal(0, Blink.Blink_BtnWrite());
                string written = s.Read("button.txt");
                Assert.Contains("Creator=KEEP", written);
                Assert.Contains("Locked=1", written);
                Assert.Contains("Version=2.1", written);
                Assert.Equal(0, Blink.Blink_BtnUnlock());
                Assert.Equal(0, Blink.Blink_BtnAddFile("NEW", 4, 0x20));
                // The progress window and mode are kept.
                Blink.Blink_RegisterProgressHWND(new IntPtr(0x1234));
                Blink.Blink_SetProgressMode(2);
                Assert.Contains("ProgressHWND=4660", s.Read("blink.txt"));
                Assert.Contains("ProgressMode=2", s.Read("blink.txt"));
                Blink.Blink_Off();
            }
        }
    }
}
