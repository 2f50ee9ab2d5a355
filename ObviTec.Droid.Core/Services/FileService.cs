/*
 * Reads, writes and checks files. Each name is resolved either as given or inside the app's
 * Personal folder, depending on useUserStorage.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ObviTec.Services;

namespace ObviTec.Droid.Core.Services
{
    /// <summary>
    /// File service.
    /// </summary>
    public class FileService : IFileService
    {
        public bool Exists(string filename, bool useUserStorage)
        {
            return File.Exists(GetFilePath(filename, useUserStorage));
        }
        
        public async Task<bool> ExistsAsync(string filename, bool useUserStorage)
        {
            // Does its work synchronously. The returned task is already complete.
            return await Task.FromResult<bool>(Exists(filename, useUserStorage));
        }

        public async Task WriteTextAsync(string filename, string text, bool useUserStorage)
        {
            var filePath = GetFilePath(filename, useUserStorage);
            // CreateText creates or overwrites the file. Disposing the writer flushes the text.
            using (StreamWriter writer = File.CreateText(filePath))
            {
                await writer.WriteAsync(text);
            }
        }
        
        public string ReadText(string filename, bool useUserStorage)
        {
            var filePath = GetFilePath(filename, useUserStorage);
            // A missing file makes File.OpenText throw rather than return null.
            using (StreamReader reader = File.OpenText(filePath))
            {
                return reader.ReadToEnd();
            }
        }

        public async Task<string> ReadTextAsync(string filename, bool useUserStorage)
        {
            var filePath = GetFilePath(filename, useUserStorage);
            using (StreamReader reader = File.OpenText(filePath))
            {
                return await reader.ReadToEndAsync();
            }
        }

        public Stream OpenReadFileStream(string filename, bool useUserStorage)
        {
            // The caller owns the returned stream and must dispose it.
            return File.OpenRead(GetFilePath(filename, useUserStorage));
        }

        /// <summary>
        /// False returns the name unchanged, so it must already be a usable path. True joins it to
        /// the Personal folder, for example "notes.txt" becomes that folder plus "notes.txt". A
        /// rooted name comes back unchanged from Path.Combine.
        /// </summary>
        private string GetFilePath(string filename, bool useUserStorage)
        {
            if (!useUserStorage)
            {
                return filename;
            }

            var documentsPath =
                Environment.GetFolderPath(Environment.SpecialFolder.Personal); // Documents folder
            var filePath = Path.Combine(documentsPath, filename);
            return filePath;
        }
    }
}
