/*
 * A customer-service entry with a numeric ID, a name and the last feedback time.
 */
using System;

namespace Entity
{
    /// <summary>
    /// 客服
    /// </summary>
    public class CustomService
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public DateTime LastFeedbackTime { get; set; }
    }
}
