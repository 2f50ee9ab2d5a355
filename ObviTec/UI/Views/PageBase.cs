using System;
using ObviTec.Data.Services;
using ObviTec.UI.ViewModels;
using Xamarin.Forms;

namespace ObviTec.UI.Views
{
    /// <summary>
    /// Base for the app's pages: creates the view model of the given type through the Resolver,
    /// binds the page to it and hands it the page's appearing and disappearing.
    /// </summary>
    public class PageBase : ContentPage
    {
        protected IMessagingService _messagingService;

        public ViewModelBase ViewModel { get; private set; }

        /// <summary>
        /// Read by the activity's back key: a page shown without a back button swallows it.
        /// </summary>
        public virtual bool CanGoBack
        {
            get { return NavigationPage.GetHasBackButton(this); }
        }

        public PageBase(Type viewModelType)
            : this(viewModelType, Resolver.Resolve<IMessagingService>())
        {
        }

        public PageBase(Type viewModelType, IMessagingService messagingService)
        {
            _messagingService = messagingService;
            ViewModel = Resolver.Resolve(viewModelType) as ViewModelBase;
            BindingContext = ViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel?.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ViewModel?.OnDisappearing();
        }
    }
}
