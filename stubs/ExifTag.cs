// Stand-in for the outside library LevDan.Exif: one tag of an ExifTagCollection.
namespace LevDan.Exif
{
	public class ExifTag
	{
		public ExifTag(string value)
		{
			Value = value;
		}

		public string Value { get; private set; }
	}
}
