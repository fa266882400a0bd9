/*
 * A code-table entry: a string ID and its display name.
 */
using System;

namespace Entity
{
    /// <summary>
    /// 代码表项
    /// </summary>
    public class Code
    {
        public string ID { get; set; }
        public string Name { get; set; }
    }
}
