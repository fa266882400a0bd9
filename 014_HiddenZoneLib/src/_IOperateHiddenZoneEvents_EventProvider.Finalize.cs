namespace HiddenZoneLib
{
    using System.Runtime.InteropServices;

    internal sealed partial class _IOperateHiddenZoneEvents_EventProvider
    {
        /// <summary>
        /// Called by Dispose: unadvises every sink from the connection point and releases it.
        /// </summary>
        private void Finalize()
        {
            if (this.m_ConnectionPoint == null)
                return;
            foreach (_IOperateHiddenZoneEvents_SinkHelper sink in this.m_aEventSinkHelpers)
            {
                this.m_ConnectionPoint.Unadvise(sink.m_dwCookie);
            }
            this.m_aEventSinkHelpers.Clear();
            Marshal.ReleaseComObject(this.m_ConnectionPoint);
            this.m_ConnectionPoint = null;
        }
    }
}
