/*
 * Owns the app's single NavigationPage and drives it from messages. The constructor subscribes to
 * navigation, connection, bookmark, camera and web-view messages, and each handler is marshalled
 * to the main thread through the platform device before it touches the page stacks. StartPage must
 * be set before any handler or helper uses MainPage, because that assignment creates MainPage.
 * Pages come from the resolver; a connection attempt shows a modal connecting page, which a
 * success message pops. Alert and action-sheet helpers forward to MainPage.
 */
namespace ObviTec.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;

    using ObviTec.Data.Messages;
    using ObviTec.Data.Services;
    using ObviTec.UI.Messages;
    using ObviTec.UI.Views;

    using Autofac.Core.Registration;

    using Xamarin.Forms;

    public class NavigationService : INavigationService
    {
        private IMessagingService _messagingService;
        private IPlatformIndependentDevice _device;
        /// <summary>
        /// Created by the first StartPage assignment and never replaced afterwards.
        /// </summary>
        private NavigationPage _mainPage;
        private PageBase _startPage;

        public NavigationPage MainPage
        {
            get
            {
                return this._mainPage;
            }
        }

        public PageBase StartPage
        {
            get
            {
                return this._startPage;
            }
            set
            {
                // Once a start page is set, later assignments are ignored, so the root page and
                // its navigation page stay fixed.
                if (this._startPage != null)
                {
                    return;
                }

                this._startPage = value;
                this._mainPage = new NavigationPage(this._startPage);
            }
        }

        public PageBase CurrentPage
        {
            get
            {
                if (this.MainPage == null)
                {
                    return null;
                }
                // Null when the top page is not a PageBase, as well as before MainPage exists.
                return this.MainPage.CurrentPage as PageBase;
            }
        }

        /// <summary>
        /// The top modal page, except that a NavigationPage on top counts as none; null when no
        /// modal is shown or before MainPage exists.
        /// </summary>
        public Page CurrentModal
        {
            get
            {
                if (this.MainPage == null)
                {
                    return null;
                }

                if (this.MainPage.Navigation.ModalStack.Count == 0)
                {
                    return null;
                }

                var last = this.MainPage.Navigation.ModalStack.Last();
                if (last is NavigationPage)
                {
                    return null;
                }

                return last;
            }
        }

        public NavigationService(IMessagingService messagingService, IPlatformIndependentDevice device)
        {
            this._messagingService = messagingService;
            this._device = device;

            this.SubscribeToMessages();
        }

        private void SubscribeToMessages()
        {
            this._messagingService.Subscribe<NavigateToPageMessage>(
                this,
                (message) =>
                {
                    this._device.BeginInvokeOnMainThread(async () =>
                    {
                        // Targets are short class names resolved only within ObviTec.UI.Views; an
                        // unknown name gives an alert instead of an exception.
                        var type = Type.GetType($"ObviTec.UI.Views.{message.Target}");
                        if (type == null)
                        {
                            this.ShowMissingPageAlert(message.Target);
                            return;
                        }

                        try
                        {
                            // An unregistered page type lands in the catch below and shows the
                            // same alert as an unknown name. The model is copied into the view
                            // model only when the message has a model and the page has a view
                            // model.
                            var page = Resolver.Resolve(type) as PageBase;
                            if (message.Model != null && page.ViewModel != null)
                            {
                                page.ViewModel.Model = message.Model;
                            }

                            // The message decides whether the pushed page shows a back button.
                            NavigationPage.SetHasBackButton(page, message.ShowBackButton);
                            await this.MainPage.Navigation.PushAsync(page);
                        }
                        catch (ComponentNotRegisteredException)
                        {
                            this.ShowMissingPageAlert(message.Target);
                        }
                    });
                });

            this._messagingService.Subscribe<NativeGoBackMessage>(
                this,
                (message) =>
                {
                    this._device.BeginInvokeOnMainThread(async () =>
                    {
                        // The start page is never popped, so a native back press on the root does
                        // nothing.
                        if (this.CurrentPage != this.StartPage)
                        {
                            await this.MainPage.Navigation.PopAsync(true);
                        }
                    });
                });

            this._messagingService.Subscribe<ConnectToServerMessage>(
                this,
                (message) =>
                {
                    this._device.BeginInvokeOnMainThread(() =>
                    {
                        // A connect message without a bookmark is ignored.
                        if (message.Bookmark == null)
                        {
                            return;
                        }

                        // Both calls start without animation in this order; the connecting page
                        // stays modal until a success message or the bookmarks-page path removes
                        // it.
                        this.MainPage.Navigation.PopToRootAsync(false);
                        this.MainPage.Navigation.PushModalAsync(Resolver.Resolve<ConnectingToServerPage>(), false);
                    });
                });

            this._messagingService.Subscribe<OnConnectToServerSuccessMessage>(
                this,
                (message) =>
                {
                    this._device.BeginInvokeOnMainThread(async () =>
                    {
                        // Only a modal that is not a NavigationPage, such as the connecting page,
                        // is popped.
                        if (this.CurrentModal == null)
                        {
                            return;
                        }

                        await this.MainPage.Navigation.PopModalAsync(true);
                    });
                });

            this._messagingService.Subscribe<ConnectToServerErrorMessage>(
                this,
                (message) =>
                {
                    this._device.BeginInvokeOnMainThread(async () =>
                    {
                        // On the home page an error also closes any modal and pushes the bookmarks
                        // page; on any other page only the alert is shown.
                        if (this.CurrentPage is HomePage)
                        {
                            await this.ShowBookmarksPageOnCancel();
                        }

                        var sb = new StringBuilder();
                        sb.Append("Error connecting to the CALVEFEN server:\n");
                        if (message.Bookmark != null)
                        {
                            sb.Append($"{message.Bookmark.Url}\n");
                        }

                        sb.Append($"{message.Description}");

                        await this.DisplayAlert("Connection Error", sb.ToString(), "Ok");
                    });
                });

            this._messagingService.Subscribe<OnWebNavigationStoppedMessage>(
                this,
                message =>
                    {
                        this._device.BeginInvokeOnMainThread(
                            async () =>
                                {
                                    // Stopping web navigation always returns to the bookmarks
                                    // page; the alert appears only when a description was given.
                                    await this.ShowBookmarksPageOnCancel();
                                    if (!string.IsNullOrWhiteSpace(message.Description))
                                    {
                                        await this.DisplayAlert("Connection Error", message.Description, "Ok");
                                    }
                                });
                    });

            this._messagingService.Subscribe<OnBookmarksUpdatedMessage>(
                this,
                (message) =>
                    {
                        this._device.BeginInvokeOnMainThread(
                            async () =>
                                {
                                    // Pop the update bookmark page off the navigation stack
                                    if (this.CurrentPage is UpdateBookmarkPageBase)
                                    {
                                        await this.MainPage.Navigation.PopAsync();
                                    }
                                });
                    });

            this._messagingService.Subscribe<CloseCameraMessage>(
                this,
                (message) =>
                {
                    this._device.BeginInvokeOnMainThread(
                        async () =>
                        {
                            // Closing the camera returns to the root page only when the camera
                            // page is on top.
                            if (this.CurrentPage is CameraPage)
                            {
                                await this.MainPage.Navigation.PopToRootAsync(true);
                            }
                        });
                });
        }

        /// <summary>
        /// Closes any non-navigation modal without animation, then pushes a new bookmarks page
        /// without a back button on top of the current stack; earlier pages stay beneath it.
        /// </summary>
        private async Task ShowBookmarksPageOnCancel()
        {
            if (this.CurrentModal != null)
            {
                await this.MainPage.Navigation.PopModalAsync(false);
            }

            var page = Resolver.Resolve<BookmarksPage>();
            NavigationPage.SetHasBackButton(page, false);
            await this.MainPage.Navigation.PushAsync(page, false);
        }

        private void ShowMissingPageAlert(string pageName)
        {
            // Reports the missing target by its name in an alert on MainPage.
            this.MainPage.DisplayAlert("Page does not exist", pageName, "Ok");
        }

        /// <summary>
        /// This and the alert helpers below forward to MainPage, so StartPage must already be set.
        /// </summary>
        public Task<Page> PopAsync()
        {
            return this.MainPage.Navigation.PopAsync();
        }

        public Task DisplayAlert(string title, string message, string cancel)
        {
            return this.MainPage.DisplayAlert(title, message, cancel);
        }

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            return this.MainPage.DisplayAlert(title, message, accept, cancel);
        }

        /// <summary>
        /// Shows an action sheet labelled with the button keys and maps the tapped label back to
        /// its value. The cancel and destruction entries are added to the lookup after the buttons,
        /// so they overwrite a button with the same label. Example: with cancel ("Cancel", X) and
        /// button ("Connect", A), tapping "Connect" returns A, and dismissing the sheet returns X.
        /// </summary>
        public async Task<T> DisplayActionSheet<T>(
            string title,
            KeyValuePair<string, T>? cancel,
            KeyValuePair<string, T>? destruction,
            params KeyValuePair<string, T>[] buttons)
        {
            // Convert kvp into a dictionary.
            var buttonDictionary = new Dictionary<string, T>();
            foreach (var button in buttons)
            {
                // A later button with a duplicate label replaces the earlier value in the lookup.
                buttonDictionary[button.Key] = button.Value;
            }

            string cancelKey = null;
            if (cancel != null)
            {
                cancelKey = cancel.Value.Key;
                buttonDictionary[cancelKey] = cancel.Value.Value;
            }

            string destructionKey = null;
            if (destruction != null)
            {
                destructionKey = destruction.Value.Key;
                buttonDictionary[destructionKey] = destruction.Value.Value;
            }

            // Only the buttons' keys are listed as ordinary entries; the cancel and destruction
            // labels go in their own slots.
            var result = await this.MainPage.DisplayActionSheet(title, cancelKey, destructionKey, buttons.Select(kvp => kvp.Key).ToArray());
            // A sheet dismissed with the back key or a tap outside answers null; that, or a label
            // that is not a key, is taken as the cancel entry, or as default(T) without one.
            if (result == null || !buttonDictionary.ContainsKey(result))
            {
                return cancel != null ? cancel.Value.Value : default(T);
            }

            return buttonDictionary[result];
        }
    }
}
