/*
 * Plain message record: UserID and CSID, creation time, text content, a name and its
 * CSMessageType.
 */
using System;

namespace Entity
{
    /// <summary>
    /// 客服消息
    /// </summary>
    public class CSMessage
    {
        public long UserID { get; set; }
        public long CSID { get; set; }
        public DateTime CreateTime { get; set; }
        public string Content { get; set; }
        public string Name { get; set; }
        public CSMessageType CSMessageType { get; set; }
    }
}
