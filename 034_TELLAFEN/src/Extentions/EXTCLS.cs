/*
 * Waits for a client on a named-pipe server while also honouring an external cancel event and a
 * 25-second limit. The result is WaitAny's index: 0 for a connection, 1 for cancellation, or
 * WaitHandle.WaitTimeout. The stream is closed in every case, so the caller can only use the
 * returned index and not the pipe.
 */
using System;
using System.Windows.Controls;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Windows;
using System.IO.Pipes;
using System.Threading;
using System.ServiceModel.PeerResolvers;

namespace Extentions
{
    public static  class EXTCLS
    {
        /// <summary>
        /// 强制等待消息
        /// </summary>
        public static int WaitForConnectionEx(this NamedPipeServerStream stream,ManualResetEvent cancelEvent)
        {
            var connecEvent = new AutoResetEvent(false);
            try
            {
                // The async callback signals connecEvent even when EndWaitForConnection throws. A
                // failed connection therefore also returns 0.
                stream.BeginWaitForConnection((rs) => {
                    try
                    {
                        stream.EndWaitForConnection(rs);
                    }
                    catch { }
                    connecEvent.Set();
                }, null);
            }
            catch { }
            int handlerIndex =  WaitHandle.WaitAny(new WaitHandle[]{connecEvent,cancelEvent},TimeSpan.FromSeconds(25));
            stream.Close();
            return handlerIndex;
        }

    }
}
