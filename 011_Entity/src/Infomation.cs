/*
 * Plain record of one notice: IDs, creation and publish times, title, publisher, body, pop-up and
 * read flags, a Type byte, an address and attachments text. Nothing checks Type, so it can hold
 * values other than 1 or 2.
 */
using System;

namespace Entity
{
    /// <summary>
    /// 资讯（公告、通知）
    /// </summary>
    public class Infomation
    {
        public long ID { get; set; }
        public long UserID { get; set; }
        public DateTime CreateTime { get; set; }
        public string Title { get; set; }
        public DateTime PublishDate { get; set; }
        public string Publisher { get; set; }
        public string Body { get; set; }
        public bool IsPop { get; set; }
        public bool IsRead { get; set; }
        /// <summary>
        /// 1 公告, 2 通知
        /// </summary>
        public byte Type { get; set; }
        public string Address { get; set; }
        public string Attachments { get; set; }
    }
}
