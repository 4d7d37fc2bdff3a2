/*
 * Wraps the native imager library's signature capture in a managed component. Construction creates
 * a hidden message window and starts an asynchronous signature read tied to that window's handle.
 * The native side then reports back by sending window messages to that window. SigCapWndProc turns
 * those messages into the SigcapRead and FailedSigcapRead events, or into a new capture request
 * built from the trigger settings and the public geometry fields. Every native status stored by
 * the class goes through the hResult property, which throws SignatureCaptureException for negative
 * codes, so both the constructor and Dispose can throw.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.WindowsCE.Forms;

namespace Intermec.DataCollection 
{
    /// <summary>
    /// Signature Capture  class
    /// </summary>
    public  class SignatureCapture : System.ComponentModel.Component
    {
        /// <summary>
        /// Delegate list behind SigcapRead. SigCapWndProc reads this field directly and invokes it
        /// when a WM_SIGCAPREAD message arrives.
        /// </summary>
        private SigcapEventHandler f;
        /// <summary>
        /// The add and remove accessors combine and remove delegates while holding the instance
        /// lock (MethodImplOptions.Synchronized), so subscriptions from several threads cannot
        /// overwrite each other. FailedSigcapRead below uses the same pattern.
        /// </summary>
        public event SigcapEventHandler SigcapRead {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                f = (SigcapEventHandler)System.Delegate.Combine(f, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                f = (SigcapEventHandler)System.Delegate.Remove(f, value);
            }
        }
        
        /// <summary>
        /// Delegate list behind FailedSigcapRead, invoked by SigCapWndProc when a
        /// WM_FAILEDSIGCAPREAD message arrives.
        /// </summary>
        private FailedSigcapEventHandler g;
        public event FailedSigcapEventHandler FailedSigcapRead {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                g = (FailedSigcapEventHandler)System.Delegate.Combine(g, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                g = (FailedSigcapEventHandler)System.Delegate.Remove(g, value);
            }
        }
        /// <summary>
        /// Handle of the message window, cached in SigCapInit. The trigger and stop calls pass this
        /// handle instead of going through wndProc.
        /// </summary>
        private IntPtr handleWnd;
        
        
        private int _lasthResult = 0;
        /// <summary>
        /// Every native status the class keeps passes through this setter. Zero or positive values
        /// are only stored. A negative value is mapped to a text and thrown, so the assignment
        /// records the code and aborts the caller. For example, -15 yields "Only one Signature
        /// capture client allowed". An unlisted -20 falls to the default text, which ends in
        /// FFFFFFEC because ToString("X") prints the two's-complement bits of a negative int.
        /// </summary>
        protected int hResult
        {
            get { return _lasthResult; }
            set
            {
                _lasthResult = value;
                if (_lasthResult < 0)
                {
                    switch (_lasthResult)
                    {
                        case (int)ISignCapReturnValues.ITCSIGCAP_WINDOWSERROR:
                            message = "Unable to open Imager control";
                            break;
                        case (int)ISignCapReturnValues.ITCSIGCAP_OUTOFMEMORY_RAM:
                            message = "Not enough memory for ram transportbuffer";
                            break;
                        case (int)ISignCapReturnValues.ITCSIGCAP_OUTOFMEMORY_IMAGE:
                            message = "Not enough memory for Imagebuffer";
                            break;
                        case (int)ISignCapReturnValues.ITCSIGCAP_IMAGETHREAD_FAILURE:
                            message = "Unable to start image thread";
                            break;
                        case (int)ISignCapReturnValues.ITCSIGCAP_SIGCAPTHREAD_FAILURE:
                            message = "Unable to start sigcap thread";
                            break;
                        case (int)ISignCapReturnValues.ITCSIGCAP_ONLYONECLIENTCANREAD:
                            message = "Only one Signature capture client allowed";
                            break;
                        default:
                            message = "Exception in Signature Capture COM wrapper hResult " + _lasthResult.ToString("X");
                            break;
                    }
                    // The code is already in _lasthResult when this throws, so the getter still
                    // returns the failing value afterwards.
                    throw new SignatureCaptureException(_lasthResult, message);
                }
            }
        }

        /// <summary>
        /// Status values named for the signature capture calls: success is 1 and each listed
        /// failure is negative, which is the condition the hResult setter tests.
        /// </summary>
        private enum ISignCapReturnValues : int
        {
            ITCSIGCAP_SUCCESS = (1),
            ITCSIGCAP_WINDOWSERROR = (-10),
            ITCSIGCAP_OUTOFMEMORY_RAM = (-11),
            ITCSIGCAP_OUTOFMEMORY_IMAGE = (-12),
            ITCSIGCAP_IMAGETHREAD_FAILURE = (-13),
            ITCSIGCAP_SIGCAPTHREAD_FAILURE = (-14),
            ITCSIGCAP_ONLYONECLIENTCANREAD = (-15)
        }

        #region imported methods
        /// <summary>
        /// Starts an asynchronous read whose results are sent to hWnd. SigCapInit calls it with
        /// Sigcap set to true.
        /// </summary>
        [DllImport("ITCImager.DLL", EntryPoint = "ITCIMAGER_WinAsyncRead")]
        internal extern static int ITCIMAGER_WinAsyncRead(IntPtr hWnd, int PicSize, Boolean Sigcap);

        /// <summary>
        /// Stops the read that ITCIMAGER_WinAsyncRead started for the same window. Dispose routes
        /// its result through hResult.
        /// </summary>
        [DllImport("ITCImager.DLL", EntryPoint = "ITCIMAGER_StopAsync")]
        internal extern static int ITCIMAGER_StopAsync(IntPtr hWnd, Boolean bSigCap);

        [DllImport("ITCImager.DLL", EntryPoint = "RequestPicture")]
        internal extern static void RequestPicture(IntPtr hWnd, string FilePath, int Res, int filetype);

        [DllImport("ITCImager.DLL", EntryPoint = "SetVideoRunning")]
        internal extern static void SetVideoRunning(IntPtr hWnd, Boolean OnOff);

        [DllImport("ITCImager.DLL", EntryPoint = "SetHistogramCorr")]
        internal extern static void SetHistogramCorr(IntPtr hWnd, Boolean OnOff);

        [DllImport("ITCImager.DLL", EntryPoint = "SetPicReadyEvent")]
        internal extern static void SetPicReadyEvent(IntPtr hWnd);

        [DllImport("ITCImager.DLL", EntryPoint = "SetFlipPicture")]
        internal extern static void SetFlipPicture(IntPtr hWnd, Boolean OnOff);

        [DllImport("ITCImager.DLL", EntryPoint = "SetMirrorPicture")]
        internal extern static void SetMirrorPicture(IntPtr hWnd, Boolean OnOff);

        [DllImport("ITCImager.DLL", EntryPoint = "SetBrightness")]
        internal extern static void SetBrightness(IntPtr hWnd, int Value);

        [DllImport("ITCImager.DLL", EntryPoint = "ITCSetIllumOn")]
        internal extern static bool ITCSetIllumOn(Boolean OnOff);

        [DllImport("ITCImager.DLL", EntryPoint = "ITCSetAimerOn")]
        internal extern static bool ITCSetAimerOn(Boolean OnOff);

        [DllImport("ITCImager.DLL", EntryPoint = "ITCSetLightMode")]
        internal extern static bool ITCSetLightMode(int LightMode);

        [DllImport("ITCImager.DLL", EntryPoint = "GetImageBuffer")]
        unsafe internal extern static void GetImageBuffer(void* pDataBuffer, int len);

        [DllImport("ITCImager.DLL", EntryPoint = "ITCSetAimerDuration")]
        internal extern static void ITCSetAimerDuration(int iDuration);

        [DllImport("ITCImager.DLL", EntryPoint = "ITCGetAimerDuration")]
        internal extern static void ITCGetAimerDuration(ref int iDuration);

        /// <summary>
        /// Turns scan-trigger use on or off for this window. DoSigCaptureOnTrigger enables it and
        /// RestoreTrigger disables it.
        /// </summary>
        [DllImport("ITCImager.DLL", EntryPoint = "SetUseScanTrigger")]
        internal extern static void SetUseScanTrigger(IntPtr hWnd, bool OnOff);
        #endregion

        /// <summary>
        /// Called by CancelSignatureCapture and also by the window procedure when
        /// WM_MESSAGETORELEASESEMPHORE arrives.
        /// </summary>
        [DllImport("ITCImager.DLL", EntryPoint = "ITCIMAGER_CancelSigCap")]
        internal extern static void ITCIMAGER_CancelSigCap();

        [DllImport("ITCImager.DLL", EntryPoint = "DoSigCapture")]
        internal extern static void DoSigCapture(IntPtr hWnd);

        /// <summary>
        /// Requests a capture into Fname with the given format and geometry. DoSigCapture calls it
        /// directly, and the window procedure calls it when WM_SENDMESSAGE arrives.
        /// </summary>
        [DllImport("ITCImager.DLL", EntryPoint = "KickOffSigCapEvent")]
        internal extern static void KickOffSigCapEvent(string Fname, int FileType, int AspectRatio, int Width, int Height, int XOffset, int YOffset, int ImageResolution);

        /// <summary>
        /// Hidden window whose procedure receives the native notifications. It keeps a reference to
        /// its owner so it can reach the owner's private delegates and trigger settings.
        /// </summary>
        internal class SigCapWndProc : MessageWindow
        {
            /// <summary>
            /// Private message numbers just above WM_USER. Each one selects one branch in WndProc.
            /// </summary>
            private const int WM_SIGCAPREAD = 0x0401;
            private const int WM_FAILEDSIGCAPREAD = 0x0402;
            private const int WM_SENDMESSAGE = 0x0403;
            private const int WM_MESSAGETORELEASESEMPHORE = 0x0404;

            private SignatureCapture _SignatureCapture = null;
            public SigCapWndProc(SignatureCapture Parent)
            {
                _SignatureCapture = Parent;
            }

            /// <summary>
            /// Runs on the thread that owns the message window, so event handlers run on that
            /// thread. Every message, handled or not, is passed on to base.WndProc afterwards.
            /// </summary>
            protected override void WndProc(ref Microsoft.WindowsCE.Forms.Message m)
            {
                switch (m.Msg)
                {
                    case WM_SIGCAPREAD:
                        // Handlers receive this window object as sender, not the SignatureCapture.
                        // The file name they get is whatever SigCapFname holds when the message
                        // arrives, which is the last name given to DoSigCapture or
                        // DoSigCaptureOnTrigger.
                        if (_SignatureCapture.f != null)
                        {
                            SignatureCaptureEventArgs e = new SignatureCaptureEventArgs(_SignatureCapture.SigCapFname);
                            _SignatureCapture.f(this, e);
                        }
                        break;
                    
                    case WM_FAILEDSIGCAPREAD:
                        if (_SignatureCapture.g != null)
                        {
                            FailedSignatureCaptureEventArgs e = new FailedSignatureCaptureEventArgs();
                            _SignatureCapture.g(this, e);
                        }
                        break;

                    case WM_SENDMESSAGE:
                        // A trigger-driven capture. It uses the name and file type saved by
                        // DoSigCaptureOnTrigger plus the public geometry fields as they stand now,
                        // so changes to those fields apply to the next trigger.
                        SignatureCapture.KickOffSigCapEvent(_SignatureCapture.OnTriggerFname, _SignatureCapture.OnTriggerFileType, _SignatureCapture.AspectRatio, _SignatureCapture.Width , _SignatureCapture.Height, _SignatureCapture.XOffset, _SignatureCapture.YOffset, _SignatureCapture.ImageResolution);
                        break;
                    case WM_MESSAGETORELEASESEMPHORE:
                        ITCIMAGER_CancelSigCap();
                        break;
                }

                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Created in SigCapInit and held here so the window object stays reachable while the
        /// component is alive.
        /// </summary>
        SigCapWndProc wndProc = null;

        /// <summary>
        /// File name reported to SigcapRead handlers. Each capture request overwrites it.
        /// </summary>
        private string SigCapFname;
        private string message;

        /// <summary>
        /// Geometry and resolution passed unchanged to KickOffSigCapEvent by both capture paths.
        /// They stay zero until the caller sets them.
        /// </summary>
        public int AspectRatio;
        public int Width;
        public int Height;
        public int XOffset;
        public int YOffset;
        public int ImageResolution;
        /// <summary>
        /// Saved by DoSigCaptureOnTrigger and read by the window procedure when WM_SENDMESSAGE
        /// arrives.
        /// </summary>
        private string OnTriggerFname;
        private int OnTriggerFileType;

        /// <summary>
        /// Initialization method
        /// Creates the MessageWindow and beings PictureCapture
        /// </summary>
        private void SigCapInit()
        {
            // The window must exist before the read starts, because its handle is where results
            // are sent.
            wndProc = new SigCapWndProc(this);
            // The handle is cached for the later trigger and stop calls. The async read that
            // follows goes through hResult, so a negative status such as -15 (another client is
            // already reading) makes construction throw.
            handleWnd = wndProc.Hwnd;
            // Create window handle

            // Start SigCap via AsyncRead of Picture
            hResult = ITCIMAGER_WinAsyncRead(wndProc.Hwnd, 4, true);//Awlays sigcap now
        }

         
        /// <summary>
        /// Constructing the component immediately claims the imager for signature capture. Any
        /// failure surfaces here as SignatureCaptureException.
        /// </summary>
        public SignatureCapture()
        {
            SigCapInit();
        }
       /// <summary>
       /// Request to do SignatureCapture
       /// </summary>
       /// <param name="Fname">filename</param>
       /// <param name="FileType">FileModeType from Imager</param>
        public void DoSigCapture(string Fname, Imager.FileModeType FileType)
        {
            // Stored first so the SigcapRead handler fired later on WM_SIGCAPREAD reports this
            // name.
            SigCapFname = Fname;
            // Uses the current AspectRatio, Width, Height, offsets and ImageResolution. The result
            // arrives later as a window message, not as a return value of this call.
            KickOffSigCapEvent(Fname, (int)FileType, AspectRatio, Width, Height, XOffset, YOffset, ImageResolution); 
           
        }

        /// <summary>
        /// Sets up SigCapture to recognize a scan trigger
        /// </summary>
        /// <param name="Fname">filename </param>
        /// <param name="FileType">FileModeType from Imager</param>
        public void DoSigCaptureOnTrigger(string Fname, Imager.FileModeType FileType)
        {
            // No capture happens here. The name and type are stored and the scan trigger is
            // enabled, and the actual request is made from WndProc when WM_SENDMESSAGE arrives.
            SigCapFname = Fname;
            OnTriggerFname = Fname;
            OnTriggerFileType = (int)FileType;
            SetUseScanTrigger(handleWnd, true);
        }

        /// <summary>
        /// Releases CaptureSignature Constructor so that another application can use it.
        /// </summary>
        public void CancelSignatureCapture()
        {
            // This call does not stop the async read; that happens only in Dispose through
            // ITCIMAGER_StopAsync.
            ITCIMAGER_CancelSigCap(); 
        }

        /// <summary>
        /// Restore original trigger to function.
        /// </summary>
        public void RestoreTrigger()
        {
            // Reverses the SetUseScanTrigger(true) from DoSigCaptureOnTrigger for the same window
            // handle.
            SetUseScanTrigger(handleWnd, false);
        }
#region IDisposable Pattern
        /// <summary>
        /// IDisposable pattern
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Only an explicit dispose stops the async read; the finalizer path skips the native
            // call. The result goes through hResult, so a negative stop status throws before
            // base.Dispose runs.
            if (disposing)
            {
                hResult = ITCIMAGER_StopAsync(handleWnd, true);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// IDisposable pattern
        /// </summary>
        public void Dispose()
        {
            // GC.SuppressFinalize keeps the finalizer from calling Dispose(false) again once
            // cleanup has run.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
#endregion IDisposable Pattern

    }
}
