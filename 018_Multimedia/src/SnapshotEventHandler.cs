    /// <summary>
    /// Represents the method that will handle the SnapshotReady event of a Camera class
    /// </summary>
    public delegate void SnapshotEventHandler(object sender, Intermec.Multimedia.Camera.SnapshotArgs snArgs);
