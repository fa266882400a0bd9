// Stand-in for FeedDotNet's feed model: only what 022 InfomationManager.SyncNews reads.
using System.Collections.Generic;

namespace FeedDotNet.Common
{
    public class Feed
    {
        public Feed()
        {
            Items = new List<FeedItem>();
        }

        public List<FeedItem> Items { get; private set; }
    }

    public class FeedItem
    {
        public FeedItem()
        {
            WebUris = new List<FeedUri>();
        }

        public string Title { get; set; }

        /// <summary>
        /// The item's content, or its summary when it has no text content.
        /// </summary>
        public string ContentOrSummary { get; set; }

        public List<FeedUri> WebUris { get; private set; }
    }

    public class FeedUri
    {
        public FeedUri(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; private set; }
    }
}
