/*
 * Event arguments carrying one IsImmediate flag, fixed by the constructor and readable but not
 * changeable afterwards.
 */
using System;
using DataAccess;
using Entity;

namespace InternalServiceManager.Service
{
    public class CSMessageSyncArgs:EventArgs
    {
        private bool isImmediate = false;
        public bool IsImmediate
        {
            get { return isImmediate; }
        }

        public CSMessageSyncArgs(bool isImmediate)
        {
            this.isImmediate = isImmediate;
        }
    }
}
