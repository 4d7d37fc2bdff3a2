using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.WindowsCE.Forms;

namespace Intermec.DataCollection.RFID {
    /// <summary>
    ///Class CenterTrigger
    /// <para>Sets up Windows Message Handler (MessageWindow) to trap custom Center-Trigger messages from native code,</para>
    /// <para>and communicates with "BRITrigger.DLL" native code to establish callback hooks so custom C-T messages 
    /// may be generated properly while BRI messages are blocked by C# Compact Framework.</para>
    /// <para><see cref="MessageWindow"/></para>
    /// </summary>
    internal class CenterTrigger : IDisposable {
        //  Special Message Handling for Center-Trigger Messages
        #region Center-Trigger WM_USER-Messages
        private const int WM_TRIGGER_PULL_RECEIVED = (0x0400 + 3);        // WM_YANZIAPP+3 (0x0400 = WM_USER)
        /// <summary>
        /// These values must match the message numbers the native code posts. Pull is 0x0403 and
        /// release is 0x0404.
        /// </summary>
        private const int WM_TRIGGER_RELEASE_RECEIVED = (0x0400 + 4);     // WM_YANZIAPP+4
        private const int WM_TRIGGER_THREAD_ENTRY = (0x0400 + 5);         // WM_YANZIAPP+5
        private const int WM_TRIGGER_THREAD_STARTUP = (0x0400 + 6);       // WM_YANZIAPP+6
        private const int WM_TRIGGER_THREAD_TERMINATE = (0x0400 + 7);     // WM_YANZIAPP+7
        #endregion
        private const int WM_RESUME_NOTIFICATION = (0x0400 + 8);          // WM_YANZIAPP+8

        [DllImport("BRITrigger.DLL")]       // Load from BRITrigger.DLL
        internal static extern void SetScanTriggerForBRI(IntPtr hWnd, bool OnOff);
        private IntPtr handleWnd = IntPtr.Zero;

        CenterTrigger_WndProc wndProc = null;
        BasicBRIReader BRIParent = null;

        // Flags
        internal bool fScanTriggerThreadAlive = false;		// Thread alive (communications with CE UI-process checked out)
        internal bool fScanTriggerThreadEnabled = false;    // Process wants this True
        #region CenterTrigger() Constructor
		/// <summary>Constructor: CenterTrigger</summary>
        public CenterTrigger(BasicBRIReader Owner) {
			BRIParent = Owner;
			// Define and create the Message Handler
			wndProc = new CenterTrigger_WndProc(this);
			// The native code sends all trigger and thread messages to this handle, so it must
			// exist before SetScanTriggerForBRI is called.
			handleWnd = wndProc.Hwnd;

			// Signal-up to enable the Thread
			try {
				// Set before the native call, so the flag already says the thread is wanted when
				// its messages arrive.
				fScanTriggerThreadEnabled = true;
				SetScanTriggerForBRI(handleWnd, true);		// true == Setup Windows Message
			}
			catch (Exception ex) {
                CFConsole.WriteLine(string.Format("CenterTrigger Excptn: {0}", ex.Message.ToString()));
				throw ex;
			}
        }
        #endregion

        #region TEST: abort the CenterTrigger Thread (not sanctioned)
        /// <summary>TEST: Force termination of native thread.
        /// WARNING: should only be used for testing.
        /// <para>The native code in BRITrigger.DLL should properly handle terminations.</para>
        /// </summary>
		[Conditional("DEBUG")]
		internal void TestForcedTerminateOfNativeCenterTriggerThread() {
			CFConsole.WriteLine("####### FORCED TERMINATE of native Center-Trigger thread #######");
			// The flag stays true on purpose, so the forced shutdown goes through the restore path
			// in WndProc.
			fScanTriggerThreadEnabled = true;
			SetScanTriggerForBRI(handleWnd, false);		// Native code should terminate the thread.
		}
        #endregion

        #region Dispose() deconstructor (with Finalize()
        /// <summary>Destructor (Finalizer): ~CenterTrigger</summary>
		~CenterTrigger() {
			// Finalizer calls Dispose()
			Dispose();
		}

		//Implement IDisposable.
        /// <summary>Dispose() method releases the native Center-Trigger hook.</summary>
		public void Dispose() {
			// Dispose of Unmanaged resources
			Dispose(true);
			// The hook is already released, so the finalizer has nothing left to do.
			GC.SuppressFinalize(this);
		}

		// Dispose(bool disposing) releases the native Center-Trigger hook
		// once; later calls do nothing.
		// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing) {

			// Check to see if Dispose has already been called.
			if (handleWnd != IntPtr.Zero) {
				try {
                    CFConsole.WriteLine("# Dispose: TERMINATING native Center-Trigger thread.");
					// This must come before the off call. Otherwise the resulting TERMINATE
					// message would restart the thread.
					fScanTriggerThreadEnabled = false;
					SetScanTriggerForBRI(handleWnd, false);
					// A zero handle marks this object as disposed. If the native call throws, the
					// handle stays set and a later Dispose tries again.
					handleWnd = IntPtr.Zero;
				}
				catch {
				}
			}
		}
        #endregion

        #region CenterTrigger_WndProc class (MessageWindow)
        /// <summary>
        /// Class CenterTrigger_WndProc handles Center-Trigger messages from the native code.
        /// <para><see cref="MessageWindow"/></para>
        /// </summary>
        internal class CenterTrigger_WndProc : MessageWindow {
			CenterTrigger _CenterTrigger = null;	// Link back to this CenterTrigger instance

			#region CenterTrigger_WndProc() message-window constructor
            /// <summary>Constructor: CenterTrigger_WndProc() is the message-window for center-trigger events.
            /// <para><see cref="MessageWindow"/></para>
            /// </summary>
            public CenterTrigger_WndProc(CenterTrigger Parent) {
				_CenterTrigger = Parent;
			}
			#endregion

			#region CenterTrigger_WndProc.WndProc() is the overridden message handler
            /// <summary>Method CenterTrigger_WndProc.WndProc is the MessageWindow (WndProc) Message Handler.
            /// </summary>
            /// <param name="m">Microsoft.WindowsCE.Forms.Message m</param>
            /// <remarks>
            /// <para>This Special Message Handler uses our Message defs.</para>
            /// </remarks>
            protected override void WndProc(ref Message m) {
                // Microsoft.WindowsCE.Forms.Message
				switch (m.Msg) {
				    case WM_TRIGGER_PULL_RECEIVED: // Pull the Trigger
                        CFConsole.WriteLine("# Center-Trigger PULL Detected");
                        // If no read processor is attached, the trigger event is dropped.
                        if (_CenterTrigger.BRIParent.readProcessor != null)
                            _CenterTrigger.BRIParent.readProcessor.processEvent(true);
                        break;
				    case WM_TRIGGER_RELEASE_RECEIVED: // Release the Trigger
                        CFConsole.WriteLine("# Center-Trigger RELEASE Detected");
                        if (_CenterTrigger.BRIParent.readProcessor != null)
                            _CenterTrigger.BRIParent.readProcessor.processEvent(false);
                        break;
				    case WM_TRIGGER_THREAD_ENTRY: // Native code is sending-up notification for our 1st message
                        CFConsole.WriteLine("# Native Center-Trigger thread STARTED.");
						break;
                    case WM_TRIGGER_THREAD_STARTUP: // Native code has received notification for our 1st message
						_CenterTrigger.fScanTriggerThreadAlive = true; // Set the "is alive" flag.
                        CFConsole.WriteLine("# Native Center-Trigger thread ALIVE.");
						break;
                    case WM_TRIGGER_THREAD_TERMINATE: // Native code thread is off and going down.
						try {
							// Restore the Center Trigger Thread if this process wants that
							CFConsole.WriteLine("# Center-Trigger native thread TERMINATED.");
							// Dispose clears this flag before it turns the hook off, so the
							// TERMINATE that follows a dispose is not treated as a failure.
							if (_CenterTrigger.fScanTriggerThreadEnabled) {
                                // Only a thread that reached STARTUP is restored. A thread that
                                // dies before confirming is left down.
                                if (_CenterTrigger.fScanTriggerThreadAlive) {
									CFConsole.WriteLine("# RESTORING Center-Trigger native thread.");
	    							// Cleared before the restart, so another TERMINATE that
	    							// arrives before the new thread reports STARTUP does not start
	    							// a second restart.
	    							_CenterTrigger.fScanTriggerThreadAlive = false; // reset...
									// Restart by switching the hook off, waiting 500 ms, then
									// switching it on again. The Sleep blocks this window's
									// message thread, so trigger messages wait until it returns.
									SetScanTriggerForBRI(_CenterTrigger.handleWnd, false);
									System.Threading.Thread.Sleep(500);
									SetScanTriggerForBRI(_CenterTrigger.handleWnd, true);
								}
							}			// else: our process has Disposed prior to this same thread-down
						}
						catch (Exception ex) {
                            CFConsole.WriteLine(string.Format("# Center-Trigger restore attempt gen'd excptn: {0}",
                                ex.Message.ToString()));
						}
						break;
                    // This message is consumed here and never reaches the base handler.
                    case WM_RESUME_NOTIFICATION: // 1032 == WM_RESUME_NOTIFICATION
                        break;
				    default:
					    // All other messages get the default MessageWindow handling.
					    base.WndProc(ref m);
					    break;
				}
			}
			#endregion
		}
		#endregion
    }	// End CenterTrigger class
}
