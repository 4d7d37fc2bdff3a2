    /// <summary>
    /// Represents the method that will handle the MotionDetected event of a Camera class
    /// </summary>
    public delegate void MotionDetectionEventHandler(object sender, Intermec.Multimedia.Camera.MotionDetectionArgs MDArgs);
