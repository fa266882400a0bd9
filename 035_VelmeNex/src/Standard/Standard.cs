namespace Standard
{
using System;
using System.Runtime.InteropServices;
using System.Windows;

#pragma warning disable 1591

    internal enum APPDOCLISTTYPE {
        ADLT_RECENT = 0,
        ADLT_FREQUENT = 1
    }

    internal enum BI {
        RGB = 0x0000
    }

    /// <summary>
    /// Byte-sized so that BLENDFUNCTION stays four single-byte fields.
    /// </summary>
    internal enum AC : byte {
        SRC_OVER = 0x00,
        SRC_ALPHA = 0x01
    }

    /// <summary>
    /// Passed to native code, so field order and types must match the Win32 layout. Only one
    /// RGBQUAD is declared, as in the native one-element color array.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct BITMAPINFO {
        public BITMAPINFOHEADER bmiHeader;
        public RGBQUAD bmiColors;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct BLENDFUNCTION {
        public AC BlendOp;
        public byte BlendFlags;
        public byte SourceConstantAlpha;
        public AC AlphaFormat;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct CHANGEFILTERSTRUCT {
        /// <summary>
        /// cbSize must be set to the marshaled size of the struct before the call.
        /// </summary>
        public uint cbSize;
        public MSGFLTINFO ExtStatus;
    }

    internal enum CombineRgnResult {
        ERROR = 0,
        NULLREGION = 1,
        SIMPLEREGION = 2,
        COMPLEXREGION = 3
    }

    /// <summary>
    /// Indices passed to GetDeviceCaps.
    /// </summary>
    internal enum DeviceCap {
        // Number of bits per pixel 
        BITSPIXEL = 12,
        // Number of planes 
        PLANES = 14,
        // Logical pixels inch in X 
        LOGPIXELSX = 88,
        // Logical pixels inch in Y 
        LOGPIXELSY = 90
    }

    internal enum DOGIF {
        DEFAULT = 0x0000,
        TRAVERSE_LINK = 0x0001,
        NO_HDROP = 0x0002,
        NO_URL = 0x0004,
        ONLY_IF_ONE = 0x0008
    }

    internal enum DWM_SIT {
        None = 0x00000000,
        DISPLAYFRAME = 0x00000001
    }

    internal enum DWMFLIP3D {
        DEFAULT = 0x00000000,
        EXCLUDEBELOW = 0x00000001,
        EXCLUDEABOVE = 0x00000002

    }

    internal enum DWMNCRP {
        /// <summary>
        /// The extra leading zero does not change the value; it is still 0.
        /// </summary>
        USEWINDOWSTYLE = 0x000000000, // Enable/disable non-client rendering based on window style
        DISABLED = 0x00000001, // Disabled non-client rendering; window style is ignored
        ENABLED = 0x00000002, // Enabled non-client rendering; window style is ignored
    }

    /// <summary>
    /// Flags: values are combined with bitwise OR.
    /// </summary>
    [Flags]
    internal enum ErrorModes {
        Default = 0x0,
        FailCriticalErrors = 0x0001,
        NoGpFaultErrorBox = 0x0002,
        NoAlignmentFaultExcept = 0x0004,
        NoOpenFileErrorBox = 0x8000
    }

    internal enum FO {
        MOVE = 0x0001,
        COPY = 0x0002,
        DELETE = 0x0003,
        RENAME = 0x0004,
    }

    internal enum GCLP {
        HBRBACKGROUND = -10
    }

    /// <summary>
    /// No StructLayout attribute is needed because C# structs default to sequential layout.
    /// lpszDefaultScheme is a raw pointer to a native string and is not marshaled.
    /// </summary>
    internal struct HIGHCONTRAST {
        public int cbSize;
        public HCF dwFlags;
        public IntPtr lpszDefaultScheme;
    }

    /// <summary>
    /// COM interface: methods must stay in vtable order. Reordering or inserting methods breaks
    /// calls.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("12337d35-94c6-48a0-bce7-6a9c69d4d600")]
    internal interface IApplicationDestinations {

        void SetAppID([In, MarshalAs(UnmanagedType.LPWStr)] string pszAppID);
        void RemoveDestination([MarshalAs(UnmanagedType.IUnknown)] Object punk);
        void RemoveAllDestinations();
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("3c594f9f-9f30-47a1-979a-c9e83d3d0a06")]
    internal interface IApplicationDocumentLists {

        // Sets the AppID for all of the following method calls, unless overridden
        void SetAppID([MarshalAs(UnmanagedType.LPWStr)]string pszAppID);

        // This function returns the array as an enumerator object on which
        // IEnumObjects::EnumObjects can then be called to return an IShellItem or IShellItemArray.

        [return: MarshalAs(UnmanagedType.IUnknown)]  object GetList(
            [In]APPDOCLISTTYPE listtype,
            [In]uint cItemsDesired,
            [In]ref Guid riid
            );
    }
}
#pragma warning restore 1591
