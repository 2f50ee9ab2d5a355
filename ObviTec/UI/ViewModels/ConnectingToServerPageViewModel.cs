/*
 * Guards the connecting page with a 90-second timeout. Appearing starts the timer through the
 * timeout service and disappearing cancels it, so the timer fires only if the page stays up for
 * the whole period. When it fires, it switches to the main thread and runs the stop-navigation
 * command with a fixed error text.
 */
namespace ObviTec.UI.ViewModels
{
    using System.Windows.Input;

    using ObviTec.Services;

    public class ConnectingToServerPageViewModel : ViewModelBase
    {
        #region Fields

        private IPlatformIndependentDevice _device;
        private ITimeoutService _timeoutService;
        private TimeoutHandle _connectingTimeoutHandle;

        #endregion

        #region Properties

        public ICommand StopNavigation { get; protected set; }

        #endregion

        #region Constructor

        public ConnectingToServerPageViewModel(
            IPlatformIndependentDevice device,
            ITimeoutService timeoutService,
            ICommand webViewStopNavigationCommand)
        {
            this._device = device;
            this._timeoutService = timeoutService;

            StopNavigation = webViewStopNavigationCommand;
        }

        #endregion

        #region Methods

        public override void OnAppearing()
        {
            base.OnAppearing();
            StartTimeout();
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();
            CancelTimeout();
        }

        private void StartTimeout()
        {
            // Each appearing stores a new handle, and CancelTimeout later cancels that handle.
            this._connectingTimeoutHandle = this._timeoutService.Start(90000, ConnectionTimeout);
        }

        private void CancelTimeout()
        {
            // Does nothing when no timer is pending, so disappearing a second time does no harm.
            if (this._connectingTimeoutHandle == null)
            {
                return;
            }

            this._timeoutService.Cancel(this._connectingTimeoutHandle);
            this._connectingTimeoutHandle = null;
        }

        private void ConnectionTimeout()
        {
            // The thread the timeout callback runs on is not assumed, so the command is marshalled
            // onto the main thread.
            this._device.BeginInvokeOnMainThread(() =>
                {
                    StopNavigation.Execute("Unknown error connecting to server.");
                });
        }

        #endregion
    }
}
