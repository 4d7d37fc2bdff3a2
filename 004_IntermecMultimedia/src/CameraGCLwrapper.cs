/*
 * Connects a WinForms app to a native camera layer reached through GCLwrapper, showing live frames
 * in an optional PictureBox and reporting snapshots and motion through events. Camera first builds
 * its filename and motion-detection settings and a hidden CameraWndProc message window. It then
 * starts the native camera with that window's handle; streaming stays off until the Streaming
 * property is set. The native side sends window messages back (frame ready, snapshot done, motion
 * seen) that CameraWndProc turns into bitmap updates and event calls. Most property setters cache
 * the value and forward it at once, and Dispose stops streaming, deinitializes, then sends
 * WM_CLOSE so the window releases its bitmap, image and timer before it is disposed.
 */
using System;                                                            
using System.Runtime.InteropServices;                                    
using System.Reflection;
using System.Text;


namespace  Intermec.Multimedia
{
	/// <summary>
	/// Raised from CameraWndProc on WM_SNAPOK; the sender passed is the message window object, not
	/// the Camera.
	/// </summary>
	public delegate void SnapshotEventHandler(Object sender, Camera.SnapshotArgs e);
	/// <summary>
	/// Raised on WM_MOTIONOK and by the inactivity timer tick, again with the message window as
	/// sender.
	/// </summary>
	public delegate void MotionDetectionEventHandler(Object sender, Camera.MotionDetectionArgs e);
	
	/// <summary>
	/// Message IDs handled by CameraWndProc; WM_FULLSCREEN and WM_CLOSE are also sent by Camera
	/// itself, the rest arrive from the native layer.
	/// </summary>
	internal class CamConstants
	{
		public const int WM_FULLSCREEN = 6498;
		public const int WM_NEWIMG = 6499;
		public const int WM_SNAPOK = 6500;
		public const int WM_MOTIONOK = 6501;
		public const int WM_CLOSE = 6502;
	}
	
	public class Camera: IDisposable
	{		
		// WindowHandle represents our wndproc object 
		IntPtr WindowHandle = IntPtr.Zero;
		
		// PicBox represents the picturebox, the user controll that
		// wil be updated
		private System.Windows.Forms.PictureBox PicBox;

        /// <summary>
        /// Non-zero only when the width/height constructor was used; the argument-less Snapshot()
        /// uses them to pick the closest native format instead of SnapshotFile.ImageResolution.
        /// </summary>
        private uint _sWidth, _sHeight;
        /// <summary>
        /// Multicast snapshot handlers, invoked directly by the nested CameraWndProc; null while
        /// nobody is subscribed, which WM_SNAPOK checks before building arguments.
        /// </summary>
        private SnapshotEventHandler d = null;              //event callback
        private MotionDetectionEventHandler f = null;

        /// <summary>
        /// Created at the end of CAMinit, after the native init succeeded, because each feature
        /// object queries the native layer in its constructor.
        /// </summary>
        public Feature Features; //Feature object, all features with options
        public motionDetection MotionDetection; //motion detection settings
            public FilenameProperties SnapshotFile;   //snapshot settings
            public FilenameProperties CircularCaptureFile; //snapshot settings

		/// <summary>
		/// The synchronized accessors lock the Camera instance, so handlers added or removed from
		/// different threads are not lost when d is combined.
		/// </summary>
		public event SnapshotEventHandler SnapshotEvent
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				d += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				d -= value;
			}
		}

		public event MotionDetectionEventHandler MotionDetectionEvent
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				f += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				f -= value;
			}
		}
            
        #region general open/close
		//implement IDisposable
		private bool IsDisposed = false;

		/// <summary>
		/// With Disposing false (finalizer path) nothing native or window-related is touched; the
		/// object is only marked disposed.
		/// </summary>
		protected void Dispose(bool Disposing)
		{
			if(!this.IsDisposed)
			{
				if(Disposing)
				{
					// Streaming is switched off before CameraDeinit so no frames are requested
					// while the native side tears down.
					this.Streaming = false;
				
					// tell the GCL manages deinit everything
					GCLwrapper.CameraDeinit();
				
					// tell the wndproc to close its window
					Microsoft.WindowsCE.Forms.Message m = new Microsoft.WindowsCE.Forms.Message();
					// Sent rather than posted, so the image, the timer and the bitmap are disposed
					// before the window is destroyed below; a posted message would be lost with it.
					m.HWnd = WindowHandle;
					m.Msg = CamConstants.WM_CLOSE;
					Microsoft.WindowsCE.Forms.MessageWindow.SendMessage( ref m );
					// Unhooking the parent's Resize handler stops a still-living form from calling
					// Parent_Resize, and holding a reference to this Camera, after disposal.
					if(PicBox!=null)
						if(PicBox.Parent!=null)
							PicBox.Parent.Resize-=new System.EventHandler(Parent_Resize);
					// Runs after the synchronous WM_CLOSE has already released the window's
					// bitmap, PictureBox image and timer.
					this.wndProc.Dispose();
					
				}
				
			}
			// Set on every path, so a second Dispose or the later finalizer does nothing.
			this.IsDisposed = true;
		}

		public void Dispose()
		{
			Dispose( true );
			// Cleanup already ran, so the finalizer is not needed.
			GC.SuppressFinalize(this);
			
		}

		~Camera()
		{
			Dispose(false);
		}
	#endregion
        private CameraWndProc wndProc; //message receiver object
	
	#region "Constructors"
		/// <summary>
		/// Snapshots default to the Lowest preset; no explicit snapshot size is given to the native
		/// init.
		/// </summary>
		public Camera(System.Windows.Forms.PictureBox Pb, ImageResolutionType ImageResolution)
		{
			CAMinit(Pb,ImageResolution,ImageResolutionType.Lowest,0,0);
		}
	
		public Camera(System.Windows.Forms.PictureBox Pb, ImageResolutionType ImageResolution, ImageResolutionType SnapshotResolution)
		{
			CAMinit(Pb,ImageResolution,SnapshotResolution,0,0);
		}

		/// <summary>
		/// Both presets are Lowest, and the explicit size is handed to CameraInit; the size fields
		/// are stored only after CAMinit returns, so a failed init throws before they are set.
		/// </summary>
		public Camera(System.Windows.Forms.PictureBox Pb,uint SNwidth, uint SNheight)
		{
            CAMinit(Pb, ImageResolutionType.Lowest, ImageResolutionType.Lowest, SNwidth, SNheight);
			_sWidth=SNwidth;
			_sHeight=SNheight;
		}
	
		/// <summary>
		/// Without a PictureBox, frames are never drawn, but each WM_NEWIMG is still acknowledged
		/// to the native layer.
		/// </summary>
		public Camera(ImageResolutionType ImageResolution)
		{
			CAMinit(null,ImageResolution,ImageResolutionType.Lowest,0,0);
		}
	#endregion

	#region general methods		
        /// <summary>
        /// Order matters: PicBox and MotionDetection must exist before CameraWndProc is built,
        /// since its constructor reads both, and the window handle must exist before CameraInit is
        /// given it.
        /// </summary>
        private void CAMinit(System.Windows.Forms.PictureBox Pb, ImageResolutionType ImageResolution, ImageResolutionType StillImageResolution, uint sn_width, uint sn_height)
        {
            PictureBoxUpdate = PictureBoxUpdateType.None;
			PicBox = Pb;
			
			// Define the motionDetection object 
			// it holds the img processing settings,
			// and is accessed as Camera.MotionDetection.
			// just assign values, no need for creating the values
            MotionDetection = new motionDetection();

			// Setting Image format types
            SnapshotFile = 
				new FilenameProperties(FilenameProperties.Fnametype.tSnapshot,""
				,"Snapshot", ImageType.JPG
				,FilenamePaddingType.None, StillImageResolution,80);

            // Circular captures default to an incrementing counter in the filename and the Medium
            // resolution, with quality 80 like snapshots.
            CircularCaptureFile = 
				new FilenameProperties(FilenameProperties.Fnametype.tCircularCapture,"",
				"CircularCapture", ImageType.JPG, FilenamePaddingType.IncrementalCounter
				,ImageResolutionType.Medium,80); 

			// Create a WndProc "object" it holds the wndproc and a hwnd
			wndProc = new CameraWndProc(this);
			
			// keep its pointer so we don't have to ask for it each time
			WindowHandle = wndProc.Hwnd;
 
			// call GCL to start it . 
			// NOTE!! the streaming is not yet started!! It is off on startup!.
			// It needs to be started manually.
            GCLwrapper.retvals retval = GCLwrapper.CameraInit(WindowHandle, (int)ImageResolution, (int)StillImageResolution,sn_width, sn_height);
			
			// Exit if fatal error
			if(retval!=0)
			{ 
				throw new CameraException("Can't start camera -> " + retval.ToString());
			}
			
			// These setters forward their defaults to the native layer, so the cached fields and
			// native state start equal.
			DisplayCameraInfo = false;
			DisplayHistogram = false;
			ImprintDateTimePos = ImprintDateTimePosType.Disabled;
			ImprintCaptionString = "";
			
			Streaming = false;
			PictureBoxUpdate = PictureBoxUpdateType.None;
			// GenericFeature constructors call GetFeature, so this needs an initialized camera.
			Features = new Feature();
			
            //process picturebox size or location updates when parent form changes
			if(PicBox!=null)
				if(PicBox.Parent!=null)
					PicBox.Parent.Resize+=new System.EventHandler(Parent_Resize);
		}

		// After device rotates, the parent should have new dimensions wich need
		// to be communicated to picturebox and the imagebuffer, because
		// the stream buffer changes depending of orientation
		private void Parent_Resize(object sender, System.EventArgs e)
		{
			// Only FullScreen mode reacts; the message is sent with WParam and LParam left at
			// zero, which the FullScreen branch never reads because it sizes the PictureBox from
			// its parent.
			if (sender is System.Windows.Forms.Form)
				((System.Windows.Forms.Form)sender).SuspendLayout();
			
			if(_PictureBoxUpdate==PictureBoxUpdateType.FullScreen)
			{
				Microsoft.WindowsCE.Forms.Message m = new Microsoft.WindowsCE.Forms.Message();
				m.HWnd = WindowHandle;
				m.Msg = CamConstants.WM_FULLSCREEN;
				Microsoft.WindowsCE.Forms.MessageWindow.SendMessage( ref m );
			}
			
			if (sender is System.Windows.Forms.Form)
				((System.Windows.Forms.Form)sender).ResumeLayout();
		}

		//writes a string to the camera general event log
		public static void EventLog(string file, string func, string message)
		{
			// Static, so it can be used without a Camera instance.
			GCLwrapper.EventLog(file, func, message); 
		}

	#region "snapshots"
		//Snapshot using a resolution preset.
		public void Snapshot(ImageResolutionType ImageResolutionPreset)
		{
			// Does nothing when not streaming; the result arrives later through SnapshotEvent.
			// Preset overloads pass a format ID of 0, while the format-ID overloads pass a preset
			// of 0.
			if(Streaming)
			{
				GCLwrapper.RequestSnapshot((int)ImageResolutionPreset,0,
					SnapshotFile.Directory,
					SnapshotFile.Filename,
					(int)SnapshotFile.FilenamePadding,
					(int)SnapshotFile.ImageFormatType,
					SnapshotFile.JPGQuality);
			}
		}
		
		//Set resolution using width,height
		public void Snapshot(int w,int h)
		{
			// The closest native format is looked up even when not streaming, though only used
			// when streaming.
			int TempID = GCLwrapper.FindClosedFormatID(w,h);
			if(Streaming)
			{
				GCLwrapper.RequestSnapshot(0,TempID,
					SnapshotFile.Directory,
					SnapshotFile.Filename,
					(int)SnapshotFile.FilenamePadding,
					(int)SnapshotFile.ImageFormatType,
					SnapshotFile.JPGQuality);
			}
		}

		//Send Snapshot where a Resolution structure is used to retrieve
		//a supported format
		public void Snapshot(Resolution MyRes)
		{
			if(Streaming)
			{
				// ResolutionID is expected to come from AvailableImageResolutions or
				// CurrentViewfinderResolution.
				GCLwrapper.RequestSnapshot(0,MyRes.ResolutionID,
					SnapshotFile.Directory,
					SnapshotFile.Filename,
					(int)SnapshotFile.FilenamePadding,
					(int)SnapshotFile.ImageFormatType,
					SnapshotFile.JPGQuality);
			}
		}
		
		//Overloaded Snapshot() call with no params will use the settings from the SnapshotFile 
		//property, or the width and height given to the constructor
		public void Snapshot()
		{
			if(Streaming)
			{
				// Zero only when no explicit size was given at construction; with 640 by 480 the
				// sum is 1120 and the request goes through Snapshot(int,int) instead.
				if((_sHeight+_sWidth)==0)
				{
					GCLwrapper.RequestSnapshot((int)SnapshotFile.ImageResolution, 0,
						SnapshotFile.Directory,
						SnapshotFile.Filename,
						(int)SnapshotFile.FilenamePadding,
						(int)SnapshotFile.ImageFormatType,
						SnapshotFile.JPGQuality);
				}
				else
				{
					Snapshot((int)_sWidth,(int)_sHeight);
				}
			}
		}
	#endregion

	#region circularCapture
		/// <summary>
		/// Files use the CircularCaptureFile settings; any non-zero native result throws, with the
		/// same out-of-memory message whatever the code.
		/// </summary>
		public void StartCircularCapture(ImageResolutionType ImageResolutionPreset, int CircularPoolSize, int MinimalIntervalElapse)
		{
			int err = GCLwrapper.StartCircularCapture(
				(int)ImageResolutionPreset, 
				CircularPoolSize, 
				MinimalIntervalElapse,
				CircularCaptureFile.Directory,
				CircularCaptureFile.Filename,
				(int)CircularCaptureFile.FilenamePadding,
				(int)CircularCaptureFile.ImageFormatType,
				CircularCaptureFile.JPGQuality);
			
			if(err!=0) //si se produjo un error 
				throw new CameraException("Can't start CircularCapture (OutOfMem)");
		}
		
		public void StopCircularCapture(CaptureFrames FrameSelector, int FrameCount)
		{
			// FrameSelector chooses All, Newest or Oldest frames and FrameCount is passed through
			// unchanged.
			GCLwrapper.StopCircularCapture((int)FrameSelector, FrameCount);
		}
	#endregion
	#endregion
		
	#region "Properties"
	
		/// <summary>
		/// Not cached: every read and write goes straight to the native layer.
		/// </summary>
		public bool Streaming
		{
			get
			{
				return GCLwrapper.GetStreaming();
			}
			set
			{
				GCLwrapper.SetStreaming(value);
			}
		}
	
		public int ImageUpdateInterval
		{
			set
			{
				// Zero is accepted; only negative intervals throw.
				if(value>=0)
				{
					GCLwrapper.SetImageUpdateInterval(value);
				}
				else
				{
					throw new System.ArgumentOutOfRangeException("value can't negative"); 
				}
			}
			get
			{
				return GCLwrapper.GetImageUpdateInterval();
			}
		}
	
		/// <summary>
		/// The getter returns the cached field, not a native read, so native-side changes are not
		/// seen here.
		/// </summary>
		public ImprintDateTimePosType ImprintDateTimePos
		{
			get
			{
				return _ImprintDateTimePos;
			}
			set
			{
				_ImprintDateTimePos = value;
				GCLwrapper.SetDateTimePos((int)_ImprintDateTimePos);
			}
		}

		public bool ImprintInfo
		{
			get
			{
				return _ImprintInfo;
			}
			set
			{
				_ImprintInfo = value;
				GCLwrapper.SetInfoOnOff(Convert.ToInt32(_ImprintInfo));
			}
		}

		public ImprintCaptionPosType ImprintCaptionPos
		{
			get
			{	return _ImprintCaptionPos;
			}
			set
			{
				_ImprintCaptionPos = value;
				GCLwrapper.SetCaptionPos((int)_ImprintCaptionPos);
			}
		}

		public ImprintCompassPosType ImprintCompassPos
		{
			get
			{	return _ImprintCompassPos;
			}
			set
			{
				_ImprintCompassPos = value;
				GCLwrapper.SetCompassPos((int)_ImprintCompassPos);
			}
		}
		
		public string ImprintCaptionString
		{
			get
			{
				return _ImprintCaptionString;
			}
			set
			{
				// Up to 60 characters are accepted; a null value throws NullReferenceException
				// from Length before any native call.
				if(value.Length>60)
				{
					throw new ArgumentOutOfRangeException("Caption string too large");
				}
				else
				{
					_ImprintCaptionString = value;
					GCLwrapper.SetCaptionString(_ImprintCaptionString);
				}
			}
		}
		
		/// <summary>
		/// Only stored; WndProc reads it on WM_FULLSCREEN and Parent_Resize reads it to decide
		/// whether to send that message.
		/// </summary>
		public PictureBoxUpdateType PictureBoxUpdate
		{
			get
			{
				return _PictureBoxUpdate;
			}
			set
			{
				_PictureBoxUpdate = value;
			}
		}
		
		public bool DisplayHistogram
		{
			get
			{
				return _DisplayHistogram;
			}
			set
			{
				// The native call comes first, so if it throws the cached value keeps its old
				// state.
				GCLwrapper.ShowHistogram(value);
				_DisplayHistogram = value;
			}
		}
		
		public int PictureStorageCount
		{
			get
			{
				return GCLwrapper.GetPictureStorageCount();
			}
		}
		
		public bool DisplayCameraInfo
		{
			get
			{
				return _DisplayCameraInfo;
			}
			set
			{
				_DisplayCameraInfo = value;
				GCLwrapper.DisplayCameraInfo(value);
			}
		}
	
		public double DigitalZoomFactor
		{
			get
			{
				return _DigitalZoomFactor;
			}
			set
			{
				// Inclusive range 1.0 to 5.0; the field starts at 1 without a native call.
				if(value>=1 && value<=5)
				{
					_DigitalZoomFactor = value;
					GCLwrapper.SetDigitalZoom(value);
				}
				else
				{
					throw new System.ArgumentOutOfRangeException("Zoom value must be between 1.00 and 5.00");
				}
			}
		}
		
		//returns an array of resolutions supported by Snapshot command
		public Resolution[] AvailableImageResolutions
		{
			get 
			{
				// Returns null when the native count is zero; otherwise the array is sized by that
				// count and filled while GetFirstResolution/GetNextResolution return 0.
				Resolution[] ResList = null;
				int ResID = 0;
				int Width = 0;
				int Height = 0;
				int BPP = 0;

				int retVal =0;
				int count=0;
				int tempcount = GCLwrapper.GetImageResolutionCount();
				if(tempcount>0)
				{
					ResList = new Resolution[tempcount];
					retVal = GCLwrapper.GetFirstResolution(ref ResID,ref  Width,ref Height,ref BPP);
					while(retVal == 0)
					{
						ResList[count] = new Resolution();;
						ResList[count].ResolutionID = ResID;
						ResList[count].Width = Width;
						ResList[count].Height = Height;
						ResList[count].BPP = BPP;
						retVal  = GCLwrapper.GetNextResolution(ref ResID,ref Width,ref Height,ref BPP);
						count++;
					}
				}
				return ResList;
			}
		}

		//Returns the current viewfinder resolution
		public Resolution CurrentViewfinderResolution
		{
			get 
			{
				Resolution Res = new Resolution();
				// The struct's fields are passed by ref, so the native call fills the local copy
				// directly.
				GCLwrapper.GetCurrentViewfinderResolution(ref Res.ResolutionID,ref  Res.Width,ref Res.Height,ref Res.BPP);
				return Res;
			}
		}

        public string PlaySoundOnCapture
        {
            get
            {
                return _sndfile;
            }
            set
            {
                _sndfile = value;
                // Null is stored but not forwarded, so the native layer keeps whatever sound file
                // it had.
                if (_sndfile != null)
                    GCLwrapper.SetCaptureSoundFile(_sndfile);
            }
        }

	#endregion

	#region "private variables"
		string _ImprintCaptionString = "";
		ImprintDateTimePosType _ImprintDateTimePos;
		bool _ImprintInfo;
		ImprintCaptionPosType _ImprintCaptionPos;
		ImprintCompassPosType _ImprintCompassPos;
		PictureBoxUpdateType _PictureBoxUpdate;
		double _DigitalZoomFactor = 1;
		bool _DisplayHistogram;
		bool _DisplayCameraInfo;
        string _sndfile;
	#endregion
	
	#region enums
		/// <summary>
		/// Values are cast to int for the native calls, so Lowest, Medium and Highest travel as 0,
		/// 1 and 2.
		/// </summary>
		public enum ImageResolutionType
		{
			Lowest,
			Medium,
			Highest
		}
	
		/// <summary>
		/// BMP is 1 and JPG follows as 2.
		/// </summary>
		public enum ImageType:int
		{
			BMP = 1,
			JPG
		}

		public enum FilenamePaddingType:int
		{
			None,
			IncrementalCounter,
			DateTime
		}

		public enum ImprintDateTimePosType : int
		{
			Disabled,
			LowerRight,
			LowerLeft,
			UpperRight,
			UpperLeft
		}

		public enum ImprintCaptionPosType : int
		{
			Disabled,
			LowerRight,
			LowerLeft,
			LowerCenter,
			UpperRight,
			UpperLeft,
			UpperCenter,
			Center
		}
		
		public enum ImprintCompassPosType : int
		{
			Disabled,
			LowerRight,
			LowerLeft,
			UpperRight,
			UpperLeft
		}
		
		public enum PictureBoxUpdateType:int
		{
			None,
			AdjustToFrameSize,
			Fit, //Stretch
			FullScreen,
			Center
		}

		public enum CaptureFrames:int
		{
			All,
			Newest,
			Oldest
		}
		
		/// <summary>
		/// WndProc casts the native LParam straight to this enum, so unlisted codes become unnamed
		/// values.
		/// </summary>
		public enum SnapshotStatus:int
		{
			Ok					= 0,
			FatalError			= -21,
			OutOfMemory			= -33,
			NotStreaming		= -25,
			UnknownDirectory	= -31,
			WriteError			= -32,
			UnknownError		= 1
		}
	#endregion
	
	#region "Structures"
		public struct Resolution
		{
			public int ResolutionID;
			public int Width;
			public int Height;
			public int BPP; 
		}
	#endregion

	#region "snapshot properties"
		/// <summary>
		/// Holds where one capture type writes its files. Directory and Filename setters validate
		/// and push to the native layer at once; the other settings are only stored and are passed
		/// explicitly with each snapshot or circular-capture request.
		/// </summary>
		public class FilenameProperties
		{
			public enum Fnametype{tSnapshot,tCircularCapture}
			Fnametype _Type;
			private string _Directory = "";
			private string _Filename = ""; 
			/// <summary>
			/// Guards Restore so nothing is copied back before a first Save.
			/// </summary>
			private bool Pushed = false;
			
			private string pushDir; 
			private string pushFile;
			private ImageType pushImageType;
			private FilenamePaddingType pushFilenamePadding;
			private ImageResolutionType pushImageResolution;
			private int pushQuality;

			internal FilenameProperties(Fnametype Type, string DefDir, string DefFile, ImageType DefFormatType
							, FilenamePaddingType Defpadding, ImageResolutionType DefResolution, int DefJPGQuality)
			{
				_Type = Type;
				_Directory = DefDir;
				_Filename = DefFile;
				_ImageFormatType = DefFormatType;
				_FilenamePadding = Defpadding;
				_ImageResolution = DefResolution;
				_JPGQuality = DefJPGQuality;
				// The constructor's defaults are pushed without the Directory/Filename validation.
				ApplySettings();
			}
			
			~FilenameProperties()
			{
			}

			private ImageType _ImageFormatType;
			public ImageType ImageFormatType
			{
				get
				{
					return _ImageFormatType;
				}
				set
				{
					_ImageFormatType = value;
			}
			}

			private FilenamePaddingType _FilenamePadding;
			public FilenamePaddingType FilenamePadding
			{
				get
				{
					return _FilenamePadding;
				}
				set
				{
					_FilenamePadding = value;
				}
			}

			private ImageResolutionType _ImageResolution;
			public ImageResolutionType ImageResolution
			{
				get
				{
					return _ImageResolution;
				}
				set
				{
					_ImageResolution = value;
				}
			}

			private int _JPGQuality;
			public int JPGQuality
			{
				get
				{
					return _JPGQuality;
				}
				set
				{
					// Inclusive 0 to 100.
					if(value >= 0 && value <= 100)
					{
						_JPGQuality = value;
					}
					else
					{
						throw new ArgumentOutOfRangeException("Illegal JPEG quality value");
					}
				}
			}
			
			public string Directory
			{
				get
				{
					return _Directory;
				}
				set
				{
					string tmpFilteredFilename = value;
					char[] InvalidChars =  System.IO.Path.GetInvalidPathChars();
					// Index 0 is skipped by the > 0 tests, but the StartsWith check below requires
					// it to be a backslash anyway. A dot anywhere after it is rejected, so a path
					// such as "\\My.Dir" throws FormatException.
					if( (value.IndexOfAny(new char[] {',','.','/','*','?',':','<','>'}) >0) ||
						(tmpFilteredFilename.IndexOfAny(InvalidChars)>0))
					{
						throw new System.FormatException("Directory contains illegal characters.");
					}
					else
					{
						if(!tmpFilteredFilename.StartsWith("\\"))
						{
							throw new System.FormatException("illegal directory name.");
						}
						else
						{
							// The root "\\" becomes empty, so the probe pattern below becomes
							// "\\*.*"; for "\\Temp" it is "\\Temp\\*.*".
							if(tmpFilteredFilename=="\\")
							{
								tmpFilteredFilename="";
							}
							//directory has to exist
							string Tester = tmpFilteredFilename+"\\*.*";
							// A non-zero TestDirectory result means the directory exists; zero
							// throws and leaves the stored directory unchanged.
							if (GCLwrapper.TestDirectory(Tester)!=0)
							{
							//count number of files and pass it to the GCL
								GCLwrapper.GetNumberOfFiles(Tester); 
							}
							else
							{
								throw new CameraException("Directory does not exist");
							}
							_Directory = tmpFilteredFilename;
							
							ApplySettings();
						}
					}
				}
			}
		
			public string Filename
			{
				get
				{
					return _Filename;
				}
				set
				{
					// Unlike Directory, every position is checked, so dots, spaces and separators
					// are rejected anywhere: "Snapshot" passes, "a.jpg" throws, and an empty
					// string passes.
					if( (value.IndexOfAny(new char[] {' ',',','.', '/','\\','*','?',':','<','>'}) >= 0) ||
						(value.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0))
					{
						throw new System.FormatException("Filename contains illegal characters.");
					}
					else
					{
						_Filename = value;
						ApplySettings();
					}
				}
			}
		
			/// <summary>
			/// Copies all six values; a second Save overwrites the first.
			/// </summary>
			public void Save()
			{
				pushDir = _Directory;
				pushFile = _Filename;
				pushFilenamePadding = _FilenamePadding;
				pushImageResolution = _ImageResolution;
				pushImageType = _ImageFormatType;
				pushQuality = _JPGQuality;
				Pushed = true;
			}

			/// <summary>
			/// Copies the saved values back into the fields without validation and without calling
			/// ApplySettings, so the native layer's directory and filename change only on the next
			/// Directory or Filename set.
			/// </summary>
			public void Restore()
			{
				if(!Pushed)
				{
					return;
				}
				else
				{
					_Directory = pushDir;
					_Filename = pushFile;
					_FilenamePadding = pushFilenamePadding;
					_ImageResolution = pushImageResolution;
					_ImageFormatType = pushImageType;
					_JPGQuality = pushQuality;
				}
			}
			
			//points the dir and filename settings in the GCL to these
			//depends on Directory and Filename being set correctly
			private void ApplySettings()
			{
				// Sends directory, filename, padding, format and quality together.
				GCLwrapper.ApplySettings(_Directory, _Filename, (int)_FilenamePadding, (int)_ImageFormatType, _JPGQuality);
			}

		}
	#endregion
	
		/// <summary>
		/// The hidden window whose handle the native layer targets; its message handlers run on the
		/// thread that created the Camera, which is why PictureBox and timer work is done here.
		/// </summary>
		internal class CameraWndProc : Microsoft.WindowsCE.Forms.MessageWindow, IDisposable
		{
			private Camera _Camera;
			/// <summary>
			/// Fixed at construction from whether a PictureBox was given.
			/// </summary>
			private bool UsingPicBox = true;


			/// <summary>
			/// One bitmap is reused for every frame until the frame size changes.
			/// </summary>
			private System.Drawing.Bitmap mybitmap=null;
			private int w, h,bpp;
			/// <summary>
			/// Starting at -1 forces a bitmap to be allocated on the first frame.
			/// </summary>
			private int last_w = -1, last_h = -1;
			private System.Windows.Forms.Timer MotionOffTimer=null;
			private System.Drawing.Rectangle Ra;
			private System.Drawing.Imaging.BitmapData bmd;
			
			public CameraWndProc(Camera Parent)
			{
				_Camera= Parent;
				if(_Camera.PicBox==null)
				{
					UsingPicBox=false;
				}

				MotionOffTimer = new System.Windows.Forms.Timer();
				// A Windows Forms timer takes no interval below 1; 0 (the default) means no inactivity timer.
				if(_Camera.MotionDetection.InactivityTimer > 0)
					MotionOffTimer.Interval = _Camera.MotionDetection.InactivityTimer;
				MotionOffTimer.Tick += new System.EventHandler(MotionOffTimer_Tick);
			}
			
			/// <summary>
			/// A one-shot timer: it disables itself, then reports motion as ended with both counts
			/// zero.
			/// </summary>
			private void MotionOffTimer_Tick(object sender, System.EventArgs e)
			{
				MotionOffTimer.Enabled=false; 
				MotionDetectionArgs a = new MotionDetectionArgs(false,0,0);
				_Camera.f(this,a);
			}

			protected override void WndProc (ref Microsoft.WindowsCE.Forms.Message  m)
			{
				// Every message, handled or not, is passed to base.WndProc afterwards.
				switch( m.Msg )  
				{
					case (CamConstants.WM_FULLSCREEN):
						// Comes from the native layer with the frame width in WParam and height in
						// LParam, or from Parent_Resize with both zero; PictureBoxUpdate None
						// matches no branch and changes nothing.
						if(UsingPicBox && _Camera.PicBox!=null)
						{
							if(_Camera.PicBox.Parent!=null)
								_Camera.PicBox.Parent.SuspendLayout();
							
							if(_Camera._PictureBoxUpdate==PictureBoxUpdateType.Center)
							{
								_Camera.PicBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
								_Camera.PicBox.Refresh();
							}
							else if(_Camera._PictureBoxUpdate==PictureBoxUpdateType.AdjustToFrameSize)
							{
								// AdjustToFrameSize is the only mode that uses the message's width
								// and height.
								_Camera.PicBox.Width = (int)m.WParam;
								_Camera.PicBox.Height = (int)m.LParam;
								_Camera.PicBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Normal;
								_Camera.PicBox.Refresh();
							}
							else if(_Camera._PictureBoxUpdate==PictureBoxUpdateType.Fit)
							{
								_Camera.PicBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
								_Camera.PicBox.Refresh();
							}
							else if(_Camera._PictureBoxUpdate==PictureBoxUpdateType.FullScreen)
							{
								_Camera.PicBox.Location = new System.Drawing.Point(0,0);
								if(_Camera.PicBox.Parent!=null)
								{
									_Camera.PicBox.Width = _Camera.PicBox.Parent.Width;
									_Camera.PicBox.Height = _Camera.PicBox.Parent.Height;
									_Camera.PicBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
								}
								_Camera.PicBox.Refresh();
							}
							
							if(_Camera.PicBox.Parent!=null)
								_Camera.PicBox.Parent.ResumeLayout();
						}
						break;
					// A frame is copied only when a PictureBox exists, but the acknowledgement at
					// the end is sent for every frame.
					case (CamConstants.WM_NEWIMG):
						if(UsingPicBox && _Camera.PicBox!=null)
						{
							// get W of frame.
							w = (int)(((long)m.LParam & 0xFFFC0000L) >> 18);

							// get H of frame.
							h = (int)(((long)m.LParam & 0x3FFF0L) >> 4);

							// get bpp = bytes per pixel
							bpp = (int)((long)m.LParam & 0xFL);

							// A new bitmap and lock rectangle are built together, so Ra always
							// matches mybitmap's size.
							if((last_w != w)|| (last_h != h))
							{
								Ra  = new System.Drawing.Rectangle(0,0,w,h);
								mybitmap  =  new System.Drawing.Bitmap(w,h);
								last_w = w;
								last_h = h;
							}
						
							// The native layer writes directly into the locked 24-bit buffer,
							// using the stride to step between rows.
							bmd = mybitmap.LockBits(Ra,System.Drawing.Imaging.ImageLockMode.WriteOnly,System.Drawing.Imaging.PixelFormat.Format24bppRgb);
							GCLwrapper.GetBits(bmd.Scan0, w, h, bpp,bmd.Stride);
							mybitmap.UnlockBits(bmd);

							// The same Bitmap object is reassigned each frame so the PictureBox
							// shows the freshly written pixels.
							_Camera.PicBox.Image = mybitmap;

						}
						// WParam is handed back to the native layer as the frame acknowledgement.
						GCLwrapper.SignalImageReady(m.WParam);
						break;
					
					// LParam 0 means success and the file name is fetched into a 260-character
					// buffer; any other value becomes the Status with an empty Filename. Without
					// subscribers nothing is fetched.
					case (CamConstants.WM_SNAPOK):
						if(_Camera.d!=null)
						{

							if((int)m.LParam==0)
							{
								System.Text.StringBuilder MyString = new System.Text.StringBuilder(260);
								GCLwrapper.GetSnapshotValues(MyString);
								SnapshotArgs a = new SnapshotArgs(MyString.ToString(), SnapshotStatus.Ok);
								_Camera.d(this,a);
							}
							else
							{
								SnapshotArgs a = new SnapshotArgs("",(SnapshotStatus)(int)m.LParam);
								_Camera.d(this,a);
							}
						}
						break;
					// With InactivityTimer 0 every message raises a true event. Otherwise only the
					// first message of a burst raises one and later messages just restart the
					// timer; with 2000 ms and motion at 0, 500 and 1500 ms, there is one true
					// event at 0 and a false one at 3500.
					case (CamConstants.WM_MOTIONOK):
						if(_Camera.f!=null)
						{
							if(_Camera.MotionDetection.InactivityTimer==0)
							{
								MotionDetectionArgs a = new MotionDetectionArgs(true, (int)m.WParam, (int)m.LParam);
								_Camera.f(this,a);
							}							
							else if (MotionOffTimer.Enabled)
							{
								//ReStart the inactivity timer.
								MotionOffTimer.Enabled = false; 
								MotionOffTimer.Interval = _Camera.MotionDetection.InactivityTimer;
								MotionOffTimer.Enabled = true; 
							}
							else
							{
								//start a new timer
								MotionOffTimer.Interval = _Camera.MotionDetection.InactivityTimer;
								MotionOffTimer.Enabled = true; 
								MotionDetectionArgs a = new MotionDetectionArgs(true, (int)m.WParam, (int)m.LParam);
								_Camera.f(this,a);
							}
						}
						break;
			
					case (CamConstants.WM_CLOSE):
						//close everything from the Window manager. windows need to be closed on the correct thread.
						if(_Camera.PicBox!=null && _Camera.PicBox.Image!=null)
						{
							// Runs during Dispose's SendMessage, before the window itself is
							// disposed.
							_Camera.PicBox.Image.Dispose();
							_Camera.PicBox.Image = null;
						}
						if(MotionOffTimer!=null)
						{
							// The handler is removed before disposal so no tick can fire into a
							// closed camera.
							MotionOffTimer.Tick -= new System.EventHandler(MotionOffTimer_Tick);
							MotionOffTimer.Dispose();
						}
						if(mybitmap!=null)
						{
							mybitmap.Dispose();
						}
						break;

				}
				base.WndProc (ref m );
			}
		}
		

		/// <summary>
		/// Filename is empty whenever Status is not Ok.
		/// </summary>
		public class SnapshotArgs:System.EventArgs
		{
			public string Filename;
			public SnapshotStatus Status;

			public SnapshotArgs(string file, SnapshotStatus stat)
			{
				Status = stat;
				Filename = file;
			}
			~SnapshotArgs(){}
		}

		/// <summary>
		/// The counts are the WParam and LParam of WM_MOTIONOK; the inactivity timer sends false
		/// with both counts zero.
		/// </summary>
		public class MotionDetectionArgs:EventArgs
		{
			public int PercConnGridCount;
			public int PercChangedGridCount;
			public bool MotionDetected;
			
			public MotionDetectionArgs(bool bMotionDetected,int iConnGridCount,int iChangedGridCount)
			{
				PercConnGridCount = iConnGridCount;
				PercChangedGridCount = iChangedGridCount;
				MotionDetected = bMotionDetected;
			}
			~MotionDetectionArgs(){}
		}
		
		/// <summary>
		/// Each setter resends the whole settings set through ApplySettings, so a single change
		/// never leaves the native layer partly updated.
		/// </summary>
		public class motionDetection
		{
			private bool _Enabled;
			private double _GridDifference=10;
			private double _LowCutOff =2;
			private double _HighCutOff=50;
			private double _MinimalConnectedGrids=10;
			private int _FrameCountChangedB4Detection;
			private bool _Visualize;
			private int _InactivityTimer;

			internal motionDetection()
			{	
                // Pushes the defaults at once, with detection disabled.
                ApplySettings();
			}
			
			~motionDetection(){}
			
			#region properties
			public bool Enabled
			{
				get
				{
					return _Enabled;
				}
				set
				{
					_Enabled = value;
					ApplySettings();
				}
			}
	
			public bool Visualize
			{
				get
				{
					return _Visualize;
				}
				set
				{
					_Visualize =value;
					ApplySettings();
				}
			}

			public double GridDifference
			{
				get
				{
					return _GridDifference;
				}
				set
				{
					// An out-of-range value throws before ApplySettings, leaving the stored value
					// and native state unchanged.
					if(value>=0 && value<=100)
						_GridDifference = value;
					else 
						throw new System.ArgumentOutOfRangeException("Value out of range");
					ApplySettings();
				}
			}
			
			public double LowCutOff
			{
				get
				{
					return _LowCutOff;
				}
				set
				{
					if(value>=0 && value<=100)
						_LowCutOff = value;
					else 
						throw new System.ArgumentOutOfRangeException("Value out of range");
					ApplySettings();
				}
			}

			public double HighCutOff
			{
				get
				{
					return _HighCutOff;
				}
				set
				{
					if(value>=0 && value<=100)
						_HighCutOff = value;
					else 
						throw new System.ArgumentOutOfRangeException("Value out of range");
					ApplySettings();
				}
			}

			public double MinimalConnectedGrids
			{
				get
				{
					return _MinimalConnectedGrids;
				}
				set
				{
					if(value>=0 && value<=100)
						_MinimalConnectedGrids = value;
					else 
						throw new System.ArgumentOutOfRangeException("Value out of range");
					ApplySettings();
				}
			}

			/// <summary>
			/// No range check; any int is stored and forwarded.
			/// </summary>
			public int FrameCountChangedB4Detection
			{
				get
				{
					return _FrameCountChangedB4Detection;
				}
				set
				{
					_FrameCountChangedB4Detection=value;
					ApplySettings();
				}
			}

			/// <summary>
			/// Milliseconds of quiet before motion is reported as ended. It is not part of
			/// SetMotionDetectionValues; CameraWndProc reads it on every WM_MOTIONOK, so later
			/// changes apply to the next message.
			/// </summary>
			public int InactivityTimer
			{
				get
				{
					return _InactivityTimer;
				}
				set
				{
					_InactivityTimer=value;
					ApplySettings();
				}
			}

            #endregion
            private void ApplySettings()
            {
                GCLwrapper.SetMotionDetectionValues(_Enabled, _GridDifference,
                _LowCutOff, _HighCutOff,
                _MinimalConnectedGrids, _FrameCountChangedB4Detection, _Visualize);
            }
	
		}
		
		//another miscellaneous class
		public class Feature
		{
			const uint F_WHITE_BALANCE			= 1;
			const uint F_BRIGHTNESS				= 2;
			const uint F_FLASH_STATE			= 3;
			const uint F_AUTO_EXPOSURE_MODE		= 4;
			const uint F_IRIS					= 5;
			const uint F_FOCUS_CONTROL			= 6;
			const uint F_TORCH_CONTROL			= 7;
			const uint F_CONTRAST				= 8;

			public WhiteBalanceFeature WhiteBalance;
			public GenericFeature Brightness;
			public GenericFeature Contrast;
			public FlashFeature Flash;
			public GenericFeature Focus;
			public TorchFeature Torch;
			public SceneFeature Scene;
			
			public Feature()
			{
				WhiteBalance = new WhiteBalanceFeature(F_WHITE_BALANCE);
				Brightness = new GenericFeature(F_BRIGHTNESS);
				Contrast = new GenericFeature(F_CONTRAST);
				Flash = new FlashFeature(F_FLASH_STATE);
				Focus = new GenericFeature(F_FOCUS_CONTROL);
				Torch = new TorchFeature(F_TORCH_CONTROL);
				Scene = new SceneFeature();
            }

			~Feature(){}

			/// <summary>
			/// Availability is fixed at construction from the native scene count; every getter and
			/// setter throws CameraException when scenes are unavailable.
			/// </summary>
			public class SceneFeature
            {
				string _Scenename;
				public readonly bool IsAvailable;
				public readonly string[] availableScenes;
				int _CurrentSceneIndex=-1;
					
				public string SceneName
				{
					get
					{
						if(IsAvailable)
						{
							IntPtr Sceneptr = GCLwrapper.GetScene();
							// The native layer returns a UTF-16 string pointer, read fresh on
							// every get.
							_Scenename = Marshal.PtrToStringUni(Sceneptr);
						}
						else 
						{
							throw new CameraException("Scenes not available on this device");
						}
						return _Scenename;
					}
					set
					{
						if(IsAvailable)
						{
							_Scenename = value;
							GCLwrapper.SetScene(_Scenename);
						}
						else
						{
							throw new CameraException("Scenes not available on this device");
						}
					}
				}

				public int SceneIndex
				{
					get
					{
						if(IsAvailable)
						{
							_CurrentSceneIndex = GCLwrapper.GetSceneIndex();
						}
						else 
						{
							throw new CameraException("Scenes not available on this device");
						}
						return _CurrentSceneIndex;
					}
					set
					{
						if(IsAvailable)
						{
							_CurrentSceneIndex=value;
							GCLwrapper.SetSceneIndex(_CurrentSceneIndex);
						}
						else 
						{
							throw new CameraException("Scenes not available on this device");
						}
					}
				}

				public SceneFeature()
				{
					int count = GCLwrapper.ScenesCount();
					IsAvailable = count>0;
					if(IsAvailable)
					{
						availableScenes = new string[count];
						int cnt = 0;
						IntPtr item=GCLwrapper.GetFirstScene();

						// Names are read until the native enumerator returns a null pointer; the
						// array is sized by the earlier count.
						while(item!=IntPtr.Zero)
						{
							availableScenes[cnt++] =  Marshal.PtrToStringUni(item);;
							item = GCLwrapper.GetNextScene();
						}
					}
				}


			}
			
			#region WhiteBalance
			public class WhiteBalanceFeature: GenericFeature
			{
				public WhiteBalanceFeature(uint FeatureID):base(FeatureID)	{}
				public override bool Auto
				{
					get
					{
						return base.Auto;
					}
					set
					{
						base.Auto = value;
					}
				}

				public enum WhiteBalancePresets
				{
					Candlelight = 1500,
					TungstenBulb = 3000,
					SunriseSunset = 3500,
					FluorescentLamps = 4500,
					Daylight = 5750,
					Overcast = 7250,
					Shade = 8000
				}
				
				//sets and gets using the enum.
				public WhiteBalancePresets PresetValue
				{
					get
					{
						// Returns the preset nearest CurrentValue by absolute difference. For
						// 5000, Daylight is 750 away and FluorescentLamps 500 away, so
						// FluorescentLamps wins; on a tie, the field that GetFields returned first
						// is kept.
						Type t = typeof(WhiteBalancePresets);
						FieldInfo[] enums = t.GetFields(BindingFlags.Static|BindingFlags.Public);
						int diff = int.MaxValue; //init to large number
						int closest=0;
						foreach(FieldInfo fi in enums)
						{
							int fiValue = (int)fi.GetValue(null);
							if(Math.Abs(fiValue-CurrentValue)<diff)
							{
								diff=Math.Abs(fiValue-CurrentValue);
								closest=fiValue;
							}
						}
						
						// Parsing the numeric string yields the enum member with that value.
						return (WhiteBalancePresets)Enum.Parse(typeof(WhiteBalancePresets),closest.ToString(),true);
					}

					set
					{
						// Goes through CurrentValue, so a preset outside MinValue..MaxValue
						// throws, and on an unavailable feature nothing happens.
						CurrentValue = (int)value;
					}
				}
				
			}
			#endregion

			#region Flash
			public class FlashFeature : GenericFeature
			{
				public FlashFeature(uint FeatureID):base(FeatureID)	{}
				
				public enum FlashPresets
				{
						Off = 0,
						On = 1
				}

				/// <summary>
				/// Only a value equal to MinValue reads as Off; anything else reads as On, and
				/// setting On writes MaxValue.
				/// </summary>
				public FlashPresets PresetValue
				{
					get
					{
						FlashPresets t;
						if(CurrentValue==MinValue)
						{
							t = FlashPresets.Off;
						}
						else
						{
							t = FlashPresets.On;
						}
						return t;
					}
					set
					{
						if(value==FlashPresets.Off)
						{
							CurrentValue = MinValue;
						}
						else if(value == FlashPresets.On)
						{
							CurrentValue = MaxValue;
						}
					}
				}
			}
			#endregion	
			#region Torch
			public class TorchFeature : GenericFeature
			{
				public TorchFeature(uint FeatureID):base(FeatureID)	{}
				public override bool Auto
				{
					get
					{
						return base.Auto;
					}
					set
					{
						base.Auto = value;
					}
				}


				public enum TorchPresets
				{
					Off = 0,
					Low = 1,
					Medium = 2,
					High = 3
				}
			
				public TorchPresets PresetValue
				{
					get
					{
						// A plain cast, so native values outside 0 to 3 give unnamed enum values.
						return (TorchPresets)CurrentValue;
					}
					set
					{
						CurrentValue = (int)value;
					}
				}
			}
			#endregion
		}

		/// <summary>
		/// Reads the feature's availability, range, step, default and auto flags once, when
		/// constructed; CurrentValue is then tracked locally and never re-read from the native
		/// layer.
		/// </summary>
		public class GenericFeature
		{
			//control fields
			bool _Available;
			bool _AutoMode;
			bool _HasAutoMode;
			int _MinValue;
			int _MaxValue;
			int _CurrentValue;
			int _StepValue;
			uint _FeatureID;
			int _DefaultValue;		
		
			public virtual bool Auto
			{
				get
				{
					return _AutoMode;
				}
				set
				{
						// The native call is made only when the mode actually changes, sending the
						// cached value with the auto flag as 1 or 0.
						if(value!=_AutoMode)
						{
							GCLwrapper.SetFeature(_FeatureID,_CurrentValue, value ? 1:0);
							_AutoMode = value;
						}
					}
			}
			public bool Available
			{
				get
				{
					return _Available;
				}
			}
			
			public bool SupportsAutoMode
			{
				get
				{
					return _HasAutoMode;
				}
			}
			
			public int DefaultValue
			{
				get
				{
					return _DefaultValue;
				}
			}

			public int CurrentValue
			{
				get
				{
					return _CurrentValue;
				}
				set
				{
					// On an unavailable feature the value is ignored without error; otherwise the
					// range MinValue..MaxValue is inclusive.
					if(_Available)
					{
						if(value>_MaxValue || value<_MinValue)
						{
							throw new ArgumentOutOfRangeException("Value not in range");
						}
						else
						{
							//turn off autdmode if availabe
							if(_HasAutoMode)
							{
								// If auto was on, this first sends the old value with auto
								// cleared, and the line below then sends the new value.
								Auto=false;
							}
							GCLwrapper.SetFeature(_FeatureID,value,0);
							_CurrentValue  = value;
						}
					}
				}
			}
			public int MinValue
			{
				get
				{
					return _MinValue;
				}
			}
			public int MaxValue
			{
				get
				{
					return _MaxValue;
				}
			}
			public int StepValue
			{
				get
				{
					return _StepValue;
				}
			}
			
			internal GenericFeature(uint FeatureID)
			{
				_FeatureID = FeatureID ;
				int avail =0, min =0, max=0, curr=0, step=0,def=0, auto=0, canauto=0;
				GCLwrapper.GetFeature(FeatureID, ref avail,ref min,ref max,ref curr,ref step, ref def, ref auto, ref canauto);
				// Every flag counts as true when the native value is above zero.
				if(avail>0)
					_Available=true;
				else
					_Available=false;
				if(auto>0)
					_AutoMode=true;
				else
					_AutoMode=false;
				if(canauto>0)
					_HasAutoMode=true;
				else
					_HasAutoMode=false;
				_MinValue = min;
				_MaxValue = max;
				_CurrentValue = curr;
				_StepValue = step;
				_DefaultValue =def;
			}

			~GenericFeature(){}
		}
	}  
}
