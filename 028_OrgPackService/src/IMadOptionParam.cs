using System.Collections;

namespace OrgPackService
{
    /// <summary>
    /// 获取封包选项参数。由天力微内核封包器调用
    /// </summary>
    public interface IMadOptionParam
    {
        Hashtable MakeOptionParams(); //内部调用
    }
}
