namespace Intermec.DataCollection
{
    /// <summary>
    /// A class for holding the handler methods that should be invoked when a barcode message should be dispatched
    /// </summary>
    public delegate void BarcodeReadEventHandler(object sender, BarcodeReadEventArgs bre);

    /// <summary>
    /// A class for holding the handler methods that should be invoked when a no read message has been raised
    /// </summary>
    public delegate void NoBarcodeReadEventHandler(object sender, NoBarcodeReadEventArgs noBre);

    /// <summary>
    /// A class for holding the handler methods that should be invoked when an error has been raised
    /// </summary>
    public delegate void BarcodeReadErrorEventHandler(object sender, BarcodeReadErrorEventArgs breErr);

    /// <summary>
    /// A class for holding the handler methods that should be invoked when an notification has been raised
    /// </summary>
    public delegate void ScannerNotifyEventHandler(object sender, ScannerNotifyEventArgs sne);

    /// <summary>
    /// A class for holding the handler methods that should be invoked when an cancel has been raised
    /// </summary>
    public delegate void BarcodeReadCancelEventHandler(object sender, BarcodeReadCancelEventArgs bce);
}
