/*
 * Declares file existence checks, text reads and writes, and opening a read stream by filename.
 * Every member takes a useUserStorage flag defaulting to true, and existence checks and text reads
 * come in both synchronous and asynchronous forms.
 */
using System.IO;
using System.Threading.Tasks;

namespace ObviTec.Services
{
    public interface IFileService
    {
        bool Exists(string filename, bool useUserStorage = true);
        Task<bool> ExistsAsync(string filename, bool useUserStorage = true);
        Task WriteTextAsync(string filename, string text, bool useUserStorage = true);
        string ReadText(string filename, bool useUserStorage = true);
        Task<string> ReadTextAsync(string filename, bool useUserStorage = true);
        Stream OpenReadFileStream(string filename, bool useUserStorage = true);
    }
}
