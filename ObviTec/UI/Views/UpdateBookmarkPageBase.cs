using System;
using ObviTec.Data.Services;

namespace ObviTec.UI.Views
{
    /// <summary>
    /// Base for the add and edit bookmark pages; the navigation service pops a page of this type
    /// once the bookmarks are updated.
    /// </summary>
    public class UpdateBookmarkPageBase : PageBase
    {
        public UpdateBookmarkPageBase(Type viewModelType, IMessagingService messagingService)
            : base(viewModelType, messagingService)
        {
        }
    }
}
