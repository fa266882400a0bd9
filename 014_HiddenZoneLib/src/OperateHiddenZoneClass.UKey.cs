/*
 * Each listed member forwards its arguments to the one UKey.HiddenZone instance the object owns
 * and returns that call's result unchanged, so connect, file and find calls made on the same
 * object all act on that one instance.
 */
namespace HiddenZoneLib
{
    /// <summary>
    /// The members of the hidden zone that the client calls, handed on to the stand-in key
    /// (stubs/UKey): a COM coclass cannot be created on Mono.
    /// </summary>
    public partial class OperateHiddenZoneClass
    {
        /// <summary>
        /// Created with the object and shared by every call below, so the connection and any file
        /// handles it hands out belong to this object.
        /// </summary>
        private readonly UKey.HiddenZone zone = new UKey.HiddenZone();

        public virtual partial int UKHiddenConnect(string szKey) { return zone.Connect(szKey); }
        public virtual partial int UKHiddenDisConnect() { return zone.Disconnect(); }
        public virtual partial int UKHiddenCreateFile(string szFileName) { return zone.CreateFile(szFileName); }
        /// <summary>
        /// The ref parameter is passed on by value, so the caller's string is never changed here.
        /// </summary>
        public virtual partial int UKHiddenDeleteFile(ref string szFileName) { return zone.DeleteFile(szFileName); }
        public virtual partial uint UKHiddenOpenFile(ref string szFileName, uint dwFlag) { return zone.OpenFile(szFileName, dwFlag); }
        public virtual partial int UKHiddenCloseFile(uint hFileHandle) { return zone.CloseFile(hFileHandle); }
        public virtual partial uint UKHiddenGetFileLength(uint hFileHandle) { return zone.GetFileLength(hFileHandle); }
        public virtual partial string UKHiddenReadFile(uint hFileHandle, uint dwLen) { return zone.ReadFile(hFileHandle, dwLen); }
        public virtual partial int UKHiddenWriteFile(uint hFileHandle, string pvarBuffer) { return zone.WriteFile(hFileHandle, pvarBuffer); }
        /// <summary>
        /// As with DeleteFile, the ref string is read but never written back; a search started here
        /// is continued by UKHiddenFindNextFile on the same zone.
        /// </summary>
        public virtual partial string UKHiddenFindFirstFile(ref string szFindName) { return zone.FindFirstFile(szFindName); }
        public virtual partial string UKHiddenFindNextFile() { return zone.FindNextFile(); }
    }
}
