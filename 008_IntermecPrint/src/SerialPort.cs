/*
 * Opens a port or file through the native CreateFile of coredll.dll and turns a failed call into a
 * SerialPortException. The enum arguments are cast to the integer types the import declares, and
 * the handle comes back as an int. Check reads the thread's last Win32 error, which SetLastError =
 * true on each import keeps for Marshal.GetLastWin32Error. The two structs mirror the native
 * COMMTIMEOUTS and DCB layouts field by field, for the comm-state and timeout imports of CoreDll.
 */
using System;
using System.Runtime.InteropServices;

namespace Intermec.Communication.Serial
{
    /// <summary>
    /// Static wrappers over the Windows CE file and serial-port functions of coredll.dll. Handles
    /// are passed as int; a failed call throws SerialPortException with the system's error code.
    /// </summary>
    public partial class SerialPort
    {
        /// <summary>
        /// Flags lets GENERIC_READ | GENERIC_WRITE combine into 0xC0000000 for a read-write open.
        /// The uint base holds 0x80000000, which does not fit in an int.
        /// </summary>
        [Flags]
        public enum DWDESIREDACCESS_VALUES : uint
        {
            GENERIC_READ = 0x80000000,
            GENERIC_WRITE = 0x40000000
        }

        public enum DWCREATIONDISPOSTION_VALUES
        {
            /// <summary>
            /// OPEN_EXISTING fails when the name does not exist, while OPEN_ALWAYS creates it.
            /// </summary>
            OPEN_EXISTING = 3,
            OPEN_ALWAYS = 4
        }

        public enum DWFLAGSANDATTRIBUTES_VALUES
        {
            FILE_ATTRIBUTE_NORMAL = 0x00000080
        }

        /// <summary>
        /// Sequential layout keeps the fields in the declared order, so the struct can pass by ref
        /// to SetCommTimeouts and GetCommTimeouts.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COMMTIMEOUTS
        {
            public uint ReadIntervalTimeout;
            public uint ReadTotalTimeoutMultiplier;
            public uint ReadTotalTimeoutConstant;
            public uint WriteTotalTimeoutMultiplier;
            public uint WriteTotalTimeoutConstant;
        }

        /// <summary>
        /// GetCommState and SetCommState take this struct by ref. The native bit fields are packed
        /// here into the single uint Flags.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DCB
        {
            public uint DCBlength;
            public uint BaudRate;
            public uint Flags;
            public ushort wReserved;
            public ushort XonLim;
            public ushort XoffLim;
            public byte ByteSize;
            public byte Parity;
            public byte StopBits;
            public byte XonChar;
            public byte XoffChar;
            public byte ErrorChar;
            public byte EofChar;
            public byte EvtChar;
            public ushort wReserved1;
        }

        /// <summary>
        /// CreateFile's failure value, compared as an int because handles are ints here.
        /// </summary>
        private const int INVALID_HANDLE_VALUE = -1;

        /// <summary>Opens a port ("COM1:", "LPT9:") or file and returns its handle.</summary>
        public static int CreateFile(string fileName, DWDESIREDACCESS_VALUES desiredAccess, int shareMode, int securityAttributes,
            DWCREATIONDISPOSTION_VALUES creationDisposition, DWFLAGSANDATTRIBUTES_VALUES flagsAndAttributes, int templateFile)
        {
            // shareMode, securityAttributes and templateFile are passed straight through to the
            // native call, unchanged.
            int handle = CoreDll.CreateFile(fileName, (uint)desiredAccess, shareMode, securityAttributes, (int)creationDisposition, (int)flagsAndAttributes, templateFile);
            // Only -1 counts as failure, so any other int, including 0, is returned as a handle.
            Check(handle != INVALID_HANDLE_VALUE, SerialPortMethodId.CreateFile);
            return handle;
        }

        /// <summary>
        /// Must run right after the native call, before another interop call can overwrite the last
        /// error. For example, a CreateFile failing with error 2 throws with the message
        /// "SerialPort.CreateFile failed with error 2".
        /// </summary>
        private static void Check(bool succeeded, SerialPortMethodId method)
        {
            if (!succeeded)
            {
                int error = Marshal.GetLastWin32Error();
                throw new SerialPortException(error, method, "SerialPort." + method + " failed with error " + error);
            }
        }

        private static class CoreDll
        {
            /// <summary>
            /// CharSet.Unicode marshals the file name as UTF-16 for the native CreateFile.
            /// </summary>
            [DllImport("coredll.dll", CharSet = CharSet.Unicode, SetLastError = true)]
            internal static extern int CreateFile(string lpFileName, uint dwDesiredAccess, int dwShareMode, int lpSecurityAttributes,
                int dwCreationDisposition, int dwFlagsAndAttributes, int hTemplateFile);
            [DllImport("coredll.dll", SetLastError = true)]
            internal static extern bool WriteFile(int hFile, byte[] lpBuffer, int nNumberOfBytesToWrite, ref int lpNumberOfBytesWritten, int lpOverlapped);
            [DllImport("coredll.dll", SetLastError = true)]
            internal static extern bool ReadFile(int hFile, byte[] lpBuffer, int nNumberOfBytesToRead, ref int lpNumberOfBytesRead, int lpOverlapped);
            [DllImport("coredll.dll", SetLastError = true)]
            internal static extern bool CloseHandle(int hObject);
            /// <summary>
            /// The input buffer is marshalled from a string, and the output is a single int passed
            /// by ref.
            /// </summary>
            [DllImport("coredll.dll", CharSet = CharSet.Unicode, SetLastError = true)]
            internal static extern bool DeviceIoControl(int hDevice, int dwIoControlCode, string lpInBuffer, int nInBufferSize,
                ref int lpOutBuffer, int nOutBufferSize, ref int lpBytesReturned, byte[] lpOverlapped);
            [DllImport("coredll.dll", SetLastError = true)]
            internal static extern bool DeregisterDevice(int hDevice);
            [DllImport("coredll.dll", SetLastError = true)]
            internal static extern bool SetCommState(int hFile, ref DCB lpDCB);
            [DllImport("coredll.dll", SetLastError = true)]
            internal static extern bool GetCommState(int hFile, ref DCB lpDCB);
            [DllImport("coredll.dll", SetLastError = true)]
            internal static extern bool SetCommTimeouts(int hFile, ref COMMTIMEOUTS lpCommTimeouts);
            [DllImport("coredll.dll", SetLastError = true)]
            internal static extern bool GetCommTimeouts(int hFile, ref COMMTIMEOUTS lpCommTimeouts);
            [DllImport("coredll.dll", SetLastError = true)]
            internal static extern bool EscapeCommFunction(int hFile, int dwFunc);
        }
    }
}
