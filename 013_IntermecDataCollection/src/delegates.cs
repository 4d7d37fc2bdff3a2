/*
 * Declares handler signatures for barcode read, read cancel, scanner notification and signature
 * capture events, each taking the sender plus an event-specific argument object.
 */
using System;

namespace Intermec.DataCollection
{
    public delegate void BarcodeReadCancelEventHandler(object sender, BarcodeReadCancelEventArgs bce);
    public delegate void BarcodeReadEventHandler(object sender, BarcodeReadEventArgs bre);
    /// <summary>
    /// Object here is System.Object through the using directive, so this matches the object-based
    /// signatures.
    /// </summary>
    public delegate void FailedSigcapEventHandler(Object sender, FailedSignatureCaptureEventArgs sce);
    public delegate void ScannerNotifyEventHandler(object sender, ScannerNotifyEventArgs sne);
    public delegate void Sigcap2CaptureEventHandler(object sender, CaptureEventArgs CaptureEventArgs); 
    public delegate void Sigcap2DirectionEventHandler(object sender, DirectionEventArgs DirectionEventArgs);
    public delegate void SigcapEventHandler(Object sender, SignatureCaptureEventArgs sce);
}
