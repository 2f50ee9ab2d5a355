/*
 * Serves WebView requests for URLs that the URL transformer knows. It maps each one to a local
 * file path or a content URI and streams it back as a JPEG response. CalvefenWebViewClient tries
 * handlers like this one on each resource request, and a null response leaves the request to the
 * WebView's normal loading.
 */
using System.IO;
using Android.Net;
using Android.Util;
using Android.Webkit;
using ObviTec.Data.Services;
using ObviTec.Services;

namespace ObviTec.Droid.Core.Services
{
    /// <summary>
    /// Android-specific library for loading image assets in Web View.
    /// </summary>
    public class AssetRequestHandler : IWebRequestHandler
    {
        private IFileService _fileService;
        private IUrlTransformer _urlTransformer;

        public AssetRequestHandler(IFileService fileService, IUrlTransformer urlTransformer)
        {
            _fileService = fileService;
            _urlTransformer = urlTransformer;
        }

        public bool ShouldHandleRequest(string url)
        {
            return _urlTransformer.ContainsUrl(url);
        }

        public WebResourceResponse GetResponse(string url)
        {
            // Checks again, so a direct call for an unknown URL returns null instead of a
            // transformed path.
            if (!ShouldHandleRequest(url))
            {
                return null;
            }
           
            var modifiedUrl = _urlTransformer.GetUrl(url);
            var uri = Uri.Parse(modifiedUrl);
           
            Log.Info("AssetRequestHandler", "Get resource: {0}", modifiedUrl);
            
            Stream stream = null;
            // Only two forms are read: content URIs through the content resolver, and scheme-less
            // strings such as "/sdcard/a.jpg" as file paths. Any other scheme yields a null
            // response.
            if (uri.Scheme == "content")
            {
                stream = GetStreamFromContentUri(uri);
            } 
            else if (uri.Scheme == null)
            {            
                stream = GetStreamFromPath(modifiedUrl);
            }

            if (stream == null)
            {
                return null;
            }

            // Every response is labeled image/jpeg with no encoding, whatever the file holds.
            return new WebResourceResponse("image/jpeg", null, stream);
        }
        
        private Stream GetStreamFromPath(string path)
        {
            // False means the path is used as given, not under user storage.
            if (!_fileService.Exists(path, false))
            {
                return null;
            }
            
            return _fileService.OpenReadFileStream(path, false);
        }

        /// <summary>
        /// Null when the provider can't open the URI, such as for a deleted item, as
        /// GetStreamFromPath answers for a missing file.
        /// </summary>
        private Stream GetStreamFromContentUri(Uri uri)
        {
            var applicationService = Resolver.Resolve<IApplicationService>();
            try
            {
                return applicationService.ApplicationContext.ContentResolver.OpenInputStream(uri);
            }
            catch (Java.IO.FileNotFoundException)
            {
                return null;
            }
        }
    }
}
