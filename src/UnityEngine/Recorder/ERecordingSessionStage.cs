namespace UnityEngine.Recorder
{
    /// <summary>
    /// This is plain sequential numbering, so the numeric value alone does not give the stage
    /// order.
    /// </summary>
    public enum ERecordingSessionStage
    {
        BeginRecording,
        NewFrameStarting,
        NewFrameReady,
        FrameDone,
        EndRecording,
        SessionCreated,
    }

    public enum FrameRateMode
    {
        Variable, // Use the current frame's delta time, capped by the minimum "Time Step" in the time settings
        Constant, // ignore the frame's delta time and use a constant timespan instead ( 1.0f / target fps)
    }

    /// <summary>
    /// This is not a flags enum, so only one output format is chosen at a time.
    /// </summary>
    public enum PNGRecordeOutputFormat
    {
        PNG,    
        JPEG,   
        EXR    
    }

    /// <summary>
    /// Ways to define the duration of a recording session
    /// </summary>
    public enum DurationMode
    {
        /// <summary>
        /// Manual is zero, so it is the default for an unset duration mode.
        /// </summary>
        Manual,         //Manual Session start and stop
        SingleFrame,    //Record a single frame
        FrameInterval,  //Frame interval
        TimeInterval    //Time interval
    }
}
