namespace HiddenZoneLib
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interface of OperateHiddenZoneClass: new OperateHiddenZone() creates that class.
    /// </summary>
    [ComImport, Guid("C7A6950C-099F-406C-B372-401443D8548A"), CoClass(typeof(OperateHiddenZoneClass))]
    public interface OperateHiddenZone : IOperateHiddenZone, _IOperateHiddenZoneEvents_Event
    {
    }

    /// <summary>
    /// Event interface of the hidden-zone component; it declares no events.
    /// </summary>
    [ComImport, Guid("8C7F9CC5-0D76-46D6-9808-3169AD7305D9"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _IOperateHiddenZoneEvents
    {
    }

    [ComEventInterface(typeof(_IOperateHiddenZoneEvents), typeof(_IOperateHiddenZoneEvents_EventProvider)), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _IOperateHiddenZoneEvents_Event
    {
    }
}
