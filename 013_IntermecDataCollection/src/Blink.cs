/*
 * Exposes functions of the native blinkce.dll library to managed code through platform invoke,
 * together with an enum of read kinds and a set of error codes. Each method is a static extern
 * declaration whose body lives in the DLL, and each returns a 16-bit status or value. Results come
 * back through ref parameters, caller-supplied StringBuilder buffers or byte arrays. The class has
 * no fields, so nothing on the managed side records which port, button or file the native library
 * is using.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Intermec.DataCollection
{
    public class Blink
    {
        // API C errors and return values
        public enum BtnReadKind : short { kBtnRead_All = 0, kBtnRead_128 = 1, kBtnRead_256 = 2, kBtnRead_2K = 4, kBtnRead_4K = 16, kBtnRead_8K = 8, kBtnRead_32K = 32, kBtnRead_64K = 64 };

        /// <summary>
        /// Each nonzero error code is a distinct single bit, so a status holding several can be
        /// tested one code at a time with bitwise AND; for example 12 holds btnErrWrite (4) and
        /// btnErrLocked (8), and 0 has no bit set.
        /// </summary>
        public const short btnErrNone = 0;
        public const short btnErrRead = 1;
        public const short btnErrReadOnly = 2;
        public const short btnErrWrite = 4;
        public const short btnErrLocked = 8;
        public const short btnErrWrongBtn = 16;
        public const short btnErrChecksum = 32;

        /// <summary>
        /// The port, baud rate and further parameter are passed straight through as 16-bit and
        /// 32-bit integers.
        /// </summary>
        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_On(Int16 nPort, UInt32 baudrate, Int16 nParam);

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_Off();

        /// <summary>
        /// The version calls return their numbers through ref byte parameters, so the caller must
        /// pass initialized variables and read them after the call returns.
        /// </summary>
        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_GetVersion(ref byte byMajor, ref byte byMinor);

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_GetBlinkVersion(ref byte byMajor, ref byte byMinor);

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_DLLVersion(ref byte byMajor, ref byte byMinor);

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_GetDLLVersion(ref byte byMajor, ref byte byMinor, ref UInt64 info);

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_Contact(ref byte byContact);

        /// <summary>
        /// The read kind is a 16-bit integer, so a BtnReadKind value has to be cast to short before
        /// it is passed.
        /// </summary>
        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnRead(Int16 bRescue, string szPassword, Int16 nBtnReadKind);

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnWrite();

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnGetNumFiles();

        /// <summary>
        /// StringBuilder arguments are writable buffers that the native code fills in place, so
        /// their capacity must be set before the call to hold the longest text the library may
        /// write.
        /// </summary>
        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnGetFileInfo(Int16 nFileNumber, StringBuilder szBtnFileName, ref UInt16 uiSize);

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnSelectFile(Int16 nFileNumber, UInt16 wFilePos);

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnFileReadBlk(StringBuilder buffer, UInt16 wSize);

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnFileWriteBlk(string buffer, UInt16 wSize);

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnFileSetPos(UInt16 wFilePos);

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnGetCreatorStr(StringBuilder szCreator);

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnSetCreatorStr(string szCreator);


        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnGetLotNumber(ref UInt16 wLotNumber);

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnGetRunNumber(ref UInt32 dwRunNumber);

        /// <summary>
        /// A byte array is passed as a pointer to its first element with no length, so it must
        /// already be large enough for what the library writes.
        /// </summary>
        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnGetSerialNum(byte[] buffer);


        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnGetSerialNumStr(StringBuilder szSerial);



        /// <summary>
        /// This call and Blink_BtnGetAttributes return an unsigned 16-bit value rather than a
        /// signed one.
        /// </summary>
        [DllImport("blinkce.dll")]
        public static extern UInt16 Blink_BtnGetReadKind();

        [DllImport("blinkce.dll")]
        public static extern UInt16 Blink_BtnGetAttributes();

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnLock(byte[] szNewCreator);

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnUnlock();

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnAddFile(string szBtnFileName, UInt16 wSize, UInt16 wFillChar);

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnDeleteFile(UInt16 nFileNumber);

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnFileAppendStr(string aString);

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnFileGetPos(ref UInt16 wFilePos);

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnFileReadStr(StringBuilder STRING, Int16 nMaxLen);

        /// <summary>
        /// Unlike the other file calls, this one takes the file number as 32-bit and the fill
        /// character as a single byte.
        /// </summary>
        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnFileReallocate(Int32 nFileNumber, UInt16 wNewSize, byte cFillChar);

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnFileWriteStr(string STRING);

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnGetFreeMem();

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_BtnUndo();

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_RegisterProgressHWND(IntPtr hWnd);

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_SetProgressMode(Int16 nMode);

        /// <summary>
        /// The button file is chosen by number here and by name in the next call, and the other
        /// side is given as a path string.
        /// </summary>
        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_SaveButtonFile(Int16 nFileNumber, string szFilePath);

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_SaveButtonFileByName(string szBtnFileName, string szFilePath);

        [DllImport("blinkce.dll")]
        public static extern Int16 Blink_SaveFileToButton(string szBtnFileName, string szFilePath);
    }
}
