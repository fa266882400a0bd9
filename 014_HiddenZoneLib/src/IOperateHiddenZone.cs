/*
 * Declares a COM interface of 31 members for working with a storage area behind a key: connecting,
 * formatting, creating and deleting directories and files, copying to and from the normal file
 * system, file I/O, enumeration, size queries and error reporting. Each member carries a DispId,
 * so late-bound callers reach it by number, while early-bound callers go through the interface
 * slots. The uint returned by UKHiddenOpenFile is the value that the close, seek, length, read and
 * write members take. UKHiddenFindFirstFile, UKHiddenFindNextFile and UKHiddenFindClose together
 * form one enumeration whose position the implementing object keeps.
 */
namespace HiddenZoneLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// ComImport with this Guid binds the interface to an existing COM type, and the runtime maps
    /// its members to vtable slots in declaration order, so members must not be reordered, inserted
    /// or removed.
    /// </summary>
    [Guid("C7A6950C-099F-406C-B372-401443D8548A"), 
     TypeLibType(4288), ComImport]
    public interface IOperateHiddenZone
    {
        /// <summary>
        /// InternalCall gives the member no managed body; the runtime forwards the call to the COM
        /// object behind the reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void DllTest();
        /// <summary>
        /// The key is marshaled as a BSTR, and the int result is the only direct outcome the caller
        /// receives.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        int UKHiddenConnect(
                            [MarshalAs(UnmanagedType.BStr), In] string szKey);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        int UKHiddenDisConnect();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        int UKHiddenFormat([In] uint dwRootSize);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        int UKHiddenCreateDir(
                              [MarshalAs(UnmanagedType.BStr), In] string szDirName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        int UKHiddenDeleteDir(
                              [MarshalAs(UnmanagedType.BStr), In] string szDirName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        int UKHiddenCreateFile(
                              [MarshalAs(UnmanagedType.BStr), In] string szFileName);
        /// <summary>
        /// Unlike the create members, this one takes its name by ref, so a caller must pass a
        /// variable rather than a literal.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        int UKHiddenDeleteFile(
                               [MarshalAs(UnmanagedType.BStr), In] ref string szFileName);
        /// <summary>
        /// The copy members return void, so this declaration gives the caller no status to check.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        void UKHiddenCopyFileToHidden(
                                      [MarshalAs(UnmanagedType.BStr), In] ref string szSrcFile, 
                                      [MarshalAs(UnmanagedType.BStr), In] ref string szTgtFile);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        void UKHiddenCopyFileFromHidden(
                                        [MarshalAs(UnmanagedType.BStr), In] ref string szSrcFile, 
                                        [MarshalAs(UnmanagedType.BStr), In] ref string szTgtFile);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        void UKHiddenCopyDirToHidden([MarshalAs(UnmanagedType.BStr), In] ref string szSrcDir, 
                                     [MarshalAs(UnmanagedType.BStr), In] ref string szTgtDir);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        void UKHiddenCopyDirFromHidden(
                                       [MarshalAs(UnmanagedType.BStr), In] ref string szSrcDir, 
                                       [MarshalAs(UnmanagedType.BStr), In] ref string szTgtDir);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        void UKHiddenCopyDir([MarshalAs(UnmanagedType.BStr), In] ref string szSrcDir, 
                             [MarshalAs(UnmanagedType.BStr), In] ref string szTgtDir);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        void UKHiddenRenameFile([MarshalAs(UnmanagedType.BStr), In] ref string szOldName, 
                                [MarshalAs(UnmanagedType.BStr), In] ref string szNewName);
        /// <summary>
        /// Returns the uint handle taken by UKHiddenCloseFile, UKHiddenSetFilePos,
        /// UKHiddenSetFilePosByForm, UKHiddenGetFileLength, UKHiddenReadFile and UKHiddenWriteFile;
        /// dwFlag is passed to the COM object as is.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        uint UKHiddenOpenFile([MarshalAs(UnmanagedType.BStr), In] ref string szFileName, [In] uint dwFlag);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        int UKHiddenCloseFile([In] uint hFileHandle);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        void UKHiddenSetFilePos([In] uint fFileHandle, [In] uint dwPos);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(18)]
        uint UKHiddenGetFileLength([In] uint hFileHandle);
        /// <summary>
        /// The content that is read comes back as a BSTR string rather than a byte array, and dwLen
        /// is the length requested.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(19)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string UKHiddenReadFile([In] uint hFileHandle, [In] uint dwLen);
        /// <summary>
        /// The data to write is marshaled as a BSTR string, and the int result reports the outcome.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        int UKHiddenWriteFile(
                              [In] uint hFileHandle, 
                              [MarshalAs(UnmanagedType.BStr), In] string pvarBuffer);
        /// <summary>
        /// UKHiddenFindNextFile takes no arguments, so the search position started here lives in
        /// the COM object between calls, and one object can run only one search at a time until
        /// UKHiddenFindClose.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(21)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string UKHiddenFindFirstFile(
                                     [MarshalAs(UnmanagedType.BStr), In] ref string szFindName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(22)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string UKHiddenFindNextFile();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(23)]
        void UKHiddenFindClose();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(24)]
        uint UKHiddenGetTotalSize();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(25)]
        uint UKHiddenGetRemainSize();
        /// <summary>
        /// Both keys pass by ref as BSTRs, and the result is a uint, unlike the int status that
        /// UKHiddenConnect returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(26)]
        uint UKHiddenChangeAuthKey(
                                   [MarshalAs(UnmanagedType.BStr), In] ref string szOldKey, 
                                   [MarshalAs(UnmanagedType.BStr), In] ref string szNewKey);
        /// <summary>
        /// Works like UKHiddenConnect but also takes a PIN and a drive argument passed as a single
        /// byte.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(27)]
        uint UKHiddenConnectSelectDrive(
                                        [MarshalAs(UnmanagedType.BStr), In] ref string szKey, 
                                        [MarshalAs(UnmanagedType.BStr), In] ref string szPin, 
                                        [In] byte chDrive);
        /// <summary>
        /// Takes the same handle and position as UKHiddenSetFilePos plus dwForm, whose meaning this
        /// declaration leaves to the implementation.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(28)]
        void UKHiddenSetFilePosByForm([In] uint hFileHandle, [In] uint dwPos, [In] uint dwForm);
        /// <summary>
        /// The error code and UKHiddenGetUKHiddenErrorMessage text take no arguments, so both read
        /// state that the object keeps from an earlier call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(29)]
        uint UKHiddenGetLastError();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(30)]
        uint UKHiddenGetDeviceHandle();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(31)]        
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetUKHiddenErrorMessage();
    }
}
