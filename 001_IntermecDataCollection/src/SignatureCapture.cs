/*
 * Wraps a native imager library's signature capture in a component that reports results as managed
 * events. The constructor creates a hidden message window and registers its handle with the
 * library for asynchronous reads. It then saves the current aimer duration and sets both the aimer
 * duration and the light mode to zero. A capture either starts at once or is armed on the scan
 * trigger. Window messages that reach the hidden window become success or failure events, or start
 * or cancel a capture using settings held on the component. Disposing restores the saved aimer
 * duration and stops the asynchronous read.
 */
namespace Intermec.DataCollection 
{
	using System;
	using System.ComponentModel;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Handlers get event args built from the file name stored by the last capture request.
	/// </summary>
	public delegate void SigcapEventHandler(object sender, SignatureCaptureEventArgs sce);
	public delegate void FailedSigcapEventHandler(object sender, FailedSignatureCaptureEventArgs sce);

	/// <summary>
	/// Typical Usage:
	/// 
	/// SignatureCapture SIGCap = new SignatureCapture();
	/// 
	/// SIGCap.DoSigCapture("file://temp.bmp", Imager.FileModeType.BMP);
	/// (or SIGCap.DoSigCaptureOnTrigger)
	/// </summary>
	public class SignatureCapture : Component
	{
		/// <summary>
		/// Its Hwnd is what the native library is given, so the four custom message codes arrive
		/// here. It reaches the parent's delegates and capture settings through the stored
		/// reference.
		/// </summary>
		internal class SigCapWndProc : Microsoft.WindowsCE.Forms.MessageWindow 
		{
			private SignatureCapture _SignatureCapture;

			public SigCapWndProc(SignatureCapture Parent)
			{
				_SignatureCapture = Parent;
				return;
			}
			
			protected override void WndProc(ref Microsoft.WindowsCE.Forms.Message m) 
			{
				switch (m.Msg)
				{
					// The sender passed to handlers is this window object, not the
					// SignatureCapture component. SigCapFname is still an empty string if no
					// capture was ever requested.
					case ITC_MSG_SIGNATURECAPTURE_READY: // Signature capture ready window message
						// With no subscribers the message is ignored.
						if(_SignatureCapture.SigcapReadDelegate!=null) 
						{
							SignatureCaptureEventArgs e = new SignatureCaptureEventArgs(_SignatureCapture.SigCapFname);
							_SignatureCapture.SigcapReadDelegate(this, e);
						}
						break;

					case ITC_MSG_SIGNATURECAPTURE_FAILED:
						if(_SignatureCapture.FailedSigcapReadDelegate!=null) 
						{
							FailedSignatureCaptureEventArgs e = new FailedSignatureCaptureEventArgs();
							_SignatureCapture.FailedSigcapReadDelegate(this, e);
						}
						break;
					// Geometry and resolution are read when the message arrives, not when the
					// trigger was armed, so changing the public fields after arming affects the
					// next capture. OnTriggerFname is null unless DoSigCaptureOnTrigger has been
					// called.
					case ITC_MSG_CAPTURE_ON_TRIGGER:
						SignatureCapture.KickOffSigCapEvent(_SignatureCapture.OnTriggerFname,
							_SignatureCapture.OnTriggerFileType,
							_SignatureCapture.AspectRatio,
							_SignatureCapture.Width,
							_SignatureCapture.Height,
							_SignatureCapture.XOffset,
							_SignatureCapture.YOffset,
							_SignatureCapture.ImageResolution);
						break;
					// This does the same thing as CancelSignatureCapture, but it is driven by a
					// message.
					case ITC_MSG_CANCEL_SIGCAP:
						SignatureCapture.ITCIMAGER_CancelSigCap();
						break;
				}

				// Every message, handled or not, still goes to the base window procedure.
				base.WndProc(ref m);
			}

		}


		/// <summary>
		/// The accessors are marked Synchronized, so they lock on the instance and concurrent
		/// subscribers do not overwrite each other's combined delegate.
		/// </summary>
		private SigcapEventHandler SigcapReadDelegate;
		private FailedSigcapEventHandler FailedSigcapReadDelegate;

		public event SigcapEventHandler SigcapRead {
			
			[MethodImpl(MethodImplOptions.Synchronized)] 
			add { 
				SigcapReadDelegate = (SigcapEventHandler)Delegate.Combine(SigcapReadDelegate, value); 
			}
			
			[MethodImpl(MethodImplOptions.Synchronized)] 
			remove { 
				SigcapReadDelegate = (SigcapEventHandler)Delegate.Remove(SigcapReadDelegate, value); 
			}
		}
		public event FailedSigcapEventHandler FailedSigcapRead {
			
			[MethodImpl(MethodImplOptions.Synchronized)] 
			add { 
				FailedSigcapReadDelegate = (FailedSigcapEventHandler)Delegate.Combine(FailedSigcapReadDelegate, value); 
			}
			
			[MethodImpl(MethodImplOptions.Synchronized)] 
			remove { 
				FailedSigcapReadDelegate = (FailedSigcapEventHandler)Delegate.Remove(FailedSigcapReadDelegate, value); 
			}
		} 

	
		#region ImagerSigCapSDK_CS.SignatureCapture
		// Native function calls (Imager $ wrappers)
		[DllImport("ITCImager.DLL")]
		internal static extern Int32 ITCIMAGER_WinAsyncRead(IntPtr hWnd, Int32 PicSize, bool Sigcap);
	
		[DllImport("ITCImager.DLL")]
		internal static extern Int32 ITCIMAGER_StopAsync(IntPtr hWnd, bool bSigCap);

		[DllImport("ITCImager.DLL")]
		internal static extern void RequestPicture(IntPtr hWnd, string FilePath, Int32 Res, Int32 filetype);

		[DllImport("ITCImager.DLL")]
		internal static extern void SetVideoRunning(IntPtr hWnd, bool OnOff);

		[DllImport("ITCImager.DLL")]
		internal static extern void SetHistogramCorr(IntPtr hWnd, bool OnOff);

		[DllImport("ITCImager.DLL")]
		internal static extern void SetPicReadyEvent(IntPtr hWnd);

		[DllImport("ITCImager.DLL")]
		internal static extern void SetFlipPicture(IntPtr hWnd, bool OnOff);

		[DllImport("ITCImager.DLL")]
		internal static extern void SetMirrorPicture(IntPtr hWnd, bool OnOff);

		[DllImport("ITCImager.DLL")]
		internal static extern void SetBrightness(IntPtr hWnd, Int32 Value);

		[DllImport("ITCImager.DLL")]
		internal static extern bool ITCSetIllumOn(bool OnOff);

		[DllImport("ITCImager.DLL")]
		internal static extern bool ITCSetAimerOn(bool OnOff);

		[DllImport("ITCImager.DLL")]
		internal static extern bool ITCSetLightMode(Int32 LightMode);

		[DllImport("ITCImager.DLL")]
		internal static extern unsafe void GetImageBuffer(void* pDataBuffer, Int32 len);

		[DllImport("ITCImager.DLL")]
		internal static extern void ITCSetAimerDuration(Int32 iDuration);

		[DllImport("ITCImager.DLL")]
		internal static extern void ITCGetAimerDuration(ref Int32 iDuration);

		[DllImport("ITCImager.DLL")]
		internal static extern void SetUseScanTrigger(IntPtr hWnd, bool OnOff);

		[DllImport("ITCImager.DLL")]
		internal static extern void ITCIMAGER_CancelSigCap();

		[DllImport("ITCImager.DLL")]
		internal static extern void DoSigCapture(IntPtr hWnd);

		[DllImport("ITCImager.DLL")]
		internal static extern void KickOffSigCapEvent(string Fname, Int32 FileType,
			Int32 AspectRatio, Int32 Width, Int32 Height, Int32 XOffset, Int32 YOffset,
			Int32 ImageResolution);

		#endregion
		
		private int    _lasthResult;
		/// <summary>
		/// The setter stores the code first, so it stays readable even after a throw. Zero and
		/// positive values pass silently, and any negative value becomes a
		/// SignatureCaptureException. For example, -15 gives the single-client message, while -20
		/// falls to the default and reports FFFFFFEC in hex.
		/// </summary>
		protected int hResult
		{
			get
			{
				return(_lasthResult);
			}
			set
			{
				_lasthResult = value;
				if(_lasthResult<0)
				{
					switch(_lasthResult)
					{
						case -10: // E_UNABLETOOPEN
							message = "Unable to open Imager control";
							break;

						case -11: // E_OUTOFMEMORY
							message = "Not enough memory for ram transportbuffer";
							break;

						case -12: // E_IMAGEPOINTER
							message = "Not enough memory for Imagebuffer";
							break;

						case -13: // E_UNABLETOSTART
							message = "Unable to start image thread";
							break;

						case -14: // E_UNABLETOSTARTUI
							message = "Unable to start sigcap thread";
							break;

						case -15: // E_ALREADYOCCUPIED
							message = "Only one Signature capture client allowed";
							break;
				
						default:
							message = "Exception in Signature Capture COM wrapper hResult " + _lasthResult.ToString("X");
							break;
					}
					throw new SignatureCaptureException(_lasthResult, message);
				}
			}
		}
		#region ImagerSigCapSDK_CS.SignatureCapture
		/// <summary>
		/// The window must exist before WinAsyncRead because its handle is passed in. If that call
		/// returns a negative code, the constructor throws before the aimer duration is saved, and
		/// OldAimerValue stays 0.
		/// </summary>
		private void SigCapInit()
		{
			wndProc = new SigCapWndProc(this);
			handleWnd = wndProc.Hwnd;
			hResult = ITCIMAGER_WinAsyncRead(wndProc.Hwnd, 4, true);
			
			// The saved value is written back only by Dispose(true).
			ITCGetAimerDuration(ref OldAimerValue);
			ITCSetAimerDuration(0);
			ITCSetLightMode(0);
		}
		#endregion

	
		#region ImagerSigCapSDK_CS.SignatureCapture.Constants
		// Message defines
		private const Int32 ITC_MSG_SIGNATURECAPTURE_READY = 1025; // Signature capture ready message
		private const Int32 ITC_MSG_SIGNATURECAPTURE_FAILED = 1026; // Signature capture failed message

		private const Int32 ITC_MSG_CAPTURE_ON_TRIGGER = 1027;  // Signature capture on trigger message
		private const Int32 ITC_MSG_CANCEL_SIGCAP = 1028;  // Cancel signature capture message
		#endregion

		#region ImagerSigCapSDK_CS.SignatureCapture.Properties
		/// <summary>
		/// This holds a copy of the window handle for StopAsync and SetUseScanTrigger.
		/// </summary>
		private IntPtr handleWnd = new System.IntPtr();

		private string message = "";

		#region ImagerSigCapSDK_CS.SignatureCapture.Properties.SigCapWndProc

		private SigCapWndProc wndProc;

		#endregion      
		#region ImagerSigCapSDK_CS.SignatureCapture.Properties.SigCapFname
		/// <summary>
		/// The success event reports this value, so it is set before each capture starts.
		/// </summary>
		private string SigCapFname = "";
		#endregion      
		#region ImagerSigCapSDK_CS.SignatureCapture.Properties.OldAimerValue
		// default aimer duration to restore to close.
		private Int32 OldAimerValue = 0;
		#endregion      
		// target resolution choice here :
		public Int32 AspectRatio = 2;  // 0 = whatever is spec'ed in width/height
		// 1 = native ratio
		// 2 = full size image, rect same as sensor
		// 3 = short side is 320 scaled to match ratio
		// 4 = long side is 320 scaled to match ratio
		public Int32 Width = 400;        // aim for this, unless told NOT to use
		public Int32 Height = 400;       // aim for this, unless told NOT to use
		public Int32 XOffset = 0;        // if >0 then Define Window !
		public Int32 YOffset = 0;        // if >0 then Define Window !
		public Int32 ImageResolution = 8; // target #bits per pixel


		/// <summary>
		/// These are set only by DoSigCaptureOnTrigger and read by the window procedure when the
		/// trigger message arrives.
		/// </summary>
		private string OnTriggerFname;
		private Int32 OnTriggerFileType;
		#endregion

		#region ImagerSigCapSDK_CS.SignatureCapture.Class.New
		public SignatureCapture()
		{
			SigCapInit();
		}
		/// <summary>
		/// This runs the full disposing path and then suppresses finalization, because the native
		/// cleanup has already been done.
		/// </summary>
		public void Dispose()
		{
			// this must be published
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Native cleanup happens only when disposing is true. If StopAsync returns a negative
		/// code, the hResult setter throws and base.Dispose is not reached.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// called by both dispose() and finalize()
			if (disposing)
			{
				ITCSetAimerDuration(OldAimerValue);
				hResult = ITCIMAGER_StopAsync(handleWnd, true);
			}

			base.Dispose(disposing);
		}
		#endregion

		#region ImagerSigCapSDK_CS.SignatureCapture.Class.DoSigCapture
		/// <summary>
		/// This starts a capture at once with the current field values. With the defaults that
		/// means aspect mode 2, 400 by 400, offsets 0 and 8 bits per pixel. Fname is stored first
		/// so the ready event can report it.
		/// </summary>
		public void DoSigCapture(string Fname, Imager.FileModeType FileType)
		{
			SigCapFname = Fname;
			KickOffSigCapEvent(Fname, (Int32)FileType,
				AspectRatio, Width, Height, XOffset, YOffset, ImageResolution);
		}
		#endregion

		#region ImagerSigCapSDK_CS.SignatureCapture.Class.DoSigCaptureOnTrigger
		/// <summary>
		/// Nothing is captured here. The name and type are kept for the trigger message, which
		/// starts the capture later.
		/// </summary>
		public void DoSigCaptureOnTrigger(string Fname, Imager.FileModeType FileType)
		{
			SigCapFname = Fname;
			OnTriggerFname = Fname;
			OnTriggerFileType = (Int32)FileType;

			SetUseScanTrigger(handleWnd, true);
		}
		#endregion

		#region ImagerSigCapSDK_CS.SignatureCapture.Class.CancelSignatureCapture
		/// <summary>
		/// This calls the native cancel directly, without going through the window.
		/// </summary>
		public void CancelSignatureCapture()
		{
			ITCIMAGER_CancelSigCap();
		}

		#endregion

		#region ImagerSigCapSDK_CS.SignatureCapture.Class.RestoreTrigger
		/// <summary>
		/// This only turns trigger use off. The stored name and type remain, so arming again needs
		/// another DoSigCaptureOnTrigger call.
		/// </summary>
		public void RestoreTrigger()
		{
			SetUseScanTrigger(handleWnd, false);
		}
		#endregion
	}
}
