using System.Collections.Generic;
using System.Threading.Tasks;

using ObviTec.UI.Views;

using Xamarin.Forms;

namespace ObviTec.Services
{
    /// <summary>
    /// A navigation-related service.
    /// Intended to replace direct use of Xamarin.Forms.NavigationPage for easier re-test after Xamarin API changes.
    /// </summary>
    public interface INavigationService
    {
        NavigationPage MainPage { get; }

        PageBase StartPage { get; set; }

        PageBase CurrentPage { get; }

        Task<Page> PopAsync();

        Task DisplayAlert(string title, string message, string cancel);

        Task<bool> DisplayAlert(string title, string message, string accept, string cancel);

        /// <summary>
        /// Generic action sheet in which each button label is paired with the value that is
        /// returned when it is chosen; cancel and destruction may be null.
        /// </summary>
        Task<T> DisplayActionSheet<T>(
            string title,
            KeyValuePair<string, T>? cancel,
            KeyValuePair<string, T>? destruction,
            params KeyValuePair<string, T>[] buttons);
    }
}
