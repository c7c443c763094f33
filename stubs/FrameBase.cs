// Stand-in for the outside library Id3Lib: one ID3v2 frame, Tag is its id (TPE1, TIT2, ...).
namespace Id3Lib
{
	public class FrameBase
	{
		readonly string text;

		public FrameBase(TagLib.Id3v2.Frame frame)
		{
			Tag = frame.FrameId.ToString();
			text = frame.ToString();
		}

		public string Tag { get; private set; }

		public override string ToString()
		{
			return text;
		}
	}
}
