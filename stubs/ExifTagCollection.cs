// Stand-in for the outside library LevDan.Exif: reads the Exif tags of an image through
// MetadataExtractor (IFD0 and Exif SubIFD, looked up by tag id).
using System;
using System.Collections.Generic;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;

namespace LevDan.Exif
{
	public class ExifTagCollection
	{
		readonly List<ExifDirectoryBase> directories;

		/// <summary>
		/// Throws when the file cannot be read or holds no Exif data.
		/// </summary>
		public ExifTagCollection(string path)
		{
			directories = ImageMetadataReader.ReadMetadata(path).OfType<ExifDirectoryBase>()
				.Where(d => d is ExifIfd0Directory || d is ExifSubIfdDirectory).ToList();
			if (directories.Count == 0)
			{
				throw new ArgumentException("No Exif data in " + path);
			}
		}

		/// <summary>
		/// The tag with this id; a tag the file lacks has an empty Value. Rationals read "n/d".
		/// </summary>
		public ExifTag this[int id]
		{
			get
			{
				ExifDirectoryBase directory = directories.FirstOrDefault(d => d.ContainsTag(id));
				if (directory == null)
				{
					return new ExifTag("");
				}
				object value = directory.GetObject(id);
				return new ExifTag(value is Rational ? ((Rational)value).Numerator + "/" + ((Rational)value).Denominator : directory.GetString(id));
			}
		}
	}
}
