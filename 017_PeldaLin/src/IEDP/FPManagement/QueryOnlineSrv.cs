/*
 * Pages through records held by a remote service and caches each downloaded page by number.
 * QueryFist resets all paging state, asks service WP46 for the total count and then loads page 1.
 * NextQuery serves cached pages or requests the next block of rows from service WP47. Both
 * requests go through PostRequest, which packs the shared condition table, posts it synchronously
 * and shows a message box on a null reply or a failed unpack.
 */
using System.Collections.Generic;
using System.Data;
using System.Collections;
using OrgPackService;
using PeldaLin.IEDP.CommunicatServic;
using System.Windows.Forms;

namespace PeldaLin.IEDP.FPManagement
{
    public class QueryOnlineSrv
    {
        /// <summary>
        /// Rows per page: the size of each range requested from WP47 and the divisor in PageCount.
        /// </summary>
        private int onepagerc;
        private int tolReccount;
        /// <summary>
        /// Pages are keyed 1, 2, 3 in download order, so Count is always the number of the last
        /// page fetched.
        /// </summary>
        private SortedList<int, DataTable> queryDownData = null;
        private DataTable currentDispData = null;
        /// <summary>
        /// Held by reference, so the SCOPE_Q/SCOPE_Z entries written by NextQuery also change the
        /// caller's Hashtable and go out with every later request.
        /// </summary>
        private Hashtable condition = null;
        private int currentpage = 0;

        /// <summary>
        /// 计算返回的行数
        /// </summary>
        private int currentreadrownumber = 0;
        public QueryOnlineSrv(Hashtable queryCondition, int recordPa)
        {
            queryDownData = new SortedList<int, DataTable>();
            condition = queryCondition;
            onepagerc = recordPa;
        }

        /// <summary>
        /// 当前页面
        /// </summary>
        public int CurrentPage
        {
            get { return currentpage; }
        }

        /// <summary>
        /// 记录总数
        /// </summary>
        public int TolRecordCount
        {
            get { return tolReccount; }
        }

        /// <summary>
        /// 页数
        /// </summary>
        public int PageCount
        {
            get
            {

                // Ceiling division: 45 records at 20 per page is 2 remainder 5, giving 3 pages,
                // while 40 records gives exactly 2.
                if (tolReccount % onepagerc != 0)
                    return (tolReccount / onepagerc + 1);
                else return (tolReccount / onepagerc);

            }
        }

        /// <summary>
        /// 当前显示数据
        /// </summary>
        public DataTable CurrentDispData
        {
            get { return currentDispData; }
        }

        /// <summary>
        /// Returns OrgPackSrv.SessionState after a successful unpack, or null with scucc false when
        /// the post returns nothing or the unpack fails; the user has already seen an error box in
        /// both failure cases.
        /// </summary>
        private object PostRequest(string serviceid, out bool scucc)
        {

            scucc = true;
            string st, txt;
            object dscount = null;

            //业务打包
            byte[] requestPackage = OrgPackSrv.BuiTirPack(serviceid, out txt, condition);


            //发送报文
            byte[] reqpackage = HttpNetProvider.SyncNetPost(requestPackage);

            if (reqpackage == null)
            {
                scucc = false;
                MessageBox.Show("网络连接错误，请检查网络是否连通！", "信息提示",
                   MessageBoxButtons.OK, MessageBoxIcon.Error);

                return null;
            }


            //业务解包
            bool succ = OrgPackSrv.ProceByReturnTirPack(reqpackage, out st, out txt);

            if (succ)
            {
                //剥离数据
                dscount = OrgPackSrv.SessionState;
            }
            else
            {

                scucc = false;
                MessageBox.Show(txt, "信息提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return dscount;
        }

        /// <summary>
        /// 查询记录总数
        /// </summary>
        public void QueryFist()
        {

            currentpage = 0;
            tolReccount = 0;
            currentreadrownumber = 0;
            queryDownData.Clear();

            bool scucc = true;
            object dscount = PostRequest("WP46", out scucc);

            if (!scucc) return;

            // The WP46 reply is taken as the total count and must print as an integer, or
            // int.Parse throws.
            tolReccount = int.Parse(dscount.ToString());

            //默认查询第一页
            NextQuery(1);

        }
        /// <summary>
        /// 查询下一页
        /// </summary>
        public void NextQuery(int pagenum)
        {


            // A cached page is shown without a network call, so going back to an earlier page
            // costs nothing.
            if (queryDownData.ContainsKey(pagenum))
            {

                currentpage = pagenum;
                currentDispData = queryDownData[pagenum];

            }
            else
            {
                if (pagenum > PageCount + 1)
                {
                    MessageBox.Show("所要查询的页超出范围！", "信息提示",
                             MessageBoxButtons.OK, MessageBoxIcon.Error);


                }
                else
                {
                    // The range continues from the rows read so far, not from pagenum: with 20 per
                    // page and two pages read, rows 41 to 60 are requested and stored as page 3
                    // even if pagenum was 5.
                    int scope_q = currentreadrownumber + 1;
                    int scope_z = currentreadrownumber + onepagerc;

                    condition["SCOPE_Q"] = scope_q.ToString();
                    condition["SCOPE_Z"] = scope_z.ToString();

                    bool scucc = true;
                    object response = PostRequest("WP47", out scucc);

                    if (scucc)
                    {
                        

                        DataTable currentdown = response as DataTable;
                        // An empty or non-table reply leaves the current page and the cache
                        // unchanged.
                        if (currentdown != null && currentdown.Rows.Count > 0)
                        {
                            currentreadrownumber += currentdown.Rows.Count;

                            //当前页数
                            currentpage = queryDownData.Count + 1;

                            queryDownData.Add(currentpage, currentdown);
                            currentDispData = currentdown;
                        }


                    }


                }




            }



        }

    }
}
