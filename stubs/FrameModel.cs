// Stand-in for the outside library Id3Lib: the frames read from one MP3.
using System.Collections.Generic;

namespace Id3Lib
{
	public class FrameModel
	{
		public FrameModel(IEnumerable<FrameBase> frames)
		{
			Frames = frames;
		}

		public IEnumerable<FrameBase> Frames { get; private set; }
	}
}
