namespace Intermec.DataCollection
{
    using System;
    using System.Text;

    /// <summary>
    /// The part of the BarcodeReader that turns the scanner library's window messages into
    /// events: WM_SCANNERDATA, WM_SCANNERCANCELED and WM_SCANNERNOTIFY.
    /// </summary>
    public partial class BarcodeReader
    {
        /// <summary>
        /// WM_SCANNERDATA: fetches the barcode into BCDataBuffer and raises BarcodeRead when its
        /// symbology is in SymbologyMask, where symbology n has the mask bit 1 &lt;&lt; (n - 1).
        /// </summary>
        internal unsafe void SendScanGetData(IntPtr wParam)
        {
            int bytes, symbology, dataType, hDevice;
            ITCScanWrapper.GetScannedDataValues2(wndProc.Hwnd, &bytes, &symbology, &dataType, BCDataBuffer, &hDevice);
            BCBytesInBuffer = (uint)bytes;
            BCSymbology = (uint)symbology;
            BCDataType = (uint)dataType;
            if (symbology < 1 || symbology > 32 || (_SymbologyMask & (1 << (symbology - 1))) == 0)
                return;
            int index = GetDeviceIndex(hDevice);
            if (BarcodeReadEvent != null)
                BarcodeReadEvent(this, new BarcodeReadEventArgs(BCDataBuffer, bytes, symbology, dataType, index >= 0 ? Devices[index] : null));
        }

        /// <summary>
        /// WM_SCANNERCANCELED: takes the totals of discarded messages and bytes and raises
        /// BarcodeReadCanceled.
        /// </summary>
        internal unsafe void SendScanCanceledData()
        {
            int bytes, messages;
            ITCScanWrapper.GetCanceledDataValues(_comHandle, &bytes, &messages);
            BCTotalDiscardedMessages = messages;
            BCTotalDiscardedBytes = bytes;
            if (BarcodeReadCancelEvent != null)
                BarcodeReadCancelEvent(this, new BarcodeReadCancelEventArgs(messages, bytes));
        }

        /// <summary>
        /// WM_SCANNERNOTIFY: keeps Devices up to date with the device that was added, removed or
        /// changed its port state, and raises ScannerNotify.
        /// </summary>
        internal unsafe void SendScanNotificationData(IntPtr wParam)
        {
            int groupEvent, portState, hDevice, portID;
            StringBuilder friendlyName = new StringBuilder(256);
            StringBuilder deviceType = new StringBuilder(256);
            StringBuilder portName = new StringBuilder(256);
            ITCScanWrapper.GetNotificationValues((IntPtr)_comHandle, &groupEvent, &portState, &hDevice, &portID, friendlyName, deviceType, portName);
            int index = GetDeviceIndex(hDevice);
            Device device = index >= 0 ? Devices[index]
                : new Device(_comHandle, hDevice, portID, friendlyName.ToString(), deviceType.ToString(), portName.ToString());
            if (groupEvent == (int)NotifyGroupEvent.DeviceAdded && index < 0)
            {
                Device[] devices = new Device[DeviceCount + 1];
                if (DeviceCount > 0) Array.Copy(Devices, devices, DeviceCount);
                devices[DeviceCount++] = device;
                Devices = devices;
            }
            else if (groupEvent == (int)NotifyGroupEvent.DeviceRemoved && index >= 0)
            {
                Device[] devices = new Device[DeviceCount - 1];
                Array.Copy(Devices, devices, index);
                Array.Copy(Devices, index + 1, devices, index, DeviceCount - index - 1);
                DeviceCount--;
                Devices = devices;
                device._Online = false;
            }
            else if (groupEvent == (int)NotifyGroupEvent.DevicePortStateChange)
            {
                device._Online = portState == (int)NotifyPortState.DeviceEnabled;
            }
            if (ScannerNotifyEvent != null)
                ScannerNotifyEvent(this, new ScannerNotifyEventArgs(groupEvent, portState, device));
        }
    }
}
