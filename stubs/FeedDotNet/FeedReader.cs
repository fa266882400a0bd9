// Stand-in for FeedDotNet: the members that 022 InfomationManager.SyncNews calls, written here
// over the framework's syndication reader (System.ServiceModel.Syndication, RSS 2.0 and Atom 1.0).
using System;
using System.ServiceModel.Syndication;
using System.Xml;
using FeedDotNet.Common;

namespace FeedDotNet
{
    /// <summary>
    /// Options for reading a feed.
    /// </summary>
    public class FeedReaderSettings
    {
        /// <summary>
        /// Whether extension elements are read; only the core item fields are read here either way.
        /// </summary>
        public bool ReadModules { get; set; }
    }

    /// <summary>
    /// Reads a feed from a URL. HasErrors tells whether the last Read failed.
    /// </summary>
    public static class FeedReader
    {
        [ThreadStatic]
        private static bool hasErrors;

        public static bool HasErrors
        {
            get { return hasErrors; }
        }

        public static Feed Read(string url, FeedReaderSettings settings)
        {
            Feed feed = new Feed();
            try
            {
                SyndicationFeed source;
                using (XmlReader reader = XmlReader.Create(url))
                {
                    source = SyndicationFeed.Load(reader);
                }

                foreach (SyndicationItem item in source.Items)
                {
                    FeedItem fi = new FeedItem();
                    fi.Title = item.Title == null ? null : item.Title.Text;

                    TextSyndicationContent content = item.Content as TextSyndicationContent;
                    if (content != null && !string.IsNullOrEmpty(content.Text))
                    {
                        fi.ContentOrSummary = content.Text;
                    }
                    else if (item.Summary != null)
                    {
                        fi.ContentOrSummary = item.Summary.Text;
                    }

                    foreach (SyndicationLink link in item.Links)
                    {
                        if (link.Uri != null && (string.IsNullOrEmpty(link.RelationshipType) || link.RelationshipType == "alternate"))
                        {
                            fi.WebUris.Add(new FeedUri(link.Uri.ToString()));
                        }
                    }
                    feed.Items.Add(fi);
                }
                hasErrors = false;
            }
            catch (Exception)
            {
                hasErrors = true;
            }
            return feed;
        }
    }
}
