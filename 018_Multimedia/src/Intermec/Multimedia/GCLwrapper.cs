/*
 * Declares the native entry points of ITCCamera.dll as static extern methods, so the rest of the
 * assembly can drive the camera through platform invoke. Each method is bound by name at its first
 * call, so a missing library or export shows up as an exception then, not when the assembly loads.
 * Strings, ref ints, StringBuilder buffers and pointers follow the runtime's default marshaling
 * unless a CharSet is given. CameraInit, CameraDeinit and StartCamera return the nested retvals
 * codes, and the other int results are passed on as raw values.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Intermec.Multimedia
{
    internal class GCLwrapper
    {
        /// <summary>
        /// Being const, the name is compiled into every DllImport attribute, so changing it means
        /// recompiling.
        /// </summary>
        internal const string GCL_DLL = "ITCCamera.dll";

        [DllImport(GCL_DLL)]
        internal static extern retvals CameraInit(IntPtr WindowHandle, int Resolution, int SnapshotResolutionPreset, uint sn_width, uint sn_height);
        
        [DllImport(GCL_DLL)]
        internal static extern retvals CameraDeinit();

        [DllImport(GCL_DLL)]
        internal static extern void CameraThreadResume();

        [DllImport(GCL_DLL)]
        internal static extern retvals StartCamera();

        /// <summary>
        /// The byte pointer needs unsafe code enabled, and a managed buffer passed here must stay
        /// pinned, for example inside a fixed block, until the call returns.
        /// </summary>
        [DllImport(GCL_DLL)]
        internal unsafe static extern int ConvertAndGetBMPImageBuffer(byte* pDataBuffer, int w, int h, int BytesPerPixel);

        /// <summary>
        /// Takes the buffer as an IntPtr, so the caller owns that memory and must keep it valid
        /// during the call.
        /// </summary>
        [DllImport(GCL_DLL)]
        internal static extern void GetBits(IntPtr databuf, int w, int h, int bpp, int stride);

        [DllImport(GCL_DLL)]
        internal static extern void SignalImageReady(IntPtr EventHandle);

        [DllImport(GCL_DLL)]
        internal static extern void RequestSnapshot(int Resolution, int FormatID, string SnapshotDirectory, string SnapshotFilename, int FilenamePadding, int FileType, int JPGQuality);

        [DllImport(GCL_DLL)]
        internal static extern void ApplySettings(string SnapshotDirectory, string SnapshotFilename, int FilenamePadding, int FileType, int JPGQuality);

        [DllImport(GCL_DLL)]
        internal static extern int FindClosedFormatID(int w, int h);

        /// <summary>
        /// The StringBuilder is marshaled as a writable buffer with no length argument, so its
        /// capacity must be set beforehand, large enough for the text the native side writes.
        /// </summary>
        [DllImport(GCL_DLL)]
        internal static extern void GetSnapshotValues(StringBuilder SnapshotFilename);

        [DllImport(GCL_DLL)]
        internal static extern void SetDateTimePos(int DateTimePosition);

        [DllImport(GCL_DLL)]
        internal static extern void SetCaptionPos(int CaptionPosition);

        [DllImport(GCL_DLL)]
        internal static extern void SetCompassPos(int CaptionPosition);

        [DllImport(GCL_DLL)]
        internal static extern void SetCaptionString(string CaptionString);

        [DllImport(GCL_DLL)]
        internal static extern void SetCaptureSoundFile(string WaveFile);

        [DllImport(GCL_DLL)]
        internal static extern void SetInfoOnOff(int stat);

        [DllImport(GCL_DLL)]
        internal static extern void SetSnapshotSize(int size);

        [DllImport(GCL_DLL)]
        internal static extern void SetSnapshotFileType(int FileType);

        [DllImport(GCL_DLL)]
        internal static extern void SetSnapshotFileQuality(int Quality);

        [DllImport(GCL_DLL)]
        internal static extern int GetPictureStorageCount();

        /// <summary>
        /// Boolean parameters and returns use default platform-invoke marshaling, a four-byte Win32
        /// BOOL.
        /// </summary>
        [DllImport(GCL_DLL)]
        internal static extern void DisplayCameraInfo(Boolean v);

        [DllImport(GCL_DLL)]
        internal static extern void SetStreaming(Boolean bStreaming);

        [DllImport(GCL_DLL)]
        internal static extern Boolean GetStreaming();

        [DllImport(GCL_DLL)]
        internal static extern void SetImageUpdateInterval(int UpdateInterval);

        [DllImport(GCL_DLL)]
        internal static extern int GetImageUpdateInterval();

        [DllImport(GCL_DLL)]
        internal static extern void ShowHistogram(Boolean bShow);

        /// <summary>
        /// Each ref int goes out as a pointer that the native side can fill in, and C# requires
        /// every one to be assigned before the call.
        /// </summary>
        [DllImport(GCL_DLL)]
        internal static extern int GetFeature(uint FeatureID, ref int Available, ref int Minvalue, ref int MaxValue, ref int CurrentValue, ref int StepValue, ref int DefaultValue, ref int AutoMode, ref int SupportsAutoMode);

        [DllImport(GCL_DLL)]
        internal static extern int SetFeature(uint FeatureID, int Value, int AutoMode);

        [DllImport(GCL_DLL)]
        internal static extern int StartCircularCapture(int FormatID, int CircularBufferPool, int MinimalIntervalElapse,
            string Directory, string Filename, int Padding, int ImageType, int Quality);

        [DllImport(GCL_DLL)]
        internal static extern void StopCircularCapture(int FrameSelector, int FrameCount);

        [DllImport(GCL_DLL)]
        internal static extern void SetDigitalZoom(double ZoomFactor);

        [DllImport(GCL_DLL)]
        internal static extern void SetMotionDetectionValues(Boolean Enabled, double GridChanged, double LowCutOff,
            double HighCutOff, double ConnGrid, int ContMotionFrames, Boolean Visualize);

        [DllImport(GCL_DLL)]
        internal static extern int GetImageResolutionCount();

        /// <summary>
        /// Fills the four ref outputs with one resolution entry, and the int return is what a
        /// caller can test for success.
        /// </summary>
        [DllImport(GCL_DLL)]
        internal static extern int GetFirstResolution(ref int Id, ref int w, ref int h, ref int bbp);

        [DllImport(GCL_DLL)]
        internal static extern int GetNextResolution(ref int Id, ref int w, ref int h, ref int bbp);

        [DllImport(GCL_DLL)]
        internal static extern int GetCurrentViewfinderResolution(ref int Id, ref int w, ref int h, ref int bbp);

        [DllImport(GCL_DLL)]
        internal static extern int GetNumberOfFiles(string Directory);
        
        [DllImport(GCL_DLL)]
        internal static extern int TestDirectory(string Directory);

        [DllImport(GCL_DLL)]
        internal static extern int ScenesCount();

        /// <summary>
        /// Returns a raw pointer, not a marshaled string, so the caller must read the text itself,
        /// for example with Marshal.PtrToStringUni.
        /// </summary>
        [DllImport(GCL_DLL, CharSet = CharSet.Auto)]
        internal static extern IntPtr GetFirstScene();

        [DllImport(GCL_DLL, CharSet = CharSet.Auto)]
        internal static extern IntPtr GetNextScene();

        [DllImport(GCL_DLL)]
        internal static extern int SetScene(string SceneName);

        [DllImport(GCL_DLL, CharSet = CharSet.Auto)]
        internal static extern IntPtr GetScene();

        [DllImport(GCL_DLL)]
        internal static extern int SetSceneIndex(int SceneIndex);

        [DllImport(GCL_DLL)]
        internal static extern int GetSceneIndex();

        [DllImport(GCL_DLL)]
        internal static extern int SetStillResolution(int Resolution);

        [DllImport(GCL_DLL)]
        internal static extern void EventLog(string file, string func, string logstring);

        /// <summary>
        /// Backed by int to match the native return, zero is success and every named failure is
        /// negative. Codes -7 to -9 have no names here, so a cast native value may print as a bare
        /// number.
        /// </summary>
        public enum retvals : int
        {
            GCL_NO_ERROR = 0,
            GCL_CAM_MODULES_ALREADY_LOADED = (-1),
            GCL_CAMDLL_NOT_FOUND = (-2),
            GCL_COULD_NOT_LOAD_CAMDLL_PROC_CameraOpen = (-3),
            GCL_COULD_NOT_LOAD_CAMDLL_PROC_CameraClose = (-4),
            GCL_COULD_NOT_LOAD_CAMDLL_PROC_GetImageFormats = (-5),
            GCL_COULD_NOT_LOAD_CAMDLL_PROC_GetImageFrame = (-6),
            GCL_COULD_NOT_START_CAMERAWORK_THREAD = (-10),
        }
    }
}
