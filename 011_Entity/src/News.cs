/*
 * Record of one news item: IDs, a Code string, owner, times, title, link, body and a Guid string,
 * plus a Subscription object.
 */
using System;

namespace Entity
{
    /// <summary>
    /// 订阅新闻
    /// </summary>
    public class News
    {
        public long ID { get; set; }
        public string Code { get; set; }
        public long UserID { get; set; }
        public DateTime CreateTime { get; set; }
        public string Title { get; set; }
        public DateTime PublishDate { get; set; }
        public string Link { get; set; }
        public string Body { get; set; }
        public string Guid { get; set; }
        public Subscription Subscription { get; set; }
    }
}
