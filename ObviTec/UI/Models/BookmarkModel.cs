/*
 * A server's name and URL, plus a LastAccessed local timestamp.
 */
using System;

namespace ObviTec.UI.Models
{
    public class BookmarkModel
    {
        public string Name { get; set; }
        public string Url { get; set; }
        public DateTime LastAccessed { get; set; }
    }
}
