using System.IO;
using System.Windows.Forms;
using Intermec.DataCollection;

namespace Intermec.DataCollection
{
    /// <summary>
    /// A class that holds the handler methods that should be invoked when a document 
    /// has been captured
    /// </summary>
    public delegate void DocumentCaptureEventHandler(object sender, DocumentCaptureEventArgs DocCaptureEventArgs);

    /// <summary>
    /// A class that holds the handler methods that should be invoked when a document capture 
    /// error has been raised
    /// </summary>
    public delegate void DocumentCaptureErrorEventHandler(object sender, ErrorEventArgs DocCapErrorArgs);

    /// <summary>
    /// A class that holds the handler methods that should be invoked when a document capture 
    /// guidance message is available
    /// </summary>
    public delegate void DocumentCaptureGuidanceEventHandler(object sender, GuidanceEventArgs DocCaptureGuidanceArgs);

    /// <summary>
    /// A class that holds the handler methods that should be invoked when a document 
    /// snapshot has been captured
    /// </summary>
    public delegate void SnapshotEventHandler(object sender, DocumentSnapshotCaptureEventArgs SnapshotCaptureEventArgs);

    /// <summary>
    /// A class that holds the handler methods that should be invoked when a document 
    /// signature has been captured
    /// </summary>
    public delegate void DocumentSignatureEventHandler(object sender, DocumentSignatureCaptureEventArgs SignatureCaptureEventArgs);
}
