/*
 * Bookmarks page built from XAML; PageBase resolves its messaging service.
 */
using System;

namespace ObviTec.UI.Views
{
    public partial class BookmarksPage : PageBase
    {
        public BookmarksPage(Type viewModelType)
            : base(viewModelType)
        {
            InitializeComponent();
        }
    }
}
