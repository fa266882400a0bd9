using System;
using System.Collections.Generic;
using System.Linq;

namespace Entity
{
    /// <summary>
    /// Adds nothing to AppBase; it only gives products their own type.
    /// </summary>
    public class AppProduct : AppBase
    {
        /// <summary>
        /// The products this process knows of; GetList pages over them. No message of the portal
        /// server delivers products to this list, so it stays empty until something adds them.
        /// </summary>
        private static readonly List<AppProduct> products = new List<AppProduct>();

        /// <summary>
        /// 分页获取产品列表
        /// Pages start at 1; a page past the end is empty. totalPage is at least 1.
        /// </summary>
        public static List<AppProduct> GetList(int currentPage, int pageSize, out int totalPage)
        {
            lock (products)
            {
                totalPage = Math.Max(1, (products.Count + pageSize - 1) / pageSize);
                return products.Skip((Math.Max(currentPage, 1) - 1) * pageSize).Take(pageSize).ToList();
            }
        }
    }
}
