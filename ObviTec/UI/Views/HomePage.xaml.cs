/*
 * Home page built from XAML, passing its view model type and messaging service to PageBase.
 */
using System;
using ObviTec.Data.Services;

namespace ObviTec.UI.Views
{
    public partial class HomePage : PageBase
    {
        public HomePage(Type viewModelType, IMessagingService messagingService)
            : base(viewModelType, messagingService)
        {
            InitializeComponent();
        }
    }
}
