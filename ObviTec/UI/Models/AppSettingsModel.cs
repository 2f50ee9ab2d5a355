/*
 * Holds the stored bookmarks as an enumerable collection.
 */
using System.Collections.Generic;

namespace ObviTec.UI.Models
{
	public class AppSettingsModel
	{
        public IEnumerable<BookmarkModel> Bookmarks { get; set; }
    }
}
