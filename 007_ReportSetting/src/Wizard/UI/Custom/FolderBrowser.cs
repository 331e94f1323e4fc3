using System;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Permissions;

namespace Wizard.UI.Custom
{
    /// <summary>
    /// Provides a wrapper around the shell's folder browser dialog.
    /// </summary>
    public class FolderBrowser 
    {
        #region Enums
        
        /// <summary>
        /// Values are CSIDL folder numbers passed to SHGetSpecialFolderLocation.
        /// </summary>
        public enum FolderID: int
        {
            Desktop = 0,
            Printers = 4,
            MyDocuments = 5,
            Favorites = 6,
            Recent = 8,
            SendTo = 9,
            StartMenu = 11,
            MyComputer = 17,
            NetworkNeighborhood = 18,
            Templates = 21,
            MyPictures = 39,
            NetAndDialUpConnections = 49,
        }
        #endregion Enums

        #region Fields
        private FolderBrowser.FolderID startLocation = 
            FolderBrowser.FolderID.Desktop;

        /// <summary>
        /// Size used for both the display-name buffer and the path StringBuilder.
        /// </summary>
        private static readonly int MAX_PATH = 260;

        // Public options
        int publicOptions = (int)
        (
            Win32API.Shell32.BffStyles.RestrictToFilesystem |
            Win32API.Shell32.BffStyles.NewDialogStyle     |
            Win32API.Shell32.BffStyles.RestrictToDomain
            );

        // Private options
        int privateOptions = 0;

        private string descriptionText = "";
        private string directoryPath = string.Empty;
        private string displayPath = string.Empty;

        #endregion Fields

        /// <summary>
        /// Shell allocator used to free the PIDLs that ShowDialog gets from the shell.
        /// </summary>
        private static Win32API.IMalloc GetSHMalloc()
        {
            Win32API.IMalloc malloc;
            Win32API.Shell32.SHGetMalloc(out malloc);

            return malloc;
        }

        #region Methods
        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <returns>A <see cref="System.Windows.Forms.DialogResult"/> value.</returns>
        public DialogResult ShowDialog()
        {
            return ShowDialog( null );
           
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="owner">An <see cref="System.Windows.Forms.IWin32Window"/> implementation.</param>
        /// <returns>A <see cref="System.Windows.Forms.DialogResult"/> value.</returns>
        public DialogResult ShowDialog( IWin32Window owner )
        {
            IntPtr ptrRoot = IntPtr.Zero;
            IntPtr ptrWnd;

            // Without an owner, the thread's active window becomes the parent of the dialog.
            if ( owner != null )
                ptrWnd = owner.Handle;
            else
                ptrWnd = Win32API.GetActiveWindow();

            // Determine the starting location for the dialog (Desktop, etc).
            Win32API.Shell32.SHGetSpecialFolderLocation( ptrWnd, (int) this.startLocation, out ptrRoot );
            // There is no root PIDL to browse, so the dialog is not shown. This returns before the
            // try, so nothing needs freeing.
            if ( ptrRoot == IntPtr.Zero )
                return DialogResult.Cancel;

            // Build the options
            int ulFlags = this.publicOptions | this.privateOptions;
            // The new dialog style needs OLE in an STA. OleRequired initializes OLE on this
            // thread; on an MTA thread the bit is cleared and the classic dialog appears.
            if ( ( ulFlags & (int)Win32API.Shell32.BffStyles.NewDialogStyle ) != 0 )
                if ( System.Windows.Forms.Application.OleRequired() == System.Threading.ApartmentState.MTA )
                    ulFlags &= ~( (int) Win32API.Shell32.BffStyles.NewDialogStyle );

            // Declared outside the try so that finally can free the selected PIDL.
            IntPtr ptrStack = IntPtr.Zero;
			
            try 
            {
                Win32API.Shell32.BROWSEINFO bi = new Win32API.Shell32.BROWSEINFO();

                // Allocate a string buffer big enough to hold a filename in the system's characters.
                IntPtr ptrBuffer = System.Runtime.InteropServices.Marshal.AllocHGlobal( MAX_PATH * System.Runtime.InteropServices.Marshal.SystemDefaultCharSize );

                // Set up the BROWSEINFO struct
                bi.pidlRoot = ptrRoot;
                // pidlRoot limits browsing to startLocation and the folders below it.
                bi.hwndOwner = ptrWnd;
                bi.pszDisplayName = ptrBuffer;
                bi.lpszTitle = this.descriptionText;
                bi.ulFlags = ulFlags;

                // Show the dialog.
                ptrStack = Win32API.Shell32.SHBrowseForFolder( ref bi );

                // The dialog was canceled
                if ( ptrStack == IntPtr.Zero )
                {
                    // The early return skips the later FreeHGlobal, so the buffer is freed here.
                    // finally still frees ptrRoot.
                    System.Runtime.InteropServices.Marshal.FreeHGlobal( ptrBuffer );
                    return DialogResult.Cancel;
                }

                // Convert the PIDL to a path.
                StringBuilder path = new StringBuilder( MAX_PATH );
                // directoryPath changes only when the chosen item maps to a file system path.
                // Otherwise it keeps its previous value.
                if ( Win32API.Shell32.SHGetPathFromIDList( ptrStack, path ) != 0 )
                    directoryPath = path.ToString();

                if ( ptrBuffer != IntPtr.Zero )
                    this.displayPath = System.Runtime.InteropServices.Marshal.PtrToStringAuto( ptrBuffer );

                System.Runtime.InteropServices.Marshal.FreeHGlobal( ptrBuffer );
            }
            finally
            {
                // Both PIDLs come from the shell and must be freed with its allocator, not with
                // FreeHGlobal.
                Win32API.IMalloc malloc = GetSHMalloc();

                // Free the resources used in the process.
                malloc.Free( ptrRoot );
                if ( ptrStack != IntPtr.Zero )
                    malloc.Free( ptrStack );
            }

            return DialogResult.OK;
        }

        /// <summary>
        /// Sets the value of the specified field.
        /// </summary>
        /// <param name="mask">The mask of the field to set.</param>
        /// <param name="turnOn"><b>True</b> to set the value, <b>false</b> to remove the value.</param>
        public void SetOptionField( int mask, bool turnOn )
        {
            // Changes take effect on the next ShowDialog and leave privateOptions untouched.
            // Example: the default 0x0043 becomes 0x0042 after OnlyFilesystem = false clears bit
            // 0x0001.
            if( turnOn ) 
            {
                publicOptions |= mask;
            }
            else
            {
                publicOptions &= ~mask;
            }
        }
		
        #endregion Methods

        #region Properties
		
        /// <summary>Only return file system directories. If the user selects folders that are not part of the file system, the OK button is unavailable.</summary>
        [DefaultValue(true), Category("Navigation")]
        [Description( "Only return file system directories. If the user selects folders that are not part of the file system, the OK button is unavailable." )]
        public bool OnlyFilesystem
        {
            get
            {
                return( ( publicOptions & (int)Win32API.Shell32.BffStyles.RestrictToFilesystem ) != 0 );
            }
            set
            {
                SetOptionField( (int)Win32API.Shell32.BffStyles.RestrictToFilesystem, value );
            }
        }

        /// <summary>Location of the root folder from which to start browsing.<br/>Only the specified folder and any folders beneath it in the namespace hierarchy appear in the dialog box.</summary>
        [Category("Navigation"),
         Description( "Location of the root folder from which to start browsing. Only the specified folder and any folders beneath it in the namespace hierarchy appear in the dialog box." ),
         DefaultValue( typeof( FolderBrowser.FolderID ), "0" )]
        public FolderBrowser.FolderID StartLocation 
        {
            get
            {
                return startLocation;
            }
            set 
            {
                // Demands permission for all windows first. Without that permission this throws
                // SecurityException and startLocation stays unchanged.
                new UIPermission( UIPermissionWindow.AllWindows ).Demand();
                startLocation = value;
            }
        }

        /// <summary>Full path to the folder slected by the user.</summary>
        [Category("Navigation"),
         Description( "Full path to the folder slected by the user." )]
        public string DirectoryPath 
        {
            get {return directoryPath;}
        }
		
        /// <summary>Display path to the selected by the user.</summary>
        [Category("Navigation"),
         Description( "Display path to the selected by the user." )]
        public string DisplayPath
        {
            get {return displayPath;}
        }
		
        #endregion Properties
    }   // class FolderBrowser
}
