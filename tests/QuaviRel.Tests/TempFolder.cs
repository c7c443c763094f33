using System;
using System.IO;
using Xunit;

// RenamerUtilities keeps the name being parsed in a static field: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuaviRel.Tests
{
	/// <summary>
	/// A folder of its own for each test, deleted afterwards.
	/// </summary>
	public class TempFolder : IDisposable
	{
		public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "quavirel-" + Guid.NewGuid().ToString("N"));

		public TempFolder()
		{
			Directory.CreateDirectory(Path);
		}

		public string File(string name, byte[] content)
		{
			string file = System.IO.Path.Combine(Path, name);
			System.IO.File.WriteAllBytes(file, content);
			return file;
		}

		public void Dispose()
		{
			Directory.Delete(Path, true);
		}
	}
}
