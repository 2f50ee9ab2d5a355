/*
 * Add-bookmark page that hands its view model type and messaging service to
 * UpdateBookmarkPageBase, then builds its XAML content.
 */
using System;
using ObviTec.Data.Services;

namespace ObviTec.UI.Views
{
    public partial class AddBookmarkPage : UpdateBookmarkPageBase
    {
        public AddBookmarkPage(Type viewModelType, IMessagingService messagingService)
            : base(viewModelType, messagingService)
        {
            InitializeComponent();
        }
    }
}
