// Stand-in for the outside library Id3Lib: one ID3v2 frame, Tag is its id (TPE1, TIT2, ...).
namespace Id3Lib
{
	public class FrameBase
	{
		readonly string text;

		public FrameBase(TagLib.Id3v2.Frame frame, byte version)
		{
			Tag = frame.FrameId.ToString();
			// TagLibSharp reads the TYER frame of an ID3v2.3 tag as TDRC; the file's own id is kept.
			if (version < 4 && Tag == "TDRC")
			{
				Tag = "TYER";
			}
			text = frame.ToString();
		}

		public string Tag { get; private set; }

		public override string ToString()
		{
			return text;
		}
	}
}
