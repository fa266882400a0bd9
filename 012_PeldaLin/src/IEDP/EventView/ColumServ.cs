// 操作日志的列设置：ColumnSetDialog 读写的共享列表(字段、标题、是否显示，按显示顺序)。
// Written for the missing ColumServ; it starts with the columns of IEDP_log that the dialog's
// reset offers, all shown.
using System.Collections.Generic;

namespace PeldaLin.IEDP.EventView
{
    public class ColumServ
    {
        private List<OrmSet> currentColumsSets = new List<OrmSet>();

        private ColumServ()
        {
            currentColumsSets.Add(new OrmSet("ID", "事件编号", true));
            currentColumsSets.Add(new OrmSet("Ticket", "操作用户", true));
            currentColumsSets.Add(new OrmSet("Type", "事件类型", true));
            currentColumsSets.Add(new OrmSet("Descript", "事件描述", true));
            currentColumsSets.Add(new OrmSet("OprDate", "事件时间", true));
        }

        /// <summary>当前列设置</summary>
        public List<OrmSet> CurrentColumsSets
        {
            get { return currentColumsSets; }
        }
    }
}
