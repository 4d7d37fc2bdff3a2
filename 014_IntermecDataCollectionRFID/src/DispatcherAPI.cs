using System;
using System.Text;
using System.Runtime.InteropServices;


namespace Intermec.DataCollection.RFID
{
    /// <summary>
    /// Unmanaged IT500 queue API for message based events
    /// </summary>
    class DispatcherAPI
    {
        /// <summary>
        /// Returns true when a message was copied into destination. size is the buffer capacity in
        /// characters.
        /// </summary>
        [DllImport("ITCRFID.dll", CharSet = CharSet.Unicode)]
        internal static extern bool DispatcherGetData(
            IntPtr pHandle,//Pointer to instance created by ITCRFID_InstanceCreate
            out Reader.DispatchType DispType,
            out Reader.DispatchSubSystem SusSystem,
            out int ErrorValue,
            StringBuilder destination, //Received Data. Encoded data followed by String value
            int size  //size of string destination
            );

        /// <summary>
        /// The native side notifies the given window handle as soon as there is data available to
        /// process.
        /// </summary>
        [DllImport("ITCRFID.dll", CharSet = CharSet.Unicode)]
        internal static extern void StartDispatcher(
            IntPtr pHandle, //Pointer to instance created by ITCRFID_InstanceCreate
            IntPtr WindowHandle //Handle of window that will be notified as soon as there is data available to process
            );

        /// <summary>
        /// After this call the handle is no longer polled by MessageDispatcher.
        /// </summary>
        [DllImport("ITCRFID.dll", CharSet = CharSet.Unicode)]
        internal static extern void StopDispatcher(
            IntPtr pHandle
            );

        /// <summary>
        /// Waits for data and returns the queue position in queuePointer. That value is passed on
        /// to Dispatcher_CF_GetData and Dispatcher_CF_NotifyWindow.
        /// </summary>
        [DllImport("ITCRFID.dll", CharSet = CharSet.Unicode)]
        internal static extern bool Dispatcher_CF_WaitForData(
            IntPtr pHandle,
            out int queuePointer
            );

        /// <summary>
        /// Reads the entry at the queue position given by Dispatcher_CF_WaitForData, with the same
        /// outputs as DispatcherGetData.
        /// </summary>
        [DllImport("ITCRFID.dll", CharSet = CharSet.Unicode)]
        internal static extern bool Dispatcher_CF_GetData(
            IntPtr pHandle,
            int QueuePointer,
            out Reader.DispatchType DispType,
            out Reader.DispatchSubSystem SusSystem,
            out int ErrorValue,
            StringBuilder destination, //Received Data. Encoded data followed by String value
            int size  //size of string destination
            );

        /// <summary>
        /// Notifies the window about the queue entry at QueuePointer.
        /// </summary>
        [DllImport("ITCRFID.dll", CharSet = CharSet.Unicode)]
        internal static extern void Dispatcher_CF_NotifyWindow(
            IntPtr pHandle,
            int QueuePointer
            );
        
    }
}
