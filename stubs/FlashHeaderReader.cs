// Stand-in for the outside library SwfHeaderReader: reads the header of a SWF file
// (FWS plain, CWS zlib-compressed after byte 8).
using System;
using System.IO;
using System.IO.Compression;

namespace SwfHeaderReader
{
	public class FlashHeaderReader
	{
		public FlashHeaderReader(string path)
		{
			try
			{
				using (FileStream file = File.OpenRead(path))
				{
					byte[] head = new byte[8];
					if (file.Read(head, 0, 8) < 8 || head[1] != 'W' || head[2] != 'S' || (head[0] != 'F' && head[0] != 'C'))
					{
						Error = true;
						return;
					}
					Stream body = file;
					if (head[0] == 'C')
					{
						file.Seek(2, SeekOrigin.Current); // zlib header; DeflateStream reads the raw data after it
						body = new DeflateStream(file, CompressionMode.Decompress);
					}
					// RECT is at most 17 bytes, then frame rate and frame count take 4.
					byte[] data = new byte[21];
					int read = 0, n;
					while (read < data.Length && (n = body.Read(data, read, data.Length - read)) > 0)
					{
						read += n;
					}
					int bits = data[0] >> 3;
					int bytes = (5 + bits * 4 + 7) / 8;
					if (read < bytes + 4)
					{
						Error = true;
						return;
					}
					int[] rect = new int[4];
					for (int i = 0; i < 4; i++)
					{
						rect[i] = ReadBits(data, 5 + i * bits, bits);
					}
					Width = (rect[1] - rect[0]) / 20;
					Height = (rect[3] - rect[2]) / 20;
					FrameRate = data[bytes + 1] + data[bytes] / 256.0;
					FrameCount = data[bytes + 2] | (data[bytes + 3] << 8);
				}
			}
			catch (Exception)
			{
				Error = true;
			}
		}

		static int ReadBits(byte[] data, int start, int count)
		{
			int value = 0;
			for (int i = start; i < start + count; i++)
			{
				value = (value << 1) | ((data[i / 8] >> (7 - i % 8)) & 1);
			}
			// Signed field: extend the sign bit.
			return count > 0 && (value & (1 << (count - 1))) != 0 ? value - (1 << count) : value;
		}

		public bool Error { get; private set; }
		public int FrameCount { get; private set; }
		public double FrameRate { get; private set; }
		public int Width { get; private set; }
		public int Height { get; private set; }
	}
}
