// Stand-in for the outside library Id3Lib: reads the ID3v2 frames of an MP3 through TagLibSharp.
using System.Linq;

namespace Id3Lib
{
	public class MP3File
	{
		public FrameModel Read(string path)
		{
			using (TagLib.File file = TagLib.File.Create(path, TagLib.ReadStyle.None))
			{
				TagLib.Id3v2.Tag tag = (TagLib.Id3v2.Tag)file.GetTag(TagLib.TagTypes.Id3v2);
				return new FrameModel(tag == null ? new FrameBase[0] : tag.GetFrames().Select(f => new FrameBase(f, tag.Version)).ToArray());
			}
		}
	}
}
