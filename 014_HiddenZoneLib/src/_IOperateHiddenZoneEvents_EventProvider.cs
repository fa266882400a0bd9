/*
 * Wraps a COM connection-point container for one event interface: the constructor stores the
 * container, and Init looks up that interface's connection point and starts an empty list of sink
 * helpers.
 */
namespace HiddenZoneLib
{
    using System;
    using System.Runtime.InteropServices;

    internal sealed partial class _IOperateHiddenZoneEvents_EventProvider : _IOperateHiddenZoneEvents_Event, IDisposable
    {
        private System.Collections.ArrayList m_aEventSinkHelpers;
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// Requires m_ConnectionPointContainer to be set first, as the constructor does, since the
        /// lookup goes through it.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint point;
            Guid gUID = new Guid("8c7f9cc5-0d76-46d6-9808-3169ad7305d9");
            this.m_ConnectionPointContainer.FindConnectionPoint(ref gUID, out point);
            this.m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint) point;
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        public _IOperateHiddenZoneEvents_EventProvider(object container)
        {
            // The cast throws InvalidCastException if the object does not implement
            // IConnectionPointContainer.
            this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer) container;
        }

        public void Dispose()
        {
            this.Finalize();
            // Keeps the garbage collector from finalizing this object again after Dispose.
            GC.SuppressFinalize(this);
        }
    }
}
