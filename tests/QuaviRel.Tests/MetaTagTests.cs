/*
 * Checks RenamerUtilities.ParseMetaTag against small files written into a temporary folder, with
 * one test per tag group: file name and size, a compressed SWF header, an ID3v2 title, an Exif
 * camera model, and a plain file that holds none of these. Each test builds its bytes by hand, so
 * the expected text can be traced straight from them. xUnit makes a new instance for each test and
 * calls Dispose after it, so every test gets its own folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using QuaviRel.SharedClasses;
using Xunit;

namespace QuaviRel.Tests
{
	public class MetaTagTests : IDisposable
	{
		readonly TempFolder folder = new TempFolder();

		public void Dispose()
		{
			folder.Dispose();
		}

		[Fact]
		public void FileTagsGiveTheFilesNameAndSize()
		{
			// The file holds 1536 zero bytes, and FILE_SizeByte gives that exact count with no
			// unit.
			string file = folder.File("a.txt", new byte[1536]);
			Assert.Equal("a.txt-1536", RenamerUtilities.ParseMetaTag("[[FILE_OldName]]-[[FILE_SizeByte]]", file));
		}

		[Fact]
		public void SwfTagsReadACompressedHeader()
		{
			// RECT with 15-bit fields: Xmin 0, Xmax 11000 twips, Ymin 0, Ymax 8000 twips; 24 fps; 10 frames.
			byte[] rect = { 0x78, 0x00, 0x05, 0x5F, 0x00, 0x00, 0x0F, 0xA0, 0x00 };
			MemoryStream body = new MemoryStream();
			using (DeflateStream deflate = new DeflateStream(body, CompressionMode.Compress, true))
			{
				deflate.Write(rect, 0, rect.Length);
				deflate.Write(new byte[] { 0x00, 24, 10, 0 }, 0, 4);
			}
			MemoryStream swf = new MemoryStream();
			// The CWS signature and its header bytes fill the 8 bytes read first, and the zlib
			// header 0x78 0x9C follows; FlashHeaderReader steps over it, so DeflateStream starts
			// at the raw data.
			swf.Write(new byte[] { (byte)'C', (byte)'W', (byte)'S', 10, 21, 0, 0, 0, 0x78, 0x9C }, 0, 10);
			body.WriteTo(swf);
			string file = folder.File("a.swf", swf.ToArray());
			// The width is 11000 twips / 20 = 550 and the height is 8000 / 20 = 400; the rate
			// bytes 0 and 24 give 24 + 0/256, and the frame count is 10.
			Assert.Equal("550x400-24-10", RenamerUtilities.ParseMetaTag("[[SWF_Width]]x[[SWF_Height]]-[[SWF_FrameRate]]-[[SWF_FrameCount]]", file));
		}

		[Fact]
		public void Mp3TitleComesFromTheId3v2Tag()
		{
			MemoryStream mp3 = new MemoryStream();
			// A 10-byte ID3v2.3 header with a tag size of 15, then a TIT2 frame whose 5 bytes are
			// an encoding byte and Song: 10 + 10 + 5 = 25.
			mp3.Write(Encoding.ASCII.GetBytes("ID3\x03\0\0\0\0\0\x0FTIT2\0\0\0\x05\0\0\0Song"), 0, 25);
			// A 4-byte MPEG audio frame header and 413 zero bytes follow the tag, so audio comes
			// after it.
			mp3.Write(new byte[] { 0xFF, 0xFB, 0x90, 0x00 }, 0, 4);
			mp3.Write(new byte[413], 0, 413);
			string file = folder.File("a.mp3", mp3.ToArray());
			Assert.Equal("Song", RenamerUtilities.ParseMetaTag("[[MP3_Title]]", file));
		}

		[Fact]
		public void ExifModelComesFromIfd0()
		{
			// JPEG with one APP1 segment: a little-endian TIFF whose IFD0 holds Model (272) = "Cam1".
			byte[] tiff = { (byte)'I', (byte)'I', 0x2A, 0, 8, 0, 0, 0, 1, 0, 0x10, 0x01, 2, 0, 5, 0, 0, 0, 26, 0, 0, 0, 0, 0, 0, 0, (byte)'C', (byte)'a', (byte)'m', (byte)'1', 0 };
			MemoryStream jpeg = new MemoryStream();
			// SOI, then an APP1 marker whose 2-byte length counts itself, the 6-byte Exif id and
			// the 31-byte TIFF: 2 + 6 + 31 = 39.
			jpeg.Write(new byte[] { 0xFF, 0xD8, 0xFF, 0xE1, 0, (byte)(2 + 6 + tiff.Length) }, 0, 6);
			jpeg.Write(Encoding.ASCII.GetBytes("Exif\0\0"), 0, 6);
			jpeg.Write(tiff, 0, tiff.Length);
			jpeg.Write(new byte[] { 0xFF, 0xD9 }, 0, 2);
			string file = folder.File("a.jpg", jpeg.ToArray());
			Assert.Equal("Cam1", RenamerUtilities.ParseMetaTag("[[EXIF_Model]]", file));
		}

		[Fact]
		public void TagsAFileLacksAreEmpty()
		{
			string file = folder.File("a.txt", Encoding.ASCII.GetBytes("plain"));
			// A plain text file has no Exif, ID3 or SWF data, so all three tags become empty and
			// only the literal x is left.
			Assert.Equal("x", RenamerUtilities.ParseMetaTag("[[EXIF_Model]][[MP3_Title]][[SWF_Width]]x", file));
		}
	}
}
