namespace RALNEZO.AppLib.PacketService
{
    public interface IGetState
    {
        /// <summary>
        /// 获取过程调用状态
        /// </summary>
        /// <param name="errcode"></param>
        /// <param name="errmsg"></param>
        /// <returns></returns>
        bool GetProcessState(out string errcode, out string errmsg);
    }
}
