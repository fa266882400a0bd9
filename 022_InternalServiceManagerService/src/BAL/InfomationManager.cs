/*
 * Serves announcements, notices and news to callers and fills the news table from RSS feeds, all
 * through the SqliteDataProvider singleton. Announcements and notices share one info list and
 * differ only by the type number passed to the provider, 1 or 2. Each kind has a paged query that
 * also returns the total count and a query keyed by a latest ID. SyncNews takes the user's
 * subscriptions, falling back to the provider's general list when the user has none. It reads each
 * feed and stores the items whose content hash is not already present.
 */
using System;
using System.Collections.Generic;
using System.Text;

using RALNEZO.AppLib.Utility;
using PeldaLin.IEDP.BaseClasses;
using FeedDotNet;
using FeedDotNet.Common;
using DataAccess;
using Entity;

namespace InternalServiceManager.Service.BAL
{
    public static class InfomationManager
    {
        #region 公告

        /// <summary>
        /// 获取所有公告信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="itemCount"></param>
        /// <returns></returns>
        public static List<Infomation> GetAllAnnoucements(long userID, int currentPage, int pageSize, out long itemCount)
        {
            SqliteDataProvider dataprovider = Singleton<SqliteDataProvider>.Instance;
            // Type 1 selects announcements. The overload without an out count, used by the Latest
            // methods, takes latestID in the position of the page number.
            return dataprovider.GetInfoList(userID, 1, currentPage, pageSize, out itemCount);
        }

        /// <summary>
        /// 获取最新的公告
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="latestID"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public static List<Infomation> GetLatestAnnoucements(long userID, long latestID, int pageSize)
        {
            SqliteDataProvider dataprovider = Singleton<SqliteDataProvider>.Instance;
            return dataprovider.GetInfoList(userID, 1, latestID, pageSize);

        }

        /// <summary>
        /// 获取所有消息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="itemCount"></param>
        /// <returns></returns>
        public static List<Infomation> GetAllNotices(long userID, int currentPage, int pageSize, out long itemCount)
        {
            SqliteDataProvider dataprovider = Singleton<SqliteDataProvider>.Instance;
            // This is the same query as for announcements, but type 2 selects notices.
            return dataprovider.GetInfoList(userID, 2, currentPage, pageSize, out itemCount);

        }

        /// <summary>
        /// 获取最新的通知
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="latestID"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public static List<Infomation> GetLatestNotices(long userID, long latestID, int pageSize)
        {
            SqliteDataProvider dataprovider = Singleton<SqliteDataProvider>.Instance;
            return dataprovider.GetInfoList(userID, 2, latestID, pageSize);
        }

        

        /// <summary>
        /// 根据公告ID获取公告信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Infomation GetInfo(long id)
        {
            SqliteDataProvider dataprovider = Singleton<SqliteDataProvider>.Instance;
            return dataprovider.GetInfo(id);
        }

        /// <summary>
        /// 设置公告阅读
        /// </summary>
        /// <param name="id"></param>
        /// <param name="read"></param>
        public static void SetRead(long id, char read)
        {
            SqliteDataProvider dataprovider = Singleton<SqliteDataProvider>.Instance;
            // read is passed to the provider as a single character; no value is checked here.
            dataprovider.SetRead(id, read);
        }

        /// <summary>
        /// The item is stored as given; no ID or time is set here.
        /// </summary>
        public static void AddInformation(Infomation info)
        {
            var dataprovider = Singleton<SqliteDataProvider>.Instance;
            dataprovider.AddInfomation(info);
        }
        #endregion
        #region 新闻

        /// <summary>
        /// 获取所有的新闻
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="itemCount"></param>
        /// <returns></returns>
        public static List<News> GetAllNews(long userID, int currentPage, int pageSize, out long itemCount)
        {
            SqliteDataProvider dataprovider = Singleton<SqliteDataProvider>.Instance;
            return dataprovider.GetNewsList(userID, currentPage, pageSize, out itemCount);
        }

        /// <summary>
        /// 获取最新的新闻
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="latestID"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public static List<News> GetLatestNews(long userID, long latestID, int pageSize)
        {
            SqliteDataProvider dataprovider = Singleton<SqliteDataProvider>.Instance;
            return dataprovider.GetNewsList(userID, latestID, pageSize);
        }


        /// <summary>
        /// 获取订阅源列表
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static List<Subscription> GetSubscription(long userID)
        {
            SqliteDataProvider dataprovider = Singleton<SqliteDataProvider>.Instance;
            List<Subscription> subs = dataprovider.GetSubscription(userID);
            // A user with no subscriptions of their own gets the list returned by the
            // parameterless query, so the result is empty only when that list is empty too.
            if (subs.Count == 0)
            {
                subs = dataprovider.GetSubscription();
            }
            return subs;
        }

        /// <summary>
        /// 同步订阅源
        /// </summary>
        /// <param name="userID"></param>
        public static void SyncNews(long userID)
        {
            SqliteDataProvider dataprovider = Singleton<SqliteDataProvider>.Instance;
            FeedReaderSettings settings = new FeedReaderSettings();
            settings.ReadModules = false;
            List<Subscription> subs = GetSubscription(userID);
            foreach (var sub in subs)
            {
                // Feeds are read one after another. A feed whose read reports errors adds nothing,
                // and the loop moves on to the next subscription.
                Feed rssFeed = FeedReader.Read(sub.RSS, settings);
                if (FeedReader.HasErrors)
                {
                }
                else
                {
                    rssFeed.Items.Reverse();
                    foreach (var item in rssFeed.Items)
                    {
                        // The hash below does not include userID, so whether a second user syncing
                        // the same feed gets new rows depends on how ExitsNews matches.
                        News news = new News();
                        news.Code = sub.Code;
                        news.UserID = userID;
                        // CreateTime is the sync time, not the item's publication time. Null
                        // titles and bodies become empty strings so the hash input below is never
                        // null.
                        news.CreateTime = System.DateTime.Now;
                        news.Title = item.Title == null ? string.Empty : item.Title;
                        news.Body = item.ContentOrSummary == null ? string.Empty : item.ContentOrSummary;
                        // Only the first web link is kept; an item with none leaves Link unset.
                        if (item.WebUris.Count > 0)
                        {
                            news.Link = item.WebUris[0].Uri;
                        }
                        StringBuilder strTitle = new StringBuilder();
                        strTitle.Append(sub.Code);
                        strTitle.Append(news.Title);
                        strTitle.Append(news.Body);
                        // The Guid is the MD5 of code, title and body joined without separators.
                        // The same item read in a later sync therefore hashes to the same value
                        // and is skipped by the check below.
                        news.Guid = Cryptograph.GetMD5(strTitle.ToString());
                        if (!dataprovider.ExitsNews(news.Guid))
                        {
                            dataprovider.AddNews(news);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
