/*
 * Holds the bookmark list in memory and mirrors it to a JSON settings file. The constructor loads
 * the file, or creates and saves an empty model when none exists. Each create, update or delete
 * assigns a changed copy of the list and rewrites the whole file.
 */
namespace ObviTec
{
	using System.Collections.Generic;
	using Data.Services;
	using Services;
	using System.Linq;
	using UI.Models;

	public class AppSettings : IAppSettings
	{
		private const string SETTINGS_FILE_NAME = "AppSettings.json";
		private readonly IFileService _fileService;
		private readonly IJsonService _jsonService;
		private AppSettingsModel _model;

		public AppSettings(IFileService fileService, IJsonService jsonService)
		{
			_fileService = fileService;
			_jsonService = jsonService;
			LoadSettingsFromFile();
		}

		public IEnumerable<BookmarkModel> GetBookmarks()
		{
			return _model == null || _model.Bookmarks == null
				? new List<BookmarkModel>()
				: _model.Bookmarks;
		}

		public BookmarkModel GetDefaultBookmark()
		{
			// Picks the most recently accessed bookmark; if two share the same LastAccessed, the
			// stable descending sort keeps their list order, so the earlier one wins.
			if (_model == null || _model.Bookmarks == null || _model.Bookmarks.Count() == 0)
			{
				return null;
			}
			return _model.Bookmarks.OrderByDescending(s => s.LastAccessed).First();
		}

		public void CreateBookmark(BookmarkModel bookmark)
		{
			var list = _model.Bookmarks.ToList();
			list.Add(bookmark);
			_model.Bookmarks = list;
			SaveSettings();
		}

		public void UpdateBookmark(BookmarkModel currentBookmark, BookmarkModel newBookmark)
		{
			// Matching uses BookmarkModel's equality, and an unknown bookmark changes and saves
			// nothing. The replacement goes to the end of the list, not to the old position.
			if (!_model.Bookmarks.Contains(currentBookmark))
			{
				return;
			}
			var list = _model.Bookmarks.ToList();
			list.Remove(currentBookmark);
			list.Add(newBookmark);
			_model.Bookmarks = list;
			SaveSettings();
		}

		public void DeleteBookmark(BookmarkModel bookmark)
		{
			if (!_model.Bookmarks.Contains(bookmark))
			{
				return;
			}
			var list = _model.Bookmarks.ToList();
			list.Remove(bookmark);
			_model.Bookmarks = list;
			SaveSettings();
		}

		private void LoadSettingsFromFile()
		{
			if (!_fileService.Exists(SETTINGS_FILE_NAME, true))
			{
				CreateSettings();
				return;
			}
			var fileText = _fileService.ReadText(SETTINGS_FILE_NAME, true);
			_model = _jsonService.DeserializeObject<AppSettingsModel>(fileText);
		}

		private void CreateSettings()
		{
			_model = new AppSettingsModel()
			{
				Bookmarks = new List<BookmarkModel>()
			};
			SaveSettings();
		}

		private void SaveSettings()
		{
			// Makes sure the file always holds a list, never null, for the next load.
			if (_model.Bookmarks == null)
			{
				_model.Bookmarks = new List<BookmarkModel>();
			}
			var fileText = _jsonService.SerializeObject(_model);
			_fileService.WriteTextAsync(SETTINGS_FILE_NAME, fileText, true);
		}
	}
}
