// Stand-in for the Java runtime types that Xamarin.Android binds (Java.Lang, Java.IO), as far as
// the app uses them; Java files are plain files under the phone's storage root.
using System.IO;

namespace Java.Lang
{
	public class Object : Android.Runtime.IJavaObject, System.IDisposable
	{
		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// This stub does nothing here; Xamarin.Android's Java.Lang.Object releases its Java peer
		/// on disposal.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
		}
	}

	public class Exception : System.Exception
	{
		public Exception(string message) : base(message)
		{
		}
	}

	public class Integer : Object
	{
		readonly int _value;

		public Integer(int value)
		{
			_value = value;
		}

		public float FloatValue() => _value;
	}
}

namespace Java.IO
{
	public class IOException : Java.Lang.Exception
	{
		public IOException(string message) : base(message)
		{
		}
	}

	public class FileNotFoundException : IOException
	{
		public FileNotFoundException(string message) : base(message)
		{
		}
	}

	public class File : Java.Lang.Object
	{
		public File(string path)
		{
			AbsolutePath = Path.GetFullPath(path);
		}

		public File(File parent, string child) : this(Path.Combine(parent.AbsolutePath, child))
		{
		}

		public string AbsolutePath { get; }

		public bool Mkdirs()
		{
			if (Directory.Exists(AbsolutePath))
			{
				return false;
			}
			// A directory that cannot be made throws here, where Java's mkdirs returns false.
			Directory.CreateDirectory(AbsolutePath);
			return true;
		}

		public override string ToString() => AbsolutePath;
	}

	public class FileOutputStream : Java.Lang.Object
	{
		readonly FileStream _stream;

		public FileOutputStream(File file)
		{
			_stream = new FileStream(file.AbsolutePath, FileMode.Create);
		}

		public void Write(byte[] buffer) => _stream.Write(buffer, 0, buffer.Length);

		public void Close() => _stream.Dispose();

		protected override void Dispose(bool disposing) => _stream.Dispose();
	}
}

namespace Java.Lang
{
	public class RuntimeException : Exception
	{
		public RuntimeException(string message) : base(message)
		{
		}
	}

	public class IllegalArgumentException : RuntimeException
	{
		public IllegalArgumentException(string message) : base(message)
		{
		}
	}
}
