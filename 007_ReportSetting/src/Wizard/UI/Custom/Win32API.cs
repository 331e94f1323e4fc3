using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Security.Permissions;

namespace Wizard.UI.Custom
{
    /// <summary>
    /// Win32 Shell32 Wrapper Win32API
    /// </summary>
    public class Win32API
    {
        /// <summary>
        /// FolderBrowser uses this as the dialog owner when no owner is given. It returns the
        /// active window attached to the calling thread.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetActiveWindow")]
        public static extern IntPtr GetActiveWindow();

        /// <summary>Sends the specified message to a window or windows.</summary>
        /// <param name="hWnd">
        /// Handle of the window whose window procedure will receive the message. If this parameter is HWND_BROADCAST, the message is sent to all top-level windows in the system, including disabled or invisible unowned windows, overlapped windows, and pop-up windows; but the message is not sent to child windows.
        /// </param>
        /// <param name="msg">Specifies the message to be sent.</param>
        /// <param name="wp">Specifies additional message-specific information.</param>
        /// <param name="lp">Specifies additional message-specific information.</param>
        /// <returns>Specifies the result of the message processing and depends on the message sent.</returns>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT32
        {
            public int left, top, right, bottom;
        }
        
        /// <summary>
        /// Retrieves the coordinates of a window's client area. The client coordinates specify the upper-left and lower-right corners of the client area. Because client coordinates are relative to the upper-left corner of a window's client area, the coordinates of the upper-left corner are (0,0).
        /// </summary>
        /// <param name="hWnd">Handle of the window whose client coordinates are to be retrieved.</param>
        /// <param name="lpRect">Pointer to a RECT structure that receives the client coordinates. The left and top members are zero.</param>
        /// <returns>
        /// If the function succeeds, the return value is nonzero.
        /// If the function fails, the return value is zero. 
        /// To get extended error information, call GetLastError.
        /// </returns>
        [DllImport("user32.dll", EntryPoint = "GetClientRect")]
        public static extern bool GetClientRect(IntPtr hWnd, out RECT32 lpRect);

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll", EntryPoint = "ShowWindowAsync")]
        public static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll", EntryPoint = "IsIconic")]
        public static extern bool IsIconic(IntPtr hWnd);

        /// <summary>
        /// Retrieves the identifier of the process that created the specified window.
        /// </summary>
        /// <param name="hWnd">Handle of the window.</param>
        /// <param name="procId">Address of a variable that receives the process identifier.</param>
        /// <returns>Returns the identifier of the thread that created the window.</returns>
        [DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref uint procId);

        /// <summary>
        /// Return nonzero to continue enumerating and zero to stop.
        /// </summary>
        public delegate int EnumerateWindowsCallback(IntPtr hWnd, int lParam);

        /// <summary>
        /// Enumerates all top-level windows on the screen by passing the handles of each window, in turn, to an application-defined callback function. EnumWindows continues until the last top-level window is enumerated or the callback function returns FALSE.
        /// </summary>
        /// <param name="lpEnumFunc">Pointer to a EnumerateWindowsCallback defined callback function. </param>
        /// <param name="lParam">Application-defined value to be passed to the callback function.</param>
        /// <returns>If the function succeeds, the return value is nonzero. If the function fails, the return value is zero.</returns>
        [DllImport("user32.dll", EntryPoint = "EnumWindows")]
        public static extern int EnumWindows(EnumerateWindowsCallback lpEnumFunc, int lParam);

        //GenerateConsoleCtrlEvent API
        public enum XConsoleEvent
        {
            /// <summary>
            /// Values are the Win32 console control event codes. 3 and 4 are reserved there, hence
            /// the gap.
            /// </summary>
            CTRL_C = 0,
            CTRL_BREAK = 1,
            CTRL_CLOSE = 2,
            CTRL_LOGOFF = 5,
            CTRL_SHUTDOWN = 6
        };

        /// <summary>
        /// Only CTRL_C and CTRL_BREAK can be generated. The other codes are only delivered to
        /// console handlers.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool GenerateConsoleCtrlEvent(XConsoleEvent sigevent, int dwProcessGroupId);

        // free the current thread from the console and close it
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool FreeConsole();

        // attach process_id to console of thread
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool AttachConsole(int dwProcessId);

        // Retrieve the processes attached to specific console //
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern int GetConsoleProcessList([In, Out] int[] lpdwProcessList, int dwProcessCount);

        /// <summary>
        /// IID of the COM IMalloc interface. With InterfaceIsIUnknown, methods bind by position, so
        /// their order must match the vtable and must not be changed.
        /// </summary>
        [Guid("00000002-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IMalloc
        {
            /// <summary>
            /// PreserveSig returns raw values with no HRESULT-to-exception translation.
            /// </summary>
            [PreserveSig]
			IntPtr Alloc([In] int cb);
			
            [PreserveSig]
			IntPtr Realloc([In] IntPtr pv, [In] int cb);
			
            [PreserveSig]
			void Free([In] IntPtr pv);

            [PreserveSig]
			int GetSize( [In] IntPtr pv);
			
            [PreserveSig]
			int DidAlloc(IntPtr pv);
			
            [PreserveSig]
			void HeapMinimize();
        }

        // wrapper.Shell32
        public class Shell32
        {
            /// <summary>
            /// The returned allocator frees the PIDLs that SHGetSpecialFolderLocation and
            /// SHBrowseForFolder hand back.
            /// </summary>
            [DllImport("Shell32.DLL")]
            public static extern int SHGetMalloc(out IMalloc ppMalloc);

            /// <summary>
            /// nFolder takes a CSIDL value such as a FolderBrowser.FolderID member. The caller must
            /// free the PIDL returned in ppidl.
            /// </summary>
            [DllImport("Shell32.DLL")]
            public static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner,
                                                                int nFolder, out IntPtr ppidl);

            /// <summary>
            /// Path needs room for MAX_PATH (260) characters. Returns nonzero on success.
            /// </summary>
            [DllImport("Shell32.DLL")]
            public static extern int SHGetPathFromIDList(IntPtr pidl, StringBuilder Path);

            /// <summary>
            /// With CharSet.Auto this binds to the Unicode entry point on NT-based Windows, so
            /// lpszTitle is marshalled as a wide string.
            /// </summary>
            [DllImport("Shell32.DLL", CharSet=CharSet.Auto)]
            public static extern IntPtr SHBrowseForFolder([In, Out] ref BROWSEINFO bi);

            /// <summary>
            /// A delegate stored in lpfn must stay referenced while the dialog is open, or the
            /// garbage collector can reclaim it.
            /// </summary>
            public delegate int BFFCALLBACK(IntPtr hwnd, uint uMsg, IntPtr lParam, IntPtr lpData);

            /// <summary>
            /// Field order and types mirror the Win32 BROWSEINFO layout and must not be reordered.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Pack=8)]
            public struct BROWSEINFO
            {
                public IntPtr hwndOwner;
                public IntPtr pidlRoot;
                public IntPtr pszDisplayName;
                [MarshalAs(UnmanagedType.LPTStr)] public string lpszTitle;
                public int ulFlags;
                [MarshalAs(UnmanagedType.FunctionPtr)] public BFFCALLBACK lpfn;
                public IntPtr lParam;
                public int iImage;
            }

            /// <summary>
            /// Values are the Win32 browse-for-folder flag bits and are combined with |.
            /// </summary>
            [Flags]
            public enum BffStyles: int
            {
                RestrictToFilesystem= 0x0001,
                RestrictToDomain= 0x0002,
                RestrictToSubfolders= 0x0008,
                ShowTextBox = 0x0010,
                ValidateSelection = 0x0020,
                /// <summary>
                /// Needs a single-threaded apartment. FolderBrowser drops this bit on an MTA
                /// thread.
                /// </summary>
                NewDialogStyle = 0x0040,
                BrowseForComputer = 0x1000,
                BrowseForPrinter = 0x2000,
                BrowseForEverything = 0x4000,
            }
        }
    }
}
