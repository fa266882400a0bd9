/*
 * Implements IOperateHiddenZone as a COM class whose Guid identifies it to COM clients, and whose
 * ComSourceInterfaces entry names _IOperateHiddenZoneEvents as the event interface it exposes.
 * Every member repeats the DispId of the matching interface member, so a late-bound call by number
 * and an early-bound call through the interface reach the same method. Every member is public
 * virtual, so a subclass can replace any of them. Each signature must match IOperateHiddenZone
 * exactly, or the class no longer implements the interface and compilation fails.
 */
namespace HiddenZoneLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// Coclass for IOperateHiddenZone. The members the client calls are partial and hand on to the
    /// stand-in key (OperateHiddenZoneClass.UKey.cs); the other externs have no implementation.
    /// </summary>
    [Guid("3311A066-2A65-42AA-A031-04F8AE05BED4"), 
     TypeLibType(2), ClassInterface((short)0), ComSourceInterfaces("HiddenZoneLib._IOperateHiddenZoneEvents\0\0")]
    public partial class OperateHiddenZoneClass : IOperateHiddenZone, OperateHiddenZone, _IOperateHiddenZoneEvents_Event
    {
        /// <summary>
        /// Declared extern with InternalCall, so this class supplies no C# body for it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern void DllTest();
        /// <summary>
        /// The implementing declaration of a partial method must match this one exactly, so the
        /// BStr marshaling, parameter name and int return have to change in both places together.
        /// </summary>
        [DispId(2)]
        public virtual partial int UKHiddenConnect(
                                                  [MarshalAs(UnmanagedType.BStr), In] string szKey);
        /// <summary>
        /// Takes no key, so it acts on whatever connection state the object already holds.
        /// </summary>
        [DispId(3)]
        public virtual partial int UKHiddenDisConnect();
        /// <summary>
        /// The format, directory, copy and rename members below have no C# body, and any change to
        /// their parameters must be mirrored in IOperateHiddenZone.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern int UKHiddenFormat([In] uint dwRootSize);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern int UKHiddenCreateDir(
                                                    [MarshalAs(UnmanagedType.BStr), In] string szDirName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern int UKHiddenDeleteDir(
                                                    [MarshalAs(UnmanagedType.BStr), In] string szDirName);
        /// <summary>
        /// Takes the name by value, while UKHiddenDeleteFile below takes it by ref, and each must
        /// keep the form that its interface declaration uses.
        /// </summary>
        [DispId(7)]
        public virtual partial int UKHiddenCreateFile(
                                                    [MarshalAs(UnmanagedType.BStr), In] string szFileName);
        [DispId(8)]
        public virtual partial int UKHiddenDeleteFile(
                                                     [MarshalAs(UnmanagedType.BStr), In] ref string szFileName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        public virtual extern void UKHiddenCopyFileToHidden(
                                                            [MarshalAs(UnmanagedType.BStr), In] ref string szSrcFile, 
                                                            [MarshalAs(UnmanagedType.BStr), In] ref string szTgtFile);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void UKHiddenCopyFileFromHidden(
                                                              [MarshalAs(UnmanagedType.BStr), In] ref string szSrcFile, 
                                                              [MarshalAs(UnmanagedType.BStr), In] ref string szTgtFile);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern void UKHiddenCopyDirToHidden(
                                                           [MarshalAs(UnmanagedType.BStr), In] ref string szSrcDir, 
                                                           [MarshalAs(UnmanagedType.BStr), In] ref string szTgtDir);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern void UKHiddenCopyDirFromHidden(
                                                             [MarshalAs(UnmanagedType.BStr), In] ref string szSrcDir, 
                                                             [MarshalAs(UnmanagedType.BStr), In] ref string szTgtDir);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        public virtual extern void UKHiddenCopyDir(
                                                   [MarshalAs(UnmanagedType.BStr), In] ref string szSrcDir, 
                                                   [MarshalAs(UnmanagedType.BStr), In] ref string szTgtDir);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        public virtual extern void UKHiddenRenameFile(
                                                      [MarshalAs(UnmanagedType.BStr), In] ref string szOldName, 
                                                      [MarshalAs(UnmanagedType.BStr), In] ref string szNewName);
        /// <summary>
        /// The returned uint is the handle that UKHiddenCloseFile, UKHiddenGetFileLength,
        /// UKHiddenReadFile and UKHiddenWriteFile expect; those members are partial, while seeking
        /// through UKHiddenSetFilePos stays extern.
        /// </summary>
        [DispId(15)]
        public virtual partial uint UKHiddenOpenFile(
                                                    [MarshalAs(UnmanagedType.BStr), In] ref string szFileName, 
                                                    [In] uint dwFlag);
        [DispId(16)]
        public virtual partial int UKHiddenCloseFile([In] uint hFileHandle);
        /// <summary>
        /// The handle parameter keeps the name fFileHandle from the interface declaration.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        public virtual extern void UKHiddenSetFilePos([In] uint fFileHandle, [In] uint dwPos);
        [DispId(18)]
        public virtual partial uint UKHiddenGetFileLength([In] uint hFileHandle);
        /// <summary>
        /// The return attribute sends the content read back to COM callers as a BSTR.
        /// </summary>
        [DispId(19)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual partial string UKHiddenReadFile([In] uint hFileHandle, [In] uint dwLen);
        [DispId(20)]
        public virtual partial int UKHiddenWriteFile(
                                                    [In] uint hFileHandle, 
                                                    [MarshalAs(UnmanagedType.BStr), In] string pvarBuffer);
        /// <summary>
        /// UKHiddenFindNextFile takes no arguments, so the position of a search begun here has to
        /// be kept in the instance state of this class.
        /// </summary>
        [DispId(21)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual partial string UKHiddenFindFirstFile(
                                                           [MarshalAs(UnmanagedType.BStr), In] ref string szFindName);
        [DispId(22)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual partial string UKHiddenFindNextFile();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(23)]
        public virtual extern void UKHiddenFindClose();
        /// <summary>
        /// The size queries, the key change and the drive-select connect all return uint and have
        /// no C# body here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(24)]
        public virtual extern uint UKHiddenGetTotalSize();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(25)]
        public virtual extern uint UKHiddenGetRemainSize();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(26)]
        public virtual extern uint UKHiddenChangeAuthKey(
                                                         [MarshalAs(UnmanagedType.BStr), In] ref string szOldKey, 
                                                         [MarshalAs(UnmanagedType.BStr), In] ref string szNewKey);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(27)]
        public virtual extern uint UKHiddenConnectSelectDrive(
                                                              [MarshalAs(UnmanagedType.BStr), In] ref string szKey, 
                                                              [MarshalAs(UnmanagedType.BStr), In] ref string szPin, 
                                                              [In] byte chDrive);
        /// <summary>
        /// Extends UKHiddenSetFilePos with dwForm; the three uint parameters must stay in the
        /// interface's order.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(28)]
        public virtual extern void UKHiddenSetFilePosByForm(
                                                            [In] uint hFileHandle, 
                                                            [In] uint dwPos, [In] uint dwForm);
        /// <summary>
        /// The error code and the error message take no arguments and return a uint and a BSTR
        /// string respectively.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(29)]
        public virtual extern uint UKHiddenGetLastError();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(30)]
        public virtual extern uint UKHiddenGetDeviceHandle();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(31)]        
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetUKHiddenErrorMessage();
    }
}
