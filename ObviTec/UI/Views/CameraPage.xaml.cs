/*
 * Code-behind for a full-screen page with navigation chrome hidden. The done tap broadcasts a
 * go-back message through the messaging service, and the zoom taps are forwarded to the bound view
 * model.
 */
using ObviTec.Data.Services;
using ObviTec.UI.Messages;
using ObviTec.UI.ViewModels;
using System;
using Xamarin.Forms;

namespace ObviTec.UI.Views
{
    public partial class CameraPage : PageBase
    {
        public CameraPage(Type viewModelType)
            : base(viewModelType)
        {
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();
        }

        protected void OnDoneTapped(object sender, EventArgs args)
        {
            // The service is resolved again on every tap rather than kept in a field.
            Resolver.Resolve<IMessagingService>().Send<NativeGoBackMessage>(new NativeGoBackMessage());
        }

        protected void OnZoomMinTapped(object sender, EventArgs args)
        {
            var cameraVm = ViewModel as CameraPageViewModel;
            // If the view model is of another type or missing, the tap does nothing.
            if (cameraVm == null) return;

            cameraVm.OnZoomMinTapped();
        }

        protected void OnZoomMaxTapped(object sender, EventArgs args)
        {
            var cameraVm = ViewModel as CameraPageViewModel;
            if (cameraVm == null) return;

            cameraVm.OnZoomMaxTapped();
        }
    }
}
