using Android.Content;
using ObviTec.Data.Services;
using ObviTec.Droid.Core;

namespace ObviTec.Droid
{
    /// <summary>
    /// Resolves from the container that AndroidAutofacConfig builds for the application context.
    /// </summary>
    public class AndroidAutofacResolver : AutofacResolverBase
    {
        public AndroidAutofacResolver(Context applicationContext)
        {
            LifetimeScope = AndroidAutofacConfig.RegisterDependencies(applicationContext);
        }
    }
}
