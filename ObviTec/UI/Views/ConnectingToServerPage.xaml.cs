/*
 * Only builds its XAML layout and passes the given view model type to the base page.
 */
using System;

namespace ObviTec.UI.Views
{
    public partial class ConnectingToServerPage : PageBase
    {
        public ConnectingToServerPage(Type viewModelType)
            : base(viewModelType)
        {
            InitializeComponent();
        }
    }
}
