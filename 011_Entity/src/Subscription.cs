/*
 * A subscription category: code, title and RSS string, with no behavior.
 */
using System;

namespace Entity
{
    /// <summary>
    /// 订阅分类
    /// </summary>
    public class Subscription
    {
        public string Code { get; set; }
        public string Title { get; set; }
        public string RSS { get; set; }
    }
}
