/*
 * Event sink for _IOperateHiddenZoneEvents that holds only m_dwCookie, set to zero by its internal
 * constructor, so only this assembly can create instances.
 */
namespace HiddenZoneLib
{
    using System.Runtime.InteropServices;
    
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IOperateHiddenZoneEvents_SinkHelper : _IOperateHiddenZoneEvents
    {
        public int m_dwCookie;
        
        internal _IOperateHiddenZoneEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
        }
    }
}
