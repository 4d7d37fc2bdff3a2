/*
 * Wraps a camera driver reached through GCLwrapper in a Camera object that owns a hidden message
 * window, an optional PictureBox preview, and settings groups for features, motion detection and
 * output file naming. Construction runs CAMinit, which builds the settings objects and the
 * CameraWndProc window first and then passes that window's handle to GCLwrapper.CameraInit, so
 * driver notifications arrive as window messages. CameraWndProc.WndProc turns those messages into
 * picture box layout changes, frame copies into a reused Bitmap, SnapshotEvent and
 * MotionDetectionEvent callbacks, and resource release on the deinit message. Many property
 * setters cache a value and push it straight to GCLwrapper, while Streaming and the storage count
 * read GCLwrapper on every access. Dispose turns streaming off, deinitializes the driver, then
 * sends the deinit message synchronously before the window is disposed.
 */
namespace Intermec.Multimedia
{
  using System;
  using System.Windows.Forms;
  using System.Runtime.InteropServices;
  using System.Text;
  using Microsoft.WindowsCE.Forms;
  using System.Diagnostics;
  using System.Reflection;
  using System.IO;
  using System.Drawing;
  using System.Drawing.Imaging;
  /// <summary>
  /// Interface to the digital camera hardware
  /// </summary>
  public partial class Camera:IDisposable

  {

    #region private
    #region members
    /// <summary>
    /// Preview target. When null, frames are only acknowledged to the driver and never drawn.
    /// CameraWndProc reads it through its _Camera reference.
    /// </summary>
    private System.Windows.Forms.PictureBox PicBox;
    /// <summary>
    /// Handle of the CameraWndProc message window. CameraInit receives it, and Dispose uses it to
    /// send wmc_deinit.
    /// </summary>
    private IntPtr WindowHandle=IntPtr.Zero;
    /// <summary>
    /// Fixed snapshot size from the width/height constructor. Both stay 0 for the other
    /// constructors, and that zero sum makes the parameterless Snapshot use the preset resolution
    /// instead.
    /// </summary>
    private uint _sWidth;
    private uint _sHeight;
    /// <summary>
    /// Mirrors the last caption passed to GCLwrapper. The setter limits it to 60 characters.
    /// </summary>
    private string _ImprintCaptionString="";

    /// <summary>
    /// Cached value returned by the getter. It starts at 1.0, the lower bound the setter accepts,
    /// and is not sent to the driver until first set.
    /// </summary>
    private double _DigitalZoomFactor=1.0;
    /// <summary>
    /// Path last given to PlaySoundOnCapture. It is kept even when null, although only non-null
    /// values are passed to GCLwrapper.
    /// </summary>
    private string _sndfile;

    #endregion

    #region constructor

    /// <summary>
    /// Shared body of all public constructors, and the order of its steps matters. PicBox must be
    /// set before CameraWndProc is built, because that constructor tests PicBox for null.
    /// MotionDetection must exist first too, because the same constructor reads its
    /// InactivityTimer. The window then exists before CameraInit, so its handle can be passed in. A
    /// non-zero CameraInit result throws CameraException with the result as text, and the property
    /// assignments after it are skipped.
    /// </summary>
    private void CAMinit(
      System.Windows.Forms.PictureBox Pb,
      ImageResolutionType ImageResolution,
      ImageResolutionType StillImageResolution,
      uint sn_width,
      uint sn_height)

    {

      PictureBoxUpdate=PictureBoxUpdateType.None;
      PicBox=Pb;
      MotionDetection=new motionDetection();
      // Snapshot defaults are an empty directory, base name "Snapshot", JPEG at quality 80, no
      // filename padding, and the caller's still resolution. The constructor calls ApplySettings,
      // so these values reach GCLwrapper before CameraInit runs.
      SnapshotFile=
        new FilenameProperties(
        FilenameProperties.Fnametype.tSnapshot,
        "",
        "Snapshot",
        ImageType.JPG,
        FilenamePaddingType.None,
        StillImageResolution,
        80);

      // Circular capture defaults differ from the snapshot defaults in two ways: an incremental
      // counter in the filename and a fixed Medium resolution. Its ApplySettings call also happens
      // before CameraInit.
      CircularCaptureFile=
        new FilenameProperties(
        FilenameProperties.Fnametype.tCircularCapture,
        "",
        "CircularCapture",
        ImageType.JPG,
        FilenamePaddingType.IncrementalCounter,
        ImageResolutionType.Medium,
        80);

      // The window has to exist before CameraInit, which receives its Hwnd.
      wndProc=new CameraWndProc(this);
      WindowHandle=wndProc.Hwnd;

      GCLwrapper.retvals retv=GCLwrapper.CameraInit(
        WindowHandle,
        (int)ImageResolution,
        (int)StillImageResolution,
        sn_width,
        sn_height);
      // Any non-zero return counts as failure. ToString prints a named retvals member by name and
      // any other value as a number.
      if((int)retv!=0)
        throw new CameraException("Can't start camera -> "+retv.ToString());

      // With the driver up, these setters push a known starting state to GCLwrapper: no info or
      // histogram overlay, no date/time imprint, an empty caption and streaming off.
      DisplayCameraInfo=false;
      DisplayHistogram=false;
      ImprintDateTimePos=ImprintDateTimePosType.Disabled;
      ImprintCaptionString="";
      Streaming=false;
      // Resize messages leave the picture box alone until the caller picks another
      // PictureBoxUpdate mode.
      PictureBoxUpdate=PictureBoxUpdateType.None;
      // Feature's constructor queries GCLwrapper for each feature, so it runs only after
      // CameraInit has succeeded.
      Features=new Feature();
      // Parent_Resize is attached only when the picture box already has a parent at construction.
      // Dispose detaches it under the same test.
      if((PicBox!=null)&&(PicBox.Parent!=null))
        PicBox.Parent.Resize+=new EventHandler(Parent_Resize);

    }



    #endregion

    #region Camerawindow

    /// <summary>
    /// Hidden message window that receives the wmc_* notifications, so its handlers run through the
    /// window's message loop. It also holds the frame state for that window: the reused bitmap, its
    /// last size, and the timer that reports the end of motion.
    /// </summary>
    internal class CameraWndProc:MessageWindow,IDisposable

    {
      /// <summary>
      /// Message numbers this window dispatches on. wmc_deinit comes from Dispose; the others
      /// arrive through the handle given to CameraInit.
      /// </summary>
      internal const int wmc_resize=6498;
      internal const int wmc_newframe=6499;
      internal const int wmc_snapshot=6500;
      internal const int wmc_motion_detected=6501;
      internal const int wmc_deinit=6502;

      private Camera _Camera;
      #region members
      /// <summary>
      /// One bitmap is reused for every frame while the frame size stays the same. It is the object
      /// assigned to PicBox.Image.
      /// </summary>
      private System.Drawing.Bitmap mybitmap;
      /// <summary>
      /// Frame width, height and bits-per-pixel field decoded from the last wmc_newframe LParam.
      /// </summary>
      private int w,h,bpp;
      /// <summary>
      /// Fixed at construction from whether the Camera had a picture box. Frames are copied only
      /// while it is true.
      /// </summary>
      private bool UsingPicBox=true;
      /// <summary>
      /// Armed by motion messages while InactivityTimer is non-zero. Its Tick reports that motion
      /// has ended.
      /// </summary>
      private System.Windows.Forms.Timer MotionOffTimer;
      /// <summary>
      /// Lock rectangle covering the whole bitmap. It is rebuilt whenever the frame size changes.
      /// </summary>
      private System.Drawing.Rectangle Ra;
      /// <summary>
      /// The decoded sizes are never negative, so -1 never matches and the first frame always
      /// allocates the bitmap.
      /// </summary>
      private int last_w=-1;
      private int last_h=-1;
      #endregion

      /// <summary>
      /// Reads Parent.PicBox and Parent.MotionDetection, so the Camera must have both assigned
      /// before this runs, as CAMinit does.
      /// </summary>
      public CameraWndProc(Camera Parent)
      {
        _Camera=Parent;
        if(_Camera.PicBox==null)
          UsingPicBox=false;

        MotionOffTimer=new System.Windows.Forms.Timer();
        MotionOffTimer.Interval=_Camera.MotionDetection.InactivityTimer;
        MotionOffTimer.Tick+=new EventHandler(MotionOffTimer_Tick);
      }

      /// <summary>
      /// Fires after InactivityTimer milliseconds with no further motion message. It disables
      /// itself and raises MotionDetectionEvent with MotionDetected false and both counts 0.
      /// </summary>
      private void MotionOffTimer_Tick(object sender,EventArgs e)
      {

        MotionOffTimer.Enabled=false;
        MotionDetectionArgs mda=new MotionDetectionArgs(false,0,0);
        _Camera.MotionDetectionEvent(this,mda);
      }



      /// <summary>
      /// Every message, handled or not, ends in base.WndProc.
      /// </summary>
      protected override void WndProc(ref Message m)
      {


        switch(m.Msg)

        {
        // WParam and LParam carry a frame width and height, and only AdjustToFrameSize uses them.
        // The parent's layout is suspended around the change so the size and mode updates are laid
        // out together.
        case wmc_resize:
          if(UsingPicBox&&(_Camera.PicBox!=null))

          {
            if((_Camera.PicBox).Parent!=null)
              (_Camera.PicBox).Parent.SuspendLayout();

            // Center keeps the box size and centres the unscaled frame in it.
            if(_Camera.PictureBoxUpdate==PictureBoxUpdateType.Center)

            {
              _Camera.PicBox.SizeMode=PictureBoxSizeMode.CenterImage;
              _Camera.PicBox.Refresh();
            }
            else
            if(_Camera.PictureBoxUpdate==PictureBoxUpdateType.AdjustToFrameSize)

            {
              // Example: WParam 320 and LParam 240 resize the box to 320 by 240, and the image is
              // drawn unscaled.
              _Camera.PicBox.Width=(int)m.WParam;
              _Camera.PicBox.Height=(int)m.LParam;
              _Camera.PicBox.SizeMode=PictureBoxSizeMode.Normal;
              _Camera.PicBox.Refresh();

            }

            else
            if(_Camera.PictureBoxUpdate==PictureBoxUpdateType.Fit)

            {
              // Fit keeps the box size and stretches the frame to fill it.
              _Camera.PicBox.SizeMode=PictureBoxSizeMode.StretchImage;
              _Camera.PicBox.Refresh();
            }

            else
            if(_Camera.PictureBoxUpdate==PictureBoxUpdateType.FullScreen)

            {
              // FullScreen moves the box to the parent's top-left corner. When a parent exists, it
              // also sizes the box to the parent and stretches the image; with no parent, only the
              // location changes.
              _Camera.PicBox.Location=new System.Drawing.Point(0,0);

              if(_Camera.PicBox.Parent!=null)
              {
                _Camera.PicBox.Width=_Camera.PicBox.Parent.Width;
                _Camera.PicBox.Height=_Camera.PicBox.Parent.Height;
                _Camera.PicBox.SizeMode=PictureBoxSizeMode.StretchImage;
              }
              _Camera.PicBox.Refresh();
            }
            if(_Camera.PicBox.Parent!=null)
              _Camera.PicBox.Parent.ResumeLayout();

          }
          break;
        case wmc_newframe:

          // This message signals a new image coming from the
          // Camera driver
          // Extract width, height and bits per pixel from m.LParam
          // w= bits 31 -> 18
          //
          // h= bits 17 -> 4

          // BitsPerPixel = 4 lowest bits (3,2,1,0)

          if(UsingPicBox&&(_Camera.PicBox!=null))

          {

            // Worked example: LParam 0x0A001E03 gives w = 0x0A000000 >> 18 = 640, h = 0x1E00 >> 4
            // = 480 and bpp = 3. Width and height each have 14 bits, so neither can exceed 16383.
            w=(int)(((uint)m.LParam&0xFFFC0000)>>18);
            h=(int)(((uint)m.LParam&0x0003FFF0)>>4);
            bpp=(int)((uint)m.LParam&0x0000000F);

            #region test resolution

            // A new Bitmap and lock rectangle are created only when the size differs from the
            // previous frame. Otherwise the same bitmap is overwritten in place.
            if((last_w!=w)||(last_h!=h))

            {
              Ra=new System.Drawing.Rectangle(0,0,w,h);
              mybitmap=new Bitmap(w,h);
              last_w=w;
              last_h=h;
            }


            #endregion

            // get the bits from the frameheap and put
            // them in the bitmap
            BitmapData bmd=mybitmap.LockBits(
              Ra,
              ImageLockMode.WriteOnly,
              PixelFormat.Format24bppRgb
              );
            // The bitmap is locked as 24-bit RGB. GetBits receives Stride so each row starts at
            // the bitmap's own row offset, which can be more than w times 3 bytes because of row
            // padding.
            GCLwrapper.GetBits(
              bmd.Scan0,
              w,
              h,
              bpp,
              bmd.Stride
              );
            // Bits are unlocked before the bitmap is assigned to the picture box, which is given
            // the same bitmap object on every frame of one size.
            mybitmap.UnlockBits(bmd);
            _Camera.PicBox.Image=mybitmap;
          }
          // Inform the driver that the image is ready for use

          GCLwrapper.SignalImageReady(m.WParam);
          break;

        case wmc_snapshot:

          // A event has occured during the snapshot process
          // Notify the parent
          if(_Camera.SnapshotEvent!=null)

          {
            // LParam 0 means success, and the saved file's name is fetched from GCLwrapper into a
            // 260-character buffer. Any other LParam is cast straight to SnapshotStatus, with an
            // empty filename; for example, -33 becomes OutOfMemory and a value outside the enum
            // stays an unnamed number.
            if((int)m.LParam==0)

            {
              StringBuilder sb=new StringBuilder(260);
              GCLwrapper.GetSnapshotValues(sb);

              SnapshotArgs sa=new SnapshotArgs(
                sb.ToString(),SnapshotStatus.Ok);

              _Camera.SnapshotEvent(this,sa);
            }
            else
            {
              SnapshotArgs sa=new SnapshotArgs(
                "",(SnapshotStatus)(int)m.LParam);
              _Camera.SnapshotEvent(this,sa);
            }

          }
          break;

        case wmc_motion_detected:

          // A event has occured during the circular capture process
          // Notify the parent

          if(_Camera.MotionDetectionEvent!=null)

          {
            // With InactivityTimer 0, each motion message raises an event with MotionDetected
            // true, WParam and LParam as the two counts, and the timer is not started.
            if(_Camera.MotionDetection.InactivityTimer==0)

            {
              MotionDetectionArgs mda=new MotionDetectionArgs(
                true,(int)m.WParam,(int)
                m.LParam);

              _Camera.MotionDetectionEvent(this,mda);
            }
            else
            {
              // While the timer runs, a motion message only restarts it. A burst of motion
              // therefore gives one true event at its start and one false event after
              // InactivityTimer milliseconds of quiet. Example: with 2000 and messages at 0, 500
              // and 1500 ms, true is raised at 0 and false at 3500 ms.
              if(MotionOffTimer.Enabled==true)

              {
                MotionOffTimer.Enabled=false;
                // Reassigning Interval picks up any change made to InactivityTimer since the timer
                // was armed.
                MotionOffTimer.Interval=_Camera.MotionDetection.InactivityTimer;
                MotionOffTimer.Enabled=true;
              }

              else

              {
                // The first message after a quiet period arms the timer with the current
                // InactivityTimer and then reports that motion started.
                MotionOffTimer.Interval=_Camera.MotionDetection.InactivityTimer;
                MotionOffTimer.Enabled=true;

                MotionDetectionArgs mda=new MotionDetectionArgs(
                  true,(int)m.WParam,(int)
                  m.LParam);

                _Camera.MotionDetectionEvent(this,mda);
              }

            }

          }
          break;

        case wmc_deinit:

          // Sent synchronously from Dispose. The picture box image is disposed and cleared so the
          // box stops showing a frame, the motion timer is unhooked and disposed, and the frame
          // bitmap is disposed.
          if((_Camera.PicBox!=null)&&(_Camera.PicBox.Image!=null))
          {
            _Camera.PicBox.Image.Dispose();
            _Camera.PicBox.Image=null;
          }

          if(MotionOffTimer!=null)

          {
            MotionOffTimer.Tick-=new EventHandler(this.MotionOffTimer_Tick);
            MotionOffTimer.Dispose();
          }
          if(mybitmap!=null)
            mybitmap.Dispose();

          break;

        }
        base.WndProc(ref m);

      }



    }

    #endregion

    #endregion


    #region public
    #region constructors

    /// <summary>
    /// Preview at the given preset. Snapshots default to the Lowest preset.
    /// </summary>
    public Camera(
      PictureBox Pb,
      ImageResolutionType ImageResolution)

    {
      CAMinit(Pb,ImageResolution,
        ImageResolutionType.Lowest,
        0,
        0);
    }

    /// <summary>
    /// Separate presets for the preview and for snapshots.
    /// </summary>
    public Camera(PictureBox Pb,
      ImageResolutionType ImageResolution,
      ImageResolutionType SnapshotResolution)

    {

      CAMinit(Pb,ImageResolution,
        SnapshotResolution,
        0,
        0);
    }

    /// <summary>
    /// Preview and snapshot presets are both Lowest, and the explicit size is kept for Snapshot().
    /// The size fields are set after CAMinit, so they stay 0 if CAMinit throws.
    /// </summary>
    public Camera(
      PictureBox Pb,
      uint SNwidth,
      uint SNheight)

    {

      CAMinit(Pb,ImageResolutionType.Lowest,ImageResolutionType.Lowest,SNwidth,SNheight);
      _sWidth=SNwidth;
      _sHeight=SNheight;
    }

    /// <summary>
    /// Constructor without PictureBox
    /// </summary>
    public Camera(
      ImageResolutionType ImageResolution)

    {

      // With no picture box, UsingPicBox is false, so frames are acknowledged but never copied.
      CAMinit(null,ImageResolution,
        ImageResolutionType.Lowest,
        0,
        0);
    }

    #endregion
    #region snapshot

    /// <summary>
    /// Every Snapshot overload does nothing unless Streaming reads true, and SnapshotEvent reports
    /// the outcome. This one passes a preset with resolution ID 0; the directory, name, padding,
    /// format and quality come from SnapshotFile.
    /// </summary>
    public void Snapshot(ImageResolutionType ImageResolutionPreset)
    {
      if(Streaming==true)
        GCLwrapper.RequestSnapshot(
          (int)ImageResolutionPreset,
          0,
          SnapshotFile.Directory,
          SnapshotFile.Filename,
          (int)SnapshotFile.FilenamePadding,
          (int)SnapshotFile.ImageFormatType,
          (int)SnapshotFile.JPGQuality);
    }

    public void Snapshot(
      int w,
      int h)

    {
      // resID from FindClosedFormatID is looked up even when not streaming. It is passed as the
      // second argument, with preset 0.
      int resID=GCLwrapper.FindClosedFormatID(w,h);
      if(Streaming==true)
        GCLwrapper.RequestSnapshot(
          0,
          resID,
          SnapshotFile.Directory,
          SnapshotFile.Filename,
          (int)SnapshotFile.FilenamePadding,
          (int)SnapshotFile.ImageFormatType,
          (int)SnapshotFile.JPGQuality);
    }

    public void Snapshot(
      Resolution MyRes)

    {

      // Passes an ID such as one taken from AvailableImageResolutions or
      // CurrentViewfinderResolution.
      if(Streaming==true)
        GCLwrapper.RequestSnapshot(
          0,
          MyRes.ResolutionID,
          SnapshotFile.Directory,
          SnapshotFile.Filename,
          (int)SnapshotFile.FilenamePadding,
          (int)SnapshotFile.ImageFormatType,
          (int)SnapshotFile.JPGQuality);
    }

    public void Snapshot()
    {
      if(Streaming==true)
      {
        // A zero sum means no explicit size was given, so SnapshotFile.ImageResolution is used.
        // Otherwise the width/height overload runs, and it tests Streaming again.
        if((_sHeight+_sWidth)==0)
          GCLwrapper.RequestSnapshot(
            ((int)SnapshotFile.ImageResolution),
            0,
            SnapshotFile.Directory,
            SnapshotFile.Filename,
            (int)SnapshotFile.FilenamePadding,
            (int)SnapshotFile.ImageFormatType,
            (int)SnapshotFile.JPGQuality);
        else
          Snapshot((int)_sWidth,(int)_sHeight);

      }
    }

    #endregion

    #region circularcapture

    /// <summary>
    /// The pool size, the minimal interval and the CircularCaptureFile naming settings go to
    /// GCLwrapper. Any non-zero result throws CameraException with an out-of-memory message,
    /// whatever the actual code.
    /// </summary>
    public void StartCircularCapture(
      ImageResolutionType ImageResolutionPreset,
      int CircularPoolSize,
      int MinimalIntervalElapse)

    {

      int retv=GCLwrapper.StartCircularCapture(
        (int)ImageResolutionPreset,
        CircularPoolSize,
        MinimalIntervalElapse,
        CircularCaptureFile.Directory,
        CircularCaptureFile.Filename,
        (int)CircularCaptureFile.FilenamePadding,
        (int)CircularCaptureFile.ImageFormatType,
        (int)CircularCaptureFile.JPGQuality);

      if(retv!=0)
        throw new CameraException("Can't start CircularCapture (OutOfMem)");

    }



    /// <summary>
    /// FrameSelector and FrameCount are passed as ints. The return value is not checked.
    /// </summary>
    public void StopCircularCapture(CaptureFrames FrameSelector,int FrameCount)
    {
      GCLwrapper.StopCircularCapture(
        (int)FrameSelector,
        FrameCount);
    }
    #endregion

    /// <summary>
    /// Writes a message to the driver's event log
    /// </summary>
    public static void EventLog(string file,string func,string message)
    {
      // Static, so it works without a Camera instance.
      GCLwrapper.EventLog(file,func,message);
    }

    /// <summary>
    /// Gets and sets the sound file that is played on capture
    /// </summary>
    public string PlaySoundOnCapture
    {
      get {return _sndfile;}
      set
      {
        _sndfile=value;
        // A null value is stored, but nothing is sent to GCLwrapper for it.
        if(_sndfile!=null)
          GCLwrapper.SetCaptureSoundFile(_sndfile);
      }
    }

    /// <summary>
    /// Gets and sets streaming mode
    /// </summary>
    public bool Streaming
    {
      // There is no cached field: each get asks GCLwrapper.
      get {return GCLwrapper.GetStreaming();}
      set {GCLwrapper.SetStreaming(value);}
    }

    /// <summary>
    /// Gets and sets the minimal interval between image changes
    /// </summary>
    public int ImageUpdateInterval
    {
      get {return GCLwrapper.GetImageUpdateInterval();}
      set
      {
        // Zero is accepted. A negative value throws before reaching GCLwrapper.
        if(value>=0)
          GCLwrapper.SetImageUpdateInterval(value);
        else
          throw
            new ArgumentOutOfRangeException("value can't negative");
      }
    }
    /// <summary>
    /// Gets and sets the datetimestamp position
    /// </summary>
    public ImprintDateTimePosType ImprintDateTimePos
    {
      get {return _ImprintDateTimePos;}
      set
      {
        // The cast changes nothing. The enum's int value is sent as the position code, with 0
        // meaning Disabled.
        _ImprintDateTimePos=(ImprintDateTimePosType)value;
        GCLwrapper.SetDateTimePos((int)_ImprintDateTimePos);
      }
    }
    /// <summary>
    /// Gets and sets if additional info has to be imprinted(framerate)
    /// </summary>
    public bool ImprintInfo
    {
      get {return _ImprintInfo;}
      set
      {
        _ImprintInfo=value;
        // true is sent as 1 and false as 0.
        GCLwrapper.SetInfoOnOff(Convert.ToInt32(_ImprintInfo));
      }
    }
    public ImprintCaptionPosType ImprintCaptionPos
    {
      get {return _ImprintCaptionPos;}
      set
      {
        _ImprintCaptionPos=value;
        // The enum's int value is sent, with 0 meaning Disabled.
        GCLwrapper.SetCaptionPos((int)_ImprintCaptionPos);
      }
    }
    public ImprintCompassPosType ImprintCompassPos
    {
      get {return _ImprintCompassPos;}
      set
      {
        _ImprintCompassPos=value;
        GCLwrapper.SetCompassPos((int)_ImprintCompassPos);
      }
    }
    public string ImprintCaptionString
    {
      get
      {return _ImprintCaptionString;}
      set
      {
        // A caption over 60 characters throws before either the field or the driver changes.
        // Exactly 60 is accepted.
        if(value.Length>60)
          throw
            new ArgumentOutOfRangeException("Caption string too large");
        _ImprintCaptionString=value;
        GCLwrapper.SetCaptionString(_ImprintCaptionString);
      }

    }

    public PictureBoxUpdateType PictureBoxUpdate
    {
      get {return _PictureBoxUpdate;}
      // Only stored. CameraWndProc reads it on each wmc_resize, so a change takes effect at the
      // next resize message.
      set {_PictureBoxUpdate=value;}
    }

    /// <summary>
    /// Registers a callback function that is called when a snapshot
    /// has been taken
    /// </summary>
    public event SnapshotEventHandler SnapshotEvent;
    /// <summary>
    /// Registers a callback function that is called when motion
    /// is detected or has ended
    /// </summary>
    public event MotionDetectionEventHandler MotionDetectionEvent;

    /// <summary>
    /// group containing camera feature settings
    /// </summary>
    public Feature Features;
    /// <summary>
    /// group containing motiondetection settings
    /// </summary>
    public motionDetection MotionDetection;
    /// <summary>
    /// group containing snapshot settings
    /// </summary>
    public FilenameProperties SnapshotFile;
    /// <summary>
    /// group containing circularcapture settings
    /// </summary>
    public FilenameProperties CircularCaptureFile;
    /// <summary>
    /// Sets or gets image overlay histogram
    /// </summary>
    public bool DisplayHistogram
    {
      get {return _DisplayHistogram;}
      set
      {
        // The driver is called before the field is updated, so if ShowHistogram throws, the cached
        // value stays as it was.
        GCLwrapper.ShowHistogram(value);
        _DisplayHistogram=value;
      }
    }
    /// <summary>
    /// Gets the amount of images that are in the
    /// cyclic buffer
    /// </summary>
    public int PictureStorageCount
    {
      // Asked from GCLwrapper on every read.
      get {return GCLwrapper.GetPictureStorageCount();}
    }
    /// <summary>
    /// Sets or gets image overlay cameradriver version info
    /// </summary>
    public bool DisplayCameraInfo
    {
      get {return _DisplayCameraInfo;}
      set {
        _DisplayCameraInfo=value;
        GCLwrapper.DisplayCameraInfo(value);
      }
    }
    /// <summary>
    /// Sets the digital zoom factor
    /// </summary>
    public double DigitalZoomFactor
    {
      get {return _DigitalZoomFactor;}
      set
      {
        // The range 1.0 to 5.0 is inclusive. The negated test also rejects NaN, since both
        // comparisons are false for it. Example: 5.0 is accepted and 5.01 throws.
        if(!((value>=1.0)&&(value<=5.0)))
          throw
            new
            ArgumentOutOfRangeException("Zoom value must be between 1.00 and 5.00");

        _DigitalZoomFactor=value;
        GCLwrapper.SetDigitalZoom(value);
      }
    }
    #region functions

    public Resolution[] AvailableImageResolutions
    {
      get
      {
        // Returns null, not an empty array, when GCLwrapper reports no resolutions.
        Resolution[] Availres=null;
        int ResolutionID=0;
        int Width,Height,BPP;
        Width=Height=BPP=0;
        int i=0;
        int retv;
        int Ressize=GCLwrapper.GetImageResolutionCount();
        if(Ressize>0)

        {
          Availres=new Resolution[Ressize];
          retv=GCLwrapper.GetFirstResolution(ref ResolutionID,
            ref Width,
            ref Height,
            ref BPP);

          // GetFirstResolution and GetNextResolution return 0 while they produce an entry. Each
          // entry is stored before the next is fetched, and i counts entries written. The array is
          // sized from GetImageResolutionCount, and the loop relies on the enumeration yielding no
          // more than that many entries.
          while(retv==0)

          {

            Availres[i]=new Resolution();
            Availres[i].ResolutionID=ResolutionID;
            Availres[i].Width=Width;
            Availres[i].Height=Height;
            Availres[i].BPP=BPP;
            retv=GCLwrapper.GetNextResolution(
              ref ResolutionID,
              ref Width,
              ref Height,
              ref BPP);
            i++;

          }
        }
        return Availres;
      }
    }

    public Resolution CurrentViewfinderResolution
    {
      get
      {
        // The local struct's fields are passed by ref so GCLwrapper fills them directly. A fresh
        // Resolution is returned on each read.
        Resolution currentres=new Resolution();
        GCLwrapper.GetCurrentViewfinderResolution(
          ref currentres.ResolutionID,
          ref currentres.Width,
          ref currentres.Height,
          ref currentres.BPP);
        return currentres;
      }
    }

    #endregion

    /// <summary>
    /// Dispose camera object
    /// </summary>
    public void Dispose()

    {

      Dispose(true);
      // After a full dispose, the finalizer is suppressed so ~Camera does not run.
      GC.SuppressFinalize(this);

    }

    /// <summary>
    /// Dispose camera object
    /// </summary>

    protected void Dispose(bool Disposing)
    {

      // IsDisposed makes repeated calls no-ops. The finalizer path (Disposing false) only sets the
      // flag and makes no driver or window calls.
      if(!IsDisposed)
      {
        if(Disposing)
        {
          // Streaming stops before CameraDeinit. The deinit message is sent, not posted, so the
          // picture, timer and bitmap are freed before the window is destroyed below; a posted
          // message would be lost with the window.
          Streaming=false;
          GCLwrapper.CameraDeinit();

          Message m=new Message();
          m.HWnd=this.WindowHandle;
          m.Msg=CameraWndProc.wmc_deinit;

          MessageWindow.SendMessage(ref m);
          if((PicBox!=null)&&(PicBox.Parent!=null))
            PicBox.Parent.Resize-=new
              EventHandler(this.Parent_Resize);

          wndProc.Dispose();

        }
      }
      IsDisposed=true;

    }
    #region private

    /// <summary>
    /// Set at the end of Dispose(bool) on both paths.
    /// </summary>
    private bool IsDisposed;
    private CameraWndProc wndProc;
    private ImprintDateTimePosType _ImprintDateTimePos;
    private bool _ImprintInfo;
    private ImprintCaptionPosType _ImprintCaptionPos;
    private ImprintCompassPosType _ImprintCompassPos;
    private PictureBoxUpdateType _PictureBoxUpdate;
    private bool _DisplayHistogram;
    private bool _DisplayCameraInfo;


    #endregion

    /// <summary>
    /// Camera destructor
    /// </summary>
    ~Camera()

    {

      // Passes false, so the finalizer makes no driver or window call.
      Dispose(false);

    }
    #endregion

    /// <summary>
    /// GCLwrapper fills these fields by ref. ResolutionID is the value Snapshot(Resolution) passes
    /// to the driver.
    /// </summary>
    public struct Resolution

    {

      public int ResolutionID;
      public int Width;
      public int Height;
      public int BPP;
    }

    /// <summary>
    /// A non-zero LParam of wmc_snapshot is cast to this enum, and 0 maps to Ok.
    /// </summary>
    public enum SnapshotStatus
    {
      Ok=0,
      FatalError=-21,
      OutOfMemory=-33,
      NotStreaming=-25,
      UnknownDirectory=-31,
      WriteError=-32,
      UnknownError=1
    }

    #region Features

    /// <summary>
    /// Members other than Scene each wrap one feature ID. Every constructor here queries GCLwrapper
    /// immediately, so a Feature is built only after CameraInit, as CAMinit does.
    /// </summary>
    public class Feature

    {
      /// <summary>
      /// IDs passed to GCLwrapper.GetFeature and SetFeature.
      /// </summary>
      private const uint F_WHITE_BALANCE=1;
      private const uint F_BRIGHTNESS=2;
      private const uint F_FLASH_STATE=3;
      private const uint F_AUTO_EXPOSURE_MODE=4;
      private const uint F_IRIS=5;
      private const uint F_FOCUS_CONTROL=6;
      private const uint F_TORCH_CONTROL=7;
      private const uint F_CONTRAST=8;

      public WhiteBalanceFeature WhiteBalance;
      public GenericFeature Brightness;
      public GenericFeature Contrast;
      public FlashFeature Flash;
      public GenericFeature Focus;
      public TorchFeature Torch;
      public SceneFeature Scene;

      public Feature()

      {
        WhiteBalance=new WhiteBalanceFeature(F_WHITE_BALANCE);
        Brightness=new GenericFeature(F_BRIGHTNESS);
        Contrast=new GenericFeature(F_CONTRAST);
        Flash=new FlashFeature(F_FLASH_STATE);
        Focus=new GenericFeature(F_FOCUS_CONTROL);
        Torch=new TorchFeature(F_TORCH_CONTROL);
        Scene=new SceneFeature();
      }

      ~Feature()
      {
      }

      /// <summary>
      /// White balance preset enumeration
      /// </summary>
      public class WhiteBalanceFeature:GenericFeature

      {
        public enum WhiteBalancePresets:int
        {

          Candlelight=1500,
          TungstenBulb=3000,
          SunriseSunset=3500,
          FluorescentLamps=4500,
          Daylight=5750,
          Overcast=7250,
          Shade=8000
        }

        public WhiteBalanceFeature(uint FeatureID):base(FeatureID)

        {

        }

        public override bool Auto
        {
          get {return base.Auto;}
          set {base.Auto=value;}
        }

        /// <summary>
        /// The getter maps CurrentValue to the nearest preset by absolute difference over all enum
        /// fields. On a tie, the first field enumerated wins because the test is strict. Example:
        /// 5000 is 500 from FluorescentLamps and 750 from Daylight, so FluorescentLamps is
        /// returned. The setter writes the preset's number through CurrentValue, which range-checks
        /// it.
        /// </summary>
        public WhiteBalancePresets PresetValue
        {
          get
          {

            Type t=typeof(WhiteBalancePresets);
            System.Reflection.FieldInfo[] fi=t.GetFields(BindingFlags.Static|BindingFlags.Public);
            int Mindiff=int.MaxValue;
            int Minvalue=0;
            foreach(FieldInfo fif in fi)

            {
              int db=(int)fif.GetValue(null);
              if(Math.Abs(db-this.CurrentValue)<Mindiff)

              {
                Mindiff=Math.Abs(db-this.CurrentValue);
                Minvalue=db;
              }
            }
            // Minvalue is set from one of the enum's own values, so parsing its text yields that
            // member.
            return
              (WhiteBalancePresets)Enum.Parse(typeof(WhiteBalancePresets),Minvalue.ToString(),true);
          }
          set {this.CurrentValue=(int)value;}
        }

      }

      /// <summary>
      /// Scene settings
      /// </summary>

      public class SceneFeature

      {

        /// <summary>
        /// Cache of the last scene name read or written.
        /// </summary>
        private string _Scenename;
        /// <summary>
        /// True when ScenesCount reported at least one scene. When false, every SceneName and
        /// SceneIndex access throws CameraException.
        /// </summary>
        public readonly bool IsAvailable;
        /// <summary>
        /// Stays null when scenes are unavailable.
        /// </summary>
        public readonly string[] availableScenes;

        public string SceneName
        {
          get
          {
            if(IsAvailable)

            {
              // The returned pointer is read as a UTF-16 string.
              IntPtr ip=GCLwrapper.GetScene();
              _Scenename=Marshal.PtrToStringUni(ip);
            }
            else
              throw
                new CameraException("Scenes not available on this device");
            return _Scenename;
          }
          set
          {

            if(IsAvailable)
            {
              _Scenename=(string)value;
              GCLwrapper.SetScene(_Scenename);
            }
            else
              throw
                new CameraException("Scenes not available on this device");
          }
        }

        /// <summary>
        /// Holds -1 until the first read or write.
        /// </summary>
        private int _CurrentSceneIndex=-1;

        public int SceneIndex
        {
          get
          {
            if(IsAvailable)
              _CurrentSceneIndex=GCLwrapper.GetSceneIndex();
            else
              throw
                new CameraException("Scenes not available on this device");
            return _CurrentSceneIndex;
          }

          set
          {
            if(IsAvailable)

            {
              _CurrentSceneIndex=(int)value;
              GCLwrapper.SetSceneIndex(_CurrentSceneIndex);

            }
            else
              throw
                new CameraException("Scenes not available on this device");
          }

        }

        public SceneFeature()

        {

          // Scenes are enumerated once, at construction, and the list is not refreshed later.
          int nr=GCLwrapper.ScenesCount();
          IsAvailable=(nr>0);

          if(IsAvailable)

          {
            availableScenes=new string[nr];
            int got_nr=0;

            // The first/next walk stops at a null pointer. Names are stored in order, relying on
            // the walk giving no more than nr entries.
            for(IntPtr ip=GCLwrapper.GetFirstScene();
              ip!=(IntPtr.Zero);
              ip=GCLwrapper.GetNextScene())

            {
              availableScenes[got_nr++]=
                Marshal.PtrToStringUni(ip);
            }
          }
        }
      }

      /// <summary>
      /// Flash preset enumeration
      /// </summary>
      public class FlashFeature:GenericFeature

      {

        public enum FlashPresets
        {
          Off=0,
          On=1
        }

        public FlashFeature(uint FeatureID):base(FeatureID)

        {

        }

        /// <summary>
        /// Flash maps its two states to the ends of the range: Off writes MinValue and On writes
        /// MaxValue. Reading returns Off only when CurrentValue equals MinValue, so any value in
        /// between reads as On. Example: with range 0..2, a value of 1 reads On.
        /// </summary>
        public FlashPresets PresetValue
        {
          get
          {

            FlashPresets fp;

            if(this.CurrentValue==this.MinValue)
              fp=FlashPresets.Off;
            else
              fp=FlashPresets.On;
            return fp;
          }
          set
          {

            if(value==FlashPresets.Off)
            {
              this.CurrentValue=this.MinValue;
              return;
            }
            // Any other cast value is ignored without an exception.
            if(value==FlashPresets.On)
              this.CurrentValue=this.MaxValue;
          }
        }
      }

      /// <summary>
      /// Torch preset enumeration
      /// </summary>
      public class TorchFeature:GenericFeature

      {

        public enum TorchPresets
        {
          Off=0,
          Low=1,
          Medium=2,
          High=3,
        }

        public TorchFeature(uint FeatureID):base(FeatureID)

        {

        }

        public override bool Auto
        {
          get {return base.Auto;}
          set {base.Auto=value;}
        }

        /// <summary>
        /// The enum is cast directly to and from CurrentValue, so a preset is accepted only if its
        /// number lies in the driver range. A stored value outside 0..3 reads back as an unnamed
        /// TorchPresets number.
        /// </summary>
        public TorchPresets PresetValue
        {
          get {return (TorchPresets)this.CurrentValue;}
          set {this.CurrentValue=(int)value;}
        }

      }
    }

    #endregion

    #region GenericFeature

    /// <summary>
    /// Generic feature group
    /// </summary>
    public class GenericFeature

    {

      #region private
      private bool _Available;
      private bool _AutoMode;
      /// <summary>
      /// When true, any CurrentValue write turns auto mode off first.
      /// </summary>
      private bool _HasAutoMode;
      private int _MinValue;
      private int _MaxValue;
      /// <summary>
      /// Cached value, updated only by this class's setters and never re-read from the driver after
      /// construction.
      /// </summary>
      private int _CurrentValue;
      private int _StepValue;
      private uint _FeatureID;
      private int _DefaultValue;
      #endregion

      #region constructor
      /// <summary>
      /// One GetFeature call fills the range, current, step and default values by ref. The three
      /// int flags become bools, and any positive value counts as true.
      /// </summary>
      internal GenericFeature(uint FeatureID)

      {

        _FeatureID=FeatureID;

        int Available=0;
        int _AutoModeInt=0;
        int HasAuto=0;

        GCLwrapper.GetFeature(FeatureID,
          ref Available,
          ref _MinValue,
          ref _MaxValue,
          ref _CurrentValue,
          ref _StepValue,
          ref _DefaultValue,
          ref _AutoModeInt,
          ref HasAuto);

        _Available=(Available>0) ? true:false;
        _AutoMode=(_AutoModeInt>0) ? true:false;
        _HasAutoMode=(HasAuto>0) ? true:false;

      }
      #endregion

      #region public functions
      /// <summary>
      /// Gets or sets Auto flag
      /// </summary>
      public virtual bool Auto
      {

        get {return _AutoMode;}
        set
        {

          // An unchanged value returns early with no driver call. Otherwise the cached current
          // value is sent together with auto as 1 or 0.
          if(value==_AutoMode)
            return;

          GCLwrapper.SetFeature(_FeatureID,
            _CurrentValue,
            (value==true) ? 1:0);

          _AutoMode=value;
        }

      }
      /// <summary>
      /// Gets if this value is available for the running driver
      /// </summary>
      public bool Available
      {
        get {return _Available;}
      }
      /// <summary>
      /// Gets if this feature supports auto mode
      /// </summary>
      public bool SupportsAutoMode
      {
        get {return _HasAutoMode;}
      }
      /// <summary>
      /// Gets default value
      /// </summary>
      public int DefaultValue
      {
        get {return _DefaultValue;}
      }
      /// <summary>
      /// Gets or sets current value
      /// </summary>
      public int CurrentValue
      {
        set
        {

          // When the feature is unavailable, the write is silently ignored: no exception and no
          // change to the cache.
          if(_Available)

          {

            // Bounds are inclusive; with range 0..10, 10 is accepted and 11 throws. StepValue is
            // not enforced.
            if(value>_MaxValue)
              throw
                new ArgumentOutOfRangeException("Value not in range");
            if(value<_MinValue)
              throw
                new ArgumentOutOfRangeException("Value not in range");

            // When auto is on, turning it off first sends SetFeature with the old value and 0; the
            // new value is then sent with auto 0.
            if(_HasAutoMode==true)
              this.Auto=false;

            GCLwrapper.SetFeature(_FeatureID,
              value,0);

            _CurrentValue=value;
          }
        }

        get {return _CurrentValue;}
      }
      /// <summary>
      /// Gets minimal value
      /// </summary>
      public int MinValue
      {
        get {return _MinValue;}
      }
      /// <summary>
      /// Gets maximum value
      /// </summary>
      public int MaxValue
      {
        get {return _MaxValue;}
      }
      /// <summary>
      /// Gets the step value
      /// </summary>
      public int StepValue
      {
        get {return _StepValue;}
      }
      #endregion

      ~GenericFeature()

      {

      }
    }
    #endregion

    #region eventhandler args

    /// <summary>
    /// Snapshot values
    /// </summary>

    public class SnapshotArgs:EventArgs

    {
      /// <summary>
      /// With status Ok, the filename the driver reported; with any other status, an empty string.
      /// </summary>
      public SnapshotStatus Status;
      public string Filename;
      public SnapshotArgs(string file,SnapshotStatus stat)

      {

        Status=stat;
        Filename=file;

      }

      ~SnapshotArgs()
      {
      }
    }
    /// <summary>
    /// Motion detection values
    /// </summary>
    public class MotionDetectionArgs:EventArgs

    {
      /// <summary>
      /// The two counts come from the motion message's WParam and LParam, and both are 0 on the
      /// end-of-motion event.
      /// </summary>
      public MotionDetectionArgs(bool bMotionDetected,int iConnGridCount,int iChangedGridCount)

      {

        PercConnGridCount=iConnGridCount;
        PercChangedGridCount=iChangedGridCount;
        MotionDetected=bMotionDetected;
      }
      public bool MotionDetected;
      public int PercConnGridCount;
      public int PercChangedGridCount;
      ~MotionDetectionArgs()
      {
      }
    }
    #endregion

    #region FilenameProperties

    /// <summary>
    /// Object containting properties for snapshot and circularcapture filename
    /// configurations
    /// </summary>
    public class FilenameProperties

    {

      /// <summary>
      /// A single saved copy written by Save and read by Restore. Only one level is kept, so a
      /// second Save overwrites the first.
      /// </summary>
      private string pushDir;
      private string pushFile;
      private ImageType pushImageType;
      private FilenamePaddingType pushFilenamePadding;
      private ImageResolutionType pushImageResolution;
      private int pushQuality;
      /// <summary>
      /// Keeps Restore from copying values that were never saved.
      /// </summary>
      private bool Pushed=false;

      private string _Directory="";
      private string _Filename="";
      private ImageType _ImageFormatType;
      private FilenamePaddingType _FilenamePadding;
      private ImageResolutionType _ImageResolution;
      private int _JPGQuality;
      private Fnametype _Type;
      public enum Fnametype
      {
        tSnapshot,
        tCircularCapture
      }
      /// <summary>
      /// Arguments are stored without the Directory and Filename checks, then pushed at once
      /// through ApplySettings.
      /// </summary>
      internal FilenameProperties(Fnametype Type,
        string DefDir,
        string DefFile,
        ImageType DefFormatType,
        FilenamePaddingType Defpadding,
        ImageResolutionType DefResolution,
        int DefJPGQuality)

      {
        _Type=Type;
        _Directory=(string)DefDir;
        _Filename=(string)DefFile;
        _ImageFormatType=(ImageType)DefFormatType;
        _FilenamePadding=(FilenamePaddingType)Defpadding;
        _ImageResolution=(ImageResolutionType)DefResolution;
        _JPGQuality=(int)DefJPGQuality;
        ApplySettings();

      }
      ~FilenameProperties()
      {

      }
      /// <summary>
      /// Gets or sets of a destination
      /// directory. Directory must start with
      /// \ (backslash)
      /// </summary>

      public string Directory
      {
        get {return _Directory;}
        set
        {

          string dir=value;
          char[] cir=Path.GetInvalidPathChars();

          // A listed character is rejected only when found after the first position; the first
          // character is covered by the backslash test below. "." and ":" are on the list, so a
          // directory name cannot contain them after the start.
          if((value.IndexOfAny(new char[]
            {',','.','/','*','?',':','<','>'})>0)||
            (dir.IndexOfAny(cir)>0))
            throw
              new FormatException("Directory contains illegal characters.");

          if(dir.StartsWith(@"\")!=true)
            throw
              new FormatException("illegal directory name.");

          // The root "\" is stored as empty, so appending "\*.*" gives "\*.*". Example: "\Temp" is
          // stored as is and tested as "\Temp\*.*".
          if(dir==@"\")
            dir="";
          _Directory=(string)dir;
          dir=_Directory+@"\*.*";

          // A TestDirectory result of 0 throws CameraException. By then _Directory already holds
          // the new value.
          if(GCLwrapper.TestDirectory(dir)==0)
            throw
              new CameraException(
              "Directory does not exist");
          GCLwrapper.GetNumberOfFiles(dir);
          ApplySettings();
        }
      }
      /// <summary>
      /// Gets or sets of a filename
      /// Illegal characater:
      /// (blank),.,/,\,*,?,:,&lt;,&gt;
      /// </summary>

      public string Filename
      {
        get {return _Filename;}
        set
        {
          // The same after-the-first-position rule as Directory applies, with blank and backslash
          // added to the list. A valid name is pushed at once by ApplySettings.
          if(value.IndexOfAny(new char[]
            {' ',',','.','/','\\','*','?',':','<','>'})>0)
            throw
              new FormatException("Filename contains illegal characters.");

          if(value.IndexOfAny(
            Path.GetInvalidPathChars())>0)

            throw
              new FormatException("Filename contains illegal characters.");
          _Filename=(string)value;
          ApplySettings();
        }

      }
      /// <summary>
      /// Sets or gets imageformat type
      /// </summary>

      public ImageType ImageFormatType
      {
        // Unlike Directory and Filename, this setter and the three below only store their value.
        // It reaches the driver as an argument of the next Snapshot or StartCircularCapture call,
        // or with the next ApplySettings where that call includes it.
        get {return _ImageFormatType;}
        set {_ImageFormatType=value;}
      }

      /// <summary>
      /// Sets or gets filename padding type
      /// </summary>

      public FilenamePaddingType FilenamePadding
      {
        set {_FilenamePadding=value;}
        get {return _FilenamePadding;}
      }

      /// <summary>
      /// Sets or gets image resolution
      /// </summary>

      public ImageResolutionType ImageResolution
      {
        get {return _ImageResolution;}
        set {_ImageResolution=value;}
      }

      /// <summary>
      /// Sets or gets quality factor byte for JPEG images
      /// </summary>
      public int JPGQuality
      {
        get {return _JPGQuality;}
        set
        {
          // Inclusive range 0 to 100; for example, 101 throws.
          if((value>=0)&&(value<=100))
            _JPGQuality=value;
          else
            throw
              new ArgumentOutOfRangeException(
              "Illegal JPEG quality value");
        }

      }
      /// <summary>
      /// Saves all settings internally
      /// </summary>
      public void Save()

      {
        pushDir=_Directory;
        pushFile=_Filename;
        pushFilenamePadding=_FilenamePadding;
        pushImageResolution=_ImageResolution;
        pushImageType=_ImageFormatType;
        pushQuality=_JPGQuality;
        Pushed=true;
      }
      /// <summary>
      /// Restores all settings internally
      /// </summary>
      public void Restore()

      {
        // Restore before any Save does nothing. It only assigns fields and does not call
        // ApplySettings.
        if(!Pushed)
          return;
        _Directory=(string)pushDir;
        _Filename=(string)pushFile;
        _FilenamePadding=(FilenamePaddingType)pushFilenamePadding;
        _ImageResolution=(ImageResolutionType)pushImageResolution;
        _ImageFormatType=(ImageType)pushImageType;
        _JPGQuality=(int)pushQuality;
      }

      private void ApplySettings()

      {

        // Sends the directory, name, padding, format and quality, but not the resolution.
        GCLwrapper.ApplySettings(
          _Directory,
          _Filename,
          (int)_FilenamePadding,
          (int)_ImageFormatType,
          (int)_JPGQuality);
      }

    }


    #endregion

    #region motiondetection

    /// <summary>
    /// Object containing motion detection settings
    /// </summary>
    public class motionDetection

    {
      private bool _Enabled;
      private bool _Visualize;
      /// <summary>
      /// These defaults are sent by the constructor, along with Enabled and Visualize false and a
      /// frame count of 0.
      /// </summary>
      private double _GridDifference=10.0;
      private double _LowCutOff=2.0;
      private double _HighCutOff=50.0;
      private double _MinimalConnectedGrids=10.0;
      private int _FrameCountChangedB4Detection;
      /// <summary>
      /// Not included in ApplySettings. CameraWndProc reads it as milliseconds to time the
      /// end-of-motion event, and 0 means no timer.
      /// </summary>
      private int _InactivityTimer;

      /// <summary>
      /// Pushes the defaults at construction, which in CAMinit happens before CameraInit.
      /// </summary>
      internal motionDetection()

      {

        ApplySettings();
      }

      ~motionDetection()
      {
      }

      /// <summary>
      /// Gets or sets motion detection enabled flag
      /// </summary>
      public bool Enabled
      {
        get {return _Enabled;}
        set
        {

          _Enabled=value;
          ApplySettings();
        }
      }

      /// <summary>
      /// Gets or sets visualization flag
      /// </summary>
      public bool Visualize
      {
        get {return _Visualize;}
        set
        {
          _Visualize=value;
          ApplySettings();
        }

      }

      /// <summary>
      /// Gets or sets MD.GridDifference
      /// </summary>

      public double GridDifference
      {

        get {return _GridDifference;}
        set
        {
          // The range 0 to 100 is inclusive for all four doubles. An out-of-range value throws
          // before ApplySettings, so the previous values stay in effect. Example: 100 is accepted
          // and 100.5 throws.
          if((value>=0)&&(value<=100))
            _GridDifference=value;
          else
            throw
              new ArgumentOutOfRangeException("Value out of range");

          ApplySettings();
        }
      }

      /// <summary>
      /// Gets or sets MD.LowCutOff
      /// </summary>
      public double LowCutOff
      {
        get {return _LowCutOff;}
        set
        {
          if((value>=0)&&(value<=100))
            _LowCutOff=value;
          else
            throw
              new ArgumentOutOfRangeException("Value out of range");
          ApplySettings();
        }
      }

      /// <summary>
      /// Gets or sets MD.HightCutOff
      /// </summary>
      public double HighCutOff
      {

        get {return _HighCutOff;}
        set
        {
          if((value>=0)&&(value<=100))
            _HighCutOff=value;
          else
            throw
              new ArgumentOutOfRangeException("Value out of range");
          ApplySettings();
        }
      }
      /// <summary>
      /// Gets or sets MD.MinimalConnectedGrids
      /// </summary>
      public double MinimalConnectedGrids
      {
        get {return _MinimalConnectedGrids;}
        set
        {
          if((value>=0)&&(value<=100))
            _MinimalConnectedGrids=value;
          else
            throw
              new ArgumentOutOfRangeException("Value out of range");
          ApplySettings();
        }
      }

      /// <summary>
      /// Gets or sets MD.FrameCountChangedB4Detection
      /// </summary>
      public int FrameCountChangedB4Detection
      {
        get {return _FrameCountChangedB4Detection;}
        set
        {
          // No range check is made here.
          _FrameCountChangedB4Detection=value;
          ApplySettings();
        }

      }

      /// <summary>
      /// Gets or sets MD.InactivityTimer
      /// </summary>
      public int InactivityTimer
      {

        get {return _InactivityTimer;}
        set
        {
          // ApplySettings runs although this value is not part of it. CameraWndProc picks the new
          // value up at the next motion message.
          _InactivityTimer=value;
          ApplySettings();
        }
      }

      private void ApplySettings()

      {
        // Every setter resends all seven values together.
        GCLwrapper.SetMotionDetectionValues(
          _Enabled,
          _GridDifference,
          _LowCutOff,
          _HighCutOff,
          _MinimalConnectedGrids,
          _FrameCountChangedB4Detection,
          _Visualize);
      }
    }

    #endregion

    #region enumerations

    /// <summary>
    /// Cast to int and passed to GCLwrapper as a preset number.
    /// </summary>
    public enum ImageResolutionType
    {
      Lowest=0,
      Medium=1,
      Highest=2
    };

    public enum ImageType:int
    {
      BMP=1,
      JPG=2
    }

    /// <summary>
    /// Cast to int for StopCircularCapture.
    /// </summary>
    public enum CaptureFrames:int
    {
      All,
      Newest,
      Oldest
    }

    /// <summary>
    /// Read on each wmc_resize. None leaves the picture box untouched.
    /// </summary>
    public enum PictureBoxUpdateType:int
    {
      None=0,
      AdjustToFrameSize=1,
      Fit=2,
      FullScreen=3,
      Center=4,
    }

    /// <summary>
    /// Cast to int and passed to GCLwrapper as the padding code.
    /// </summary>
    public enum FilenamePaddingType:int
    {
      None=0,
      IncrementalCounter=1,
      DateTime=2
    }

    public enum ImprintDateTimePosType:int
    {
      Disabled=0,
      LowerRight=1,
      LowerLeft=2,
      UpperRight=3,
      UpperLeft=4
    }

    public enum ImprintCaptionPosType:int
    {

      Disabled=0,
      LowerRight=1,
      LowerLeft=2,
      LowerCenter=3,
      UpperRight=4,
      UpperLeft=5,
      UpperCenter=6,
      Center=7,

    }

    public enum ImprintCompassPosType:int
    {
      Disabled=0,
      LowerRight=1,
      LowerLeft=2,
      UpperRight=3,
      UpperLeft=4
    }

    #endregion

  }

}
