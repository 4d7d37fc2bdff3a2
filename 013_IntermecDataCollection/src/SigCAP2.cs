/*
 * Wraps a native imager library's signature-capture feature as a Component that raises .NET
 * events. The constructor opens the imager, reads the library version, builds four scenario
 * objects, then creates a hidden message window and hands its handle to the native capture thread.
 * Messages 1057 and 1058 arriving at that window are turned into Capture or Direction events, with
 * file names and label bytes fetched from the native getters. Dispose closes the imager, if the
 * open call existed, and stops the thread.
 */
using System;
using Microsoft.WindowsCE.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace Intermec.DataCollection
{

    #region Event Registration Delegates

    /// <summary>
    /// Capture payload: the generated file name, a one-based scenario number and, when the native
    /// layer returned any, a private copy of the label bytes plus their ASCII text.
    /// </summary>
    public class CaptureEventArgs : EventArgs
    {
        public string Filename;
        public int Scenario;
        public byte[] LabelData;
        public int LabelDataSize;
        public string strDataBuffer;
        
        public CaptureEventArgs(string iFilename, int iscenario)
        {
            Filename = iFilename;
            Scenario = iscenario;
            LabelData = null;
            LabelDataSize = 0;
            strDataBuffer = "";
        }

        /// <summary>
        /// Copies only the first InpBytesInBuffer bytes, so later reuse of the caller's buffer
        /// cannot change LabelData. For example, 5 bytes give a 5-element LabelData and a
        /// 5-character string. For zero or a negative count, LabelData stays null and LabelDataSize
        /// keeps the count as passed.
        /// </summary>
        public CaptureEventArgs(string iFilename, int iscenario, byte[] InpDataBuffer, int InpBytesInBuffer)
        {
            Filename = iFilename;
            Scenario = iscenario;

            LabelDataSize = InpBytesInBuffer;

            if (InpBytesInBuffer > 0)
            {
                // Allocate large enough buffer to hold the barcode data.
                LabelData = new byte[InpBytesInBuffer];

                //Copy the buffer
                Array.Copy(InpDataBuffer, 0, LabelData, 0, InpBytesInBuffer);

                // Turn bytes into UChars into a string
                try
                {
                    // ASCII decoding turns any byte above 127 into '?' rather than failing.
                    strDataBuffer = System.Text.Encoding.ASCII.GetString(InpDataBuffer, 0, InpBytesInBuffer);
                }
                catch
                {
                    strDataBuffer = "";
                }
                 
            }
            else
            {
                strDataBuffer = "";
            }
            
            
        }

    }

    /// <summary>
    /// Decodes a movement bitmask into independent flags: 1 right, 2 left, 4 up, 8 down, 16
    /// forward, 32 backward. For example, 5 sets MoveRight and MoveUp, and several flags may be
    /// true at once.
    /// </summary>
    public class DirectionEventArgs : EventArgs
    {
        public bool MoveUp;
        public bool MoveDown;
        public bool MoveLeft;
        public bool MoveRight;
        public bool MoveForward;
        public bool MoveBackward;

       // iMovement must be bitset to inidcate direction.
        public DirectionEventArgs(int iMovement)
        {
            MoveUp = (iMovement & 4) > 0;
            MoveDown = (iMovement & 8) > 0;
            MoveLeft = (iMovement & 2) > 0;
            MoveRight = (iMovement & 1) > 0;
            MoveForward = (iMovement & 16) > 0;
            MoveBackward = (iMovement & 32) > 0;
        }
    }

    public class SignatureCaptureEventArgs : EventArgs
    {
        public string SigCapFile;

        public SignatureCaptureEventArgs(string inpSigCapFile)
        {
            SigCapFile = inpSigCapFile;
        } 

    }

    /// <summary>
    /// The constructor sets nothing, so SigCapFile stays null.
    /// </summary>
    public class FailedSignatureCaptureEventArgs : EventArgs
    {
        public string SigCapFile;

        public FailedSignatureCaptureEventArgs()
        {

        } 

    }
    /// <summary>
    /// Raised with the internal message window as sender, not the SignatureCapture2 component.
    /// </summary>
    public delegate void Sigcap2CaptureEventHandler(object sender,CaptureEventArgs e);

    public delegate void Sigcap2DirectionEventHandler(object sender, DirectionEventArgs e);

    #endregion 

    public class SignatureCapture2 : Component
    {
        #region External Method Declaration

        /// <summary>
        /// Takes the window that the native thread will send capture and direction messages to.
        /// </summary>
        [DllImport("ITCImager.DLL", EntryPoint = "StartSigCap2Thread")]
            internal static extern int StartSigCap2Thread(IntPtr hWnd); 

        [DllImport("ITCImager.DLL", EntryPoint = "StopSigCap2Thread")]
        internal static extern void StopSigCap2Thread();

        [DllImport("ITCImager.DLL", EntryPoint = "ITCIMAGER_Open")]
            internal static extern int ITCIMAGER_Open();

        [DllImport("ITCImager.DLL", EntryPoint = "ITCIMAGER_Close")]
            internal static extern int ITCIMAGER_Close();


        [DllImport("ITCImager.DLL", EntryPoint = "GetScenarioFileParameters")]
        internal static extern void GetScenarioFileParameters(int scenario,
        StringBuilder GeneratedFilename);

        /// <summary>
        /// Fills the file name and copies label bytes into pScanData, reporting the count through
        /// BytesReturned. The caller sizes both buffers.
        /// </summary>
        [DllImport("ITCImager.DLL", EntryPoint = "GetScenarioSigCapData")]
        internal static extern void GetScenarioSigCapData(int scenario,
                  StringBuilder GeneratedFilename, 
                  byte[] pScanData,  ref int BytesReturned );

        [DllImport("ITCImager.DLL", EntryPoint = "ITCImagerVersion")]
        internal static extern void ITCImagerVersion(ref double fVersion);
        #endregion
        #region EventHandler
  
        /// <summary>
        /// Synchronized accessors lock on the instance, so concurrent subscribe and unsubscribe
        /// calls cannot lose a handler.
        /// </summary>
        public event Sigcap2CaptureEventHandler Capture
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                captureHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                captureHandler -= value;
            }
        }

        public event Sigcap2DirectionEventHandler Direction
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                directionHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                directionHandler -= value;
            }
        }
        #endregion
        #region MemberVar

        private Sigcap2CaptureEventHandler captureHandler;
        private Sigcap2DirectionEventHandler directionHandler;

        /// <summary>
        /// Built with zero-based indexes 0 to 3. Capture events report the same scenario one-based,
        /// as 1 to 4.
        /// </summary>
        public scenario Scenario1;
        public scenario Scenario2;
        public scenario Scenario3;
        public scenario Scenario4;

        /// <summary>
        /// True when ITCIMAGER_Open is not exported by the loaded DLL. Dispose then skips
        /// ITCIMAGER_Close as well.
        /// </summary>
        private bool bPre30dll = false;

        /// <summary>
        /// Filled by the native version call, or left at 0.0 if that call throws. The window
        /// procedure compares it with 3.25 to choose how to fetch capture data.
        /// </summary>
        public double iFeatureVersion = 0.0;
        #endregion
        
        /// <summary>
        /// Order matters: the version must be known before any message is handled, and the window
        /// must exist before its handle is given to the native thread.
        /// </summary>
        public SignatureCapture2()
        {
            // Support V 2.2 applications  ITCIMAGER_Open has been deprecated.
            try
            {
                ITCIMAGER_Open();
            }
            catch (MissingMethodException )
            {
                // Only a missing entry point is tolerated here. Any other failure from the open
                // call propagates out of the constructor.
                bPre30dll = true;
            }
            
            // This call should always work. 
            try
            {
                ITCImagerVersion(ref iFeatureVersion);
            }
            catch
            {
                iFeatureVersion = 0.0;
            }
            
           
            Scenario1 = new scenario(0);
            Scenario2 = new scenario(1);
            Scenario3 = new scenario(2);
            Scenario4 = new scenario(3);

            // Creates the receiving window before starting the thread, so the thread never gets an
            // empty handle.
            wndProc = new SigCapWndProc(this);
            handleWnd = wndProc.Hwnd;
            StartSigCap2Thread( (IntPtr) wndProc.Hwnd);
            
        }

        /// <summary>
        /// Recreates the message window and handle without starting the native thread.
        /// </summary>
        private void SigCapInit()
        {
            wndProc = new SigCapWndProc(this);
            handleWnd = wndProc.Hwnd;
           
        }





        /// <summary>
        /// Hidden window that turns native notifications into events on the owning component. It
        /// reads the owner's private handler fields directly.
        /// </summary>
        internal class SigCapWndProc : MessageWindow
        {
            /// <summary>
            /// A fresh buffer of this size is allocated for each capture message when the version
            /// supports label data.
            /// </summary>
            uint BCDataBufferSize = 2048; // Buffer larger than any linear barcode
            private SignatureCapture2 _SignatureCapture = null;

            public SigCapWndProc(SignatureCapture2 Parent)
            {
                _SignatureCapture = Parent;
            } 
            
            
            
            protected override void WndProc(ref Message m)
            {
             
                switch (m.Msg)
                {
                    // Capture notification: LParam holds the zero-based scenario index. For
                    // example, LParam 2 fetches index 2 and raises Scenario 3. Nothing is fetched
                    // when no handler is attached.
                    case 1057:
                        if (_SignatureCapture.captureHandler != null)
                        {
                            // Create a test string temporarilly to retreive the file name
                            StringBuilder GeneratedFilename = new StringBuilder(128);
                            int BytesInDataBuffer =0;

                            // From 3.25 on, the data-returning call also yields label bytes. Older
                            // libraries supply only the file name, so LabelData stays null.
                            if (_SignatureCapture.iFeatureVersion >= 3.25)
                            {
                                byte[] barbuf = new byte[BCDataBufferSize];

                                GetScenarioSigCapData((int)m.LParam, GeneratedFilename,
                                                   barbuf, ref BytesInDataBuffer);
                            
                                CaptureEventArgs e = new CaptureEventArgs(GeneratedFilename.ToString(),
                                    (int) m.LParam+1,
                                     barbuf, BytesInDataBuffer);
                                // Handlers run synchronously on the window's message thread. An
                                // exception thrown by a handler escapes WndProc.
                                _SignatureCapture.captureHandler(this, e);

                            }
                            else
                            {
                                GetScenarioFileParameters((int)m.LParam, GeneratedFilename);
                                CaptureEventArgs e = new CaptureEventArgs(GeneratedFilename.ToString(),
                                    (int) m.LParam+1);
                                _SignatureCapture.captureHandler(this, e); 
                            }

                        }
                        break;

                    // Direction notification: LParam carries the movement bitmask decoded by
                    // DirectionEventArgs.
                    case 1058:
                        if (_SignatureCapture.directionHandler != null)
                        {
                            DirectionEventArgs e = new DirectionEventArgs((int)m.LParam);
                            _SignatureCapture.directionHandler(this, e);
                        }
                        break;

                }
                // Every message, handled or not, is still passed to the base window procedure.
                base.WndProc(ref m);
            }
        }


        private SigCapWndProc wndProc = null;

        /// <summary>
        /// Setting a negative code records it and throws immediately. Codes -10 to -15 map to fixed
        /// texts, and any other negative value is reported in hex; for example, -16 gives
        /// "FFFFFFF0". Zero or positive values are only stored.
        /// </summary>
        protected int hResult
        {
            get
            {
                return _lasthResult;
            }
            set
            {
                _lasthResult = value;
                if (_lasthResult < 0)
                {
                    switch (_lasthResult)
                    {
                        case -10:
                            message = "Unable to open Imager control";
                            break;
                        case -11:
                            message = "Not enough memory for ram transportbuffer";
                            break;
                        case -12:
                            message = "Not enough memory for Imagebuffer";
                            break;
                        case -13:
                            message = "Unable to start image thread";
                            break;
                        case -14:
                            message = "Unable to start sigcap thread";
                            break;
                        case -15:
                            message = "Only one Signature capture client allowed";
                            break;

                        default:
                            message = "Exception in Signature Capture COM wrapper hResult " + _lasthResult.ToString( "X" );
                            break;
                    }

                    SignatureCaptureException e = new SignatureCaptureException(_lasthResult, message);
                    throw (e);
                }
            }
        }
        private int _lasthResult;

        /// <summary>
        /// Holds the text of the last error chosen by the hResult setter.
        /// </summary>
        private string message;



         
        #region Class Lifetime

        /// <summary>
        /// Native cleanup happens only on explicit disposal, not from a finalizer. The imager is
        /// closed before the capture thread is stopped.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (bPre30dll == false)
                {
                    // Close the imager device;
                    ITCIMAGER_Close();
                }

                StopSigCap2Thread();
            }


            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs the disposing path and tells the GC no finalizer work remains.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        #endregion

        #region Properties and methods

        /// <summary>
        /// Copy of the message window's handle taken when the window is created.
        /// </summary>
        private IntPtr handleWnd;

        #endregion

    } // SignatureCapture2



    /// <summary>
    /// Carries the native status code alongside the mapped message.
    /// </summary>
    public class SignatureCaptureException : Exception
    {
        public int hResult;

        public SignatureCaptureException(int hResult, string Message)
            : base(Message)
        {
            this.hResult = hResult;
        }
    }
}
