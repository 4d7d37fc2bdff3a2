/*
 * Tests the Intermec.Multimedia Camera against files in each test's StandIn folder: camera.txt
 * supplies the resolutions, scenes and feature rows, and frame.bmp is the picture the camera sees.
 * Input writes that setup and a first frame, and Frame swaps in a new colour mid-test to drive
 * viewfinder, snapshot, circular capture and motion results. Tests that show frames in a
 * PictureBox or count events call UseMessageLoop first, then wait on a condition with Pump,
 * asserting that it came true. Setting checks read camera.txt back to see what the camera wrote
 * there. Paths handed to the camera use Windows separators through CeDir, while the tests reach
 * the same files through s.Dir.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Intermec.Multimedia;
using Xunit;
using static Tests.DataCollectionTests;

namespace Tests
{
    public class CameraTests
    {
        /// <summary>
        /// Three resolutions with IDs 1 to 3, three scenes with indexes 0 to 2, and three feature
        /// rows of eight comma-separated values; FeaturesAndScenes shows that the fourth value of
        /// Feature2 is brightness's current value (50 here, 70 after it is set).
        /// </summary>
        const string Setup = "Resolutions=1:160x120,2:640x480,3:1280x960\nScenes=Auto,Night,Sports\n" +
                             "Feature2=1,0,100,50,1,50,0,1\nFeature3=1,0,1,0,1,0,0,0\nFeature8=0,0,0,0,0,0,0,0\n";

        static StandIn Input(Color color)
        {
            var s = new StandIn().Write("camera.txt", Setup);
            Frame(s, color);
            return s;
        }

        /// <summary>
        /// Replaces the camera's current picture with a 20 by 20 bitmap of one colour, so any pixel
        /// sampled at (5, 5) or (3, 3) shows that colour.
        /// </summary>
        static void Frame(StandIn s, Color color)
        {
            using (var bmp = new Bitmap(20, 20, PixelFormat.Format24bppRgb))
            {
                using (var g = Graphics.FromImage(bmp)) g.Clear(color);
                // The bitmap is encoded into frame.tmp first, and frame.bmp is then replaced by a
                // single overwriting copy.
                bmp.Save(Path.Combine(s.Dir, "frame.tmp"), ImageFormat.Bmp);
            }
            File.Copy(Path.Combine(s.Dir, "frame.tmp"), Path.Combine(s.Dir, "frame.bmp"), true);
        }

        /// <summary>The test's folder as a Windows CE path.</summary>
        static string CeDir(StandIn s) => s.Dir.Replace('/', '\\');

        [Fact]
        public void OpenAndClose()
        {
            using (var s = Input(Color.Red))
            {
                // These assertions wait for the PictureBox to receive frames, so the message loop
                // must be set up before the camera is created.
                UseMessageLoop();
                var box = new PictureBox();
                var camera = new Camera(box, Camera.ImageResolutionType.Medium);
                Assert.False(camera.Streaming);
                camera.Streaming = true;
                Assert.True(camera.Streaming);
                // A second camera is refused, and the first keeps its frames.
                Assert.Throws<CameraException>(() => new Camera(Camera.ImageResolutionType.Lowest));
                Frame(s, Color.Yellow);
                // The yellow frame was written after the second camera failed, so a yellow picture
                // in the box proves the first camera is still streaming.
                Assert.True(Pump(() => box.Image != null && ((Bitmap)box.Image).GetPixel(5, 5).ToArgb() == Color.Yellow.ToArgb()));
                var shown = box.Image;
                camera.Dispose();
                Assert.False(camera.Streaming);
                // Closing frees the viewfinder's picture and takes it off the box.
                Assert.Null(box.Image);
                // Reading a property of a disposed GDI+ Image throws ArgumentException, which
                // shows the camera disposed of the picture it had shown.
                Assert.Throws<ArgumentException>(() => shown.Width);
            }
        }

        [Fact]
        public void ViewfinderShowsTheFrames()
        {
            using (var s = Input(Color.Red))
            {
                UseMessageLoop();
                using (var box = new PictureBox())
                using (var camera = new Camera(box, Camera.ImageResolutionType.Lowest))
                {
                    camera.Streaming = true;
                    Assert.True(Pump(() => box.Image != null));
                    Assert.Equal(Color.Red.ToArgb(), ((Bitmap)box.Image).GetPixel(5, 5).ToArgb());
                }
            }
        }

        [Fact]
        public void PictureBoxLayout()
        {
            using (var s = Input(Color.Red))
            {
                UseMessageLoop();
                using (var form = new Form { Size = new Size(200, 150) })
                using (var box = new PictureBox())
                {
                    form.Controls.Add(box);
                    using (var camera = new Camera(box, Camera.ImageResolutionType.Lowest))
                    {
                        camera.PictureBoxUpdate = Camera.PictureBoxUpdateType.AdjustToFrameSize;
                        camera.Streaming = true;
                        // AdjustToFrameSize resizes the box to the frame, which Frame makes 20 by
                        // 20.
                        Assert.True(Pump(() => box.Width == 20 && box.Height == 20));
                        // FullScreen then makes the box follow the form, so after resizing the
                        // form to 240 by 180 the box reports the same width and height without any
                        // wait.
                        camera.PictureBoxUpdate = Camera.PictureBoxUpdateType.FullScreen;
                        form.Size = new Size(240, 180);
                        Assert.Equal(form.Width, box.Width);
                        Assert.Equal(form.Height, box.Height);
                    }
                }
            }
        }

        [Fact]
        public void SnapshotToAFileWithItsEvent()
        {
            using (var s = Input(Color.Blue))
            {
                UseMessageLoop();
                using (var box = new PictureBox())
                using (var camera = new Camera(box, Camera.ImageResolutionType.Lowest))
                {
                    var shots = new List<Camera.SnapshotArgs>();
                    camera.SnapshotEvent += (sender, e) => shots.Add(e);
                    camera.SnapshotFile.Directory = CeDir(s);
                    camera.SnapshotFile.ImageFormatType = Camera.ImageType.BMP;
                    // With IncrementalCounter the default base name gets a four-digit counter
                    // starting at 0001, as the expected file names below show.
                    camera.SnapshotFile.FilenamePadding = Camera.FilenamePaddingType.IncrementalCounter;
                    camera.Streaming = true;
                    Assert.True(Pump(() => box.Image != null));
                    // Back to back: each event names the file of its own snapshot.
                    camera.Snapshot(640, 480);
                    // Snapshot(640, 480) and Snapshot() both write a file into the same directory,
                    // each taking the next counter value.
                    camera.Snapshot();
                    Assert.True(Pump(() => shots.Count == 2));
                    Assert.Equal(Camera.SnapshotStatus.Ok, shots[0].Status);
                    Assert.Equal(CeDir(s) + "\\Snapshot0001.bmp", shots[0].Filename);
                    Assert.Equal(CeDir(s) + "\\Snapshot0002.bmp", shots[1].Filename);
                    using (var shot = new Bitmap(Path.Combine(s.Dir, "Snapshot0001.bmp")))
                        Assert.Equal(Color.Blue.ToArgb(), shot.GetPixel(3, 3).ToArgb());
                    // A directory that went away after it was set.
                    Directory.CreateDirectory(Path.Combine(s.Dir, "gone"));
                    camera.SnapshotFile.Directory = CeDir(s) + "\\gone";
                    // The directory is removed only after the setter accepted it, so the failure
                    // shows up as the event's status instead of an exception.
                    Directory.Delete(Path.Combine(s.Dir, "gone"));
                    camera.Snapshot();
                    Assert.True(Pump(() => shots.Count == 3));
                    Assert.Equal(Camera.SnapshotStatus.UnknownDirectory, shots[2].Status);
                }
            }
        }

        [Fact]
        public void FileSettingsRejectWhatTheDeviceCannotTake()
        {
            using (var s = Input(Color.Blue))
            using (var camera = new Camera(Camera.ImageResolutionType.Lowest))
            {
                var file = camera.SnapshotFile;
                file.Directory = CeDir(s);
                // Setting a directory that does not exist throws, and the next assertion shows the
                // property keeps its earlier value.
                var missing = Assert.Throws<CameraException>(() => file.Directory = CeDir(s) + "\\none");
                Assert.Equal("Directory does not exist", missing.Message);
                Assert.Equal(CeDir(s), file.Directory);
                Assert.Throws<FormatException>(() => file.Directory = "relative");
                // A file name that carries an extension is rejected, because the extension follows
                // from ImageFormatType.
                Assert.Throws<FormatException>(() => file.Filename = "pic.jpg");
                Assert.Throws<ArgumentOutOfRangeException>(() => file.JPGQuality = 101);
                file.Filename = "Dock";
                file.Save();
                file.Filename = "Yard";
                // Restore brings back the name stored by Save ("Dock") even though "Yard" was
                // assigned after it.
                file.Restore();
                Assert.Equal("Dock", file.Filename);
                // The FileSettings line in camera.txt carries "Yard", the name assigned last,
                // alongside the directory in its Windows form.
                Assert.Contains("FileSettings=" + CeDir(s) + "|Yard|0|2|80", s.Read("camera.txt"));
            }
        }

        [Fact]
        public void CircularCapture()
        {
            using (var s = Input(Color.Red))
            using (var camera = new Camera(Camera.ImageResolutionType.Lowest))
            {
                var file = camera.CircularCaptureFile;
                file.Directory = CeDir(s);
                file.ImageFormatType = Camera.ImageType.BMP;
                camera.Streaming = true;
                // A frame kept at most every 400 ms: red, blue, green.
                camera.StartCircularCapture(Camera.ImageResolutionType.Lowest, 3, 400);
                // Each pass waits until one more frame has been kept, then changes the picture, so
                // the three kept frames are red, blue and green; the third green only fills the
                // wait for the last one.
                foreach (var next in new[] { Color.Blue, Color.Green, Color.Green })
                {
                    int kept = camera.PictureStorageCount;
                    Assert.True(Pump(() => camera.PictureStorageCount > kept));
                    Frame(s, next);
                }
                // Newest with 2 saves the two most recent kept frames, blue and green, as
                // CircularCapture0001 and 0002, and empties the storage.
                camera.StopCircularCapture(Camera.CaptureFrames.Newest, 2);
                Assert.Equal(0, camera.PictureStorageCount);
                Assert.Equal(new[] { "CircularCapture0001.bmp", "CircularCapture0002.bmp" },
                    Directory.GetFiles(s.Dir, "CircularCapture*").Select(Path.GetFileName).OrderBy(n => n));
                foreach (var kept in new[] { Tuple.Create("0001", Color.Blue), Tuple.Create("0002", Color.Green) })
                    using (var picture = new Bitmap(Path.Combine(s.Dir, "CircularCapture" + kept.Item1 + ".bmp")))
                        Assert.Equal(kept.Item2.ToArgb(), picture.GetPixel(3, 3).ToArgb());
                // Frames kept within one second each get a date-and-time name of their own.
                file.FilenamePadding = Camera.FilenamePaddingType.DateTime;
                file.Filename = "Ring";
                // An interval of 0 keeps frames as fast as they arrive, so all three are taken in
                // quick succession from the same green picture.
                camera.StartCircularCapture(Camera.ImageResolutionType.Lowest, 3, 0);
                Assert.True(Pump(() => camera.PictureStorageCount == 3));
                camera.StopCircularCapture(Camera.CaptureFrames.All, 0);
                var names = Directory.GetFiles(s.Dir, "Ring*.bmp").Select(Path.GetFileName).ToArray();
                Assert.Equal(3, names.Length);
                // Three distinct files, each with a 17-digit stamp, show that names do not collide
                // even within one second.
                Assert.All(names, n => Assert.Matches(@"^Ring\d{17}\.bmp$", n));
            }
        }

        [Fact]
        public void MotionDetectionEvents()
        {
            using (var s = Input(Color.Black))
            {
                UseMessageLoop();
                using (var camera = new Camera(new PictureBox(), Camera.ImageResolutionType.Lowest))
                {
                    var events = new List<Camera.MotionDetectionArgs>();
                    camera.MotionDetectionEvent += (sender, e) => events.Add(e);
                    camera.MotionDetection.Enabled = true;
                    camera.MotionDetection.HighCutOff = 100;
                    camera.MotionDetection.InactivityTimer = 100;
                    camera.Streaming = true;
                    // Half a second of unchanged black frames must raise no motion event.
                    Pump(() => false, 0.5);
                    Assert.Empty(events);
                    Frame(s, Color.White);
                    // Going from all black to all white changes every grid cell, which gives 100
                    // percent in the first event.
                    Assert.True(Pump(() => events.Count == 2));
                    Assert.True(events[0].MotionDetected);
                    Assert.Equal(100, events[0].PercChangedGridCount);
                    // The inactivity timer ends the motion.
                    Assert.False(events[1].MotionDetected);
                }
            }
        }

        [Fact]
        public void OverlaysAndImprint()
        {
            using (var s = Input(Color.Black))
            using (var camera = new Camera(Camera.ImageResolutionType.Lowest))
            {
                camera.ImprintCaptionString = "Dock 4";
                camera.ImprintCaptionPos = Camera.ImprintCaptionPosType.UpperLeft;
                camera.ImprintDateTimePos = Camera.ImprintDateTimePosType.LowerRight;
                camera.ImprintCompassPos = Camera.ImprintCompassPosType.UpperRight;
                camera.ImprintInfo = true;
                camera.DisplayHistogram = true;
                camera.DisplayCameraInfo = true;
                string settings = s.Read("camera.txt");
                // The enum values land in camera.txt as numbers: UpperLeft as 5, LowerRight as 1
                // and UpperRight as 3.
                foreach (var setting in new[] { "Caption=Dock 4", "CaptionPos=5", "DateTimePos=1", "CompassPos=3", "Info=1", "Histogram=1", "CameraInfo=1" })
                    Assert.Contains(setting, settings);
                // A caption of 61 characters is rejected.
                Assert.Throws<ArgumentOutOfRangeException>(() => camera.ImprintCaptionString = new string('x', 61));
            }
        }

        [Fact]
        public void FeaturesAndScenes()
        {
            using (var s = Input(Color.Black))
            using (var camera = new Camera(Camera.ImageResolutionType.Lowest))
            {
                var brightness = camera.Features.Brightness;
                Assert.True(brightness.Available);
                Assert.Equal(50, brightness.CurrentValue);
                // 70 is accepted and 101 is not, which fits the 0 and 100 held in the second and
                // third values of Feature2.
                brightness.CurrentValue = 70;
                Assert.Throws<ArgumentOutOfRangeException>(() => brightness.CurrentValue = 101);
                camera.Features.Flash.PresetValue = Camera.Feature.FlashFeature.FlashPresets.On;
                Assert.False(camera.Features.Contrast.Available);
                Assert.Contains("Feature2=1,0,100,70,1,50,0,1", s.Read("camera.txt"));
                // Setting the flash preset to On changes the fourth value of Feature3 from 0 to 1.
                Assert.Contains("Feature3=1,0,1,1,1,0,0,0", s.Read("camera.txt"));
                var scene = camera.Features.Scene;
                Assert.Equal(new[] { "Auto", "Night", "Sports" }, scene.availableScenes);
                scene.SceneName = "Sports";
                // Scene indexes count from zero in the order of the Scenes line, so Sports is 2
                // and index 1 gives Night.
                Assert.Equal(2, scene.SceneIndex);
                scene.SceneIndex = 1;
                Assert.Equal("Night", scene.SceneName);
            }
        }

        [Fact]
        public void Resolutions()
        {
            using (var s = Input(Color.Black))
            using (var camera = new Camera(Camera.ImageResolutionType.Medium))
            {
                var all = camera.AvailableImageResolutions;
                Assert.Equal(3, all.Length);
                Assert.Equal(1280, all[2].Width);
                // Medium selects the middle of the three resolutions, ID 2 at 640 by 480.
                Assert.Equal(2, camera.CurrentViewfinderResolution.ResolutionID);
                Assert.Equal(480, camera.CurrentViewfinderResolution.Height);
            }
        }

        [Fact]
        public void UpdateIntervalZoomAndCaptureSound()
        {
            using (var s = Input(Color.Black))
            using (var camera = new Camera(Camera.ImageResolutionType.Lowest))
            {
                camera.ImageUpdateInterval = 40;
                Assert.Equal(40, camera.ImageUpdateInterval);
                // A negative interval is rejected.
                Assert.Throws<ArgumentOutOfRangeException>(() => camera.ImageUpdateInterval = -1);
                camera.DigitalZoomFactor = 2.5;
                // A zoom factor of 6 is rejected and leaves the earlier 2.5 in place.
                Assert.Throws<ArgumentOutOfRangeException>(() => camera.DigitalZoomFactor = 6);
                Assert.Equal(2.5, camera.DigitalZoomFactor);
                camera.PlaySoundOnCapture = "\\Windows\\shutter.wav";
                string settings = s.Read("camera.txt");
                // The zoom is written to camera.txt with two decimals.
                Assert.Contains("Zoom=2.50", settings);
                Assert.Contains("CaptureSound=\\Windows\\shutter.wav", settings);
            }
        }

        [Fact]
        public void EventLog()
        {
            // EventLog is static and needs no camera, so a bare folder without camera.txt is
            // enough here.
            using (var s = new StandIn())
            {
                Camera.EventLog(CeDir(s) + "\\camera.log", "Snapshot", "taken");
                // The log line is the source, a colon and a space, the message, and a line feed.
                Assert.Equal("Snapshot: taken\n", s.Read("camera.log"));
            }
        }
    }
}
