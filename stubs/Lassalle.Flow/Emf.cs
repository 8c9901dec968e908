// Stand-in for the Lassalle AddFlow flowchart control (not the vendor's code): writes a picture of
// the chart as an enhanced metafile made of the records Mono's libgdiplus can play back.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace Lassalle.Flow
{
	/// <summary>
	/// Turns a picture into an EMF of filled rectangles: runs of like pixels, merged down the rows
	/// and filled colour by colour with POLYPOLYGON16 records. Under Mono a recorded Metafile keeps
	/// neither its drawing nor a sane header resolution, and EMF text and bitmaps do not play back;
	/// filled polygons do, and the header written here gives the resolution asked for.
	/// </summary>
	internal static class Emf
	{
		private const int EMR_HEADER = 1, EMR_EOF = 14, EMR_SELECTOBJECT = 37, EMR_CREATEBRUSHINDIRECT = 39,
			EMR_DELETEOBJECT = 40, EMR_POLYPOLYGON16 = 91;
		private const int NULL_PEN = unchecked((int)0x80000008), WHITE_BRUSH = unchecked((int)0x80000000);
		/// <summary>Colours alike in their top five bits per channel share a run (a gradient gives longer runs).</summary>
		private const int QUANTIZE = unchecked((int)0xFFF8F8F8);
		private const int CHUNK = 2000;

		/// <summary>The picture as a metafile of dpi dots per inch; pixels of colour skip are left out.</summary>
		internal static Metafile FromBitmap(Bitmap bitmap, int dpi, Color? skip)
		{
			int w = bitmap.Width, h = bitmap.Height;
			int[] pixels = new int[w * h];
			BitmapData data = bitmap.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			for (int y = 0; y < h; y++)
				Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * w, w);
			bitmap.UnlockBits(data);

			// Rectangles by colour; a run grows the rectangle above it when it spans the same columns in the same colour.
			Dictionary<int, List<Rectangle>> rectangles = new Dictionary<int, List<Rectangle>>();
			Dictionary<int, int> exact = new Dictionary<int, int>();
			Dictionary<(int, int, int), int> above = new Dictionary<(int, int, int), int>();
			int skipped = skip.HasValue ? skip.Value.ToArgb() & QUANTIZE : 0;
			for (int y = 0; y < h; y++)
			{
				Dictionary<(int, int, int), int> row = new Dictionary<(int, int, int), int>();
				for (int x = 0; x < w; )
				{
					int start = x, colour = pixels[y * w + x] & QUANTIZE;
					while (x < w && (pixels[y * w + x] & QUANTIZE) == colour)
						x++;
					if (skip.HasValue && colour == skipped)
						continue;
					if (!exact.ContainsKey(colour))
					{
						exact[colour] = pixels[y * w + start];
						rectangles[colour] = new List<Rectangle>();
					}
					List<Rectangle> list = rectangles[colour];
					(int, int, int) key = (start, x, colour);
					int i;
					if (above.TryGetValue(key, out i))
						list[i] = new Rectangle(start, list[i].Y, x - start, list[i].Height + 1);
					else
					{
						i = list.Count;
						list.Add(new Rectangle(start, y, x - start, 1));
					}
					row[key] = i;
				}
				above = row;
			}

			MemoryStream body = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(body);
			int records = 0;
			Record(writer, ref records, EMR_SELECTOBJECT, NULL_PEN);
			foreach (KeyValuePair<int, List<Rectangle>> pair in rectangles)
			{
				Color c = Color.FromArgb(exact[pair.Key]);
				Record(writer, ref records, EMR_CREATEBRUSHINDIRECT, 1, 0, c.R | c.G << 8 | c.B << 16, 0);
				Record(writer, ref records, EMR_SELECTOBJECT, 1);
				for (int first = 0; first < pair.Value.Count; first += CHUNK)
					PolyPolygon(writer, ref records, pair.Value.GetRange(first, Math.Min(CHUNK, pair.Value.Count - first)), w, h);
				Record(writer, ref records, EMR_SELECTOBJECT, WHITE_BRUSH);
				Record(writer, ref records, EMR_DELETEOBJECT, 1);
			}
			Record(writer, ref records, EMR_EOF, 0, 16, 16);

			MemoryStream file = new MemoryStream();
			BinaryWriter header = new BinaryWriter(file);
			const int HEADER_SIZE = 88;
			foreach (int value in new int[] { EMR_HEADER, HEADER_SIZE, 0, 0, w - 1, h - 1,	// type, size, bounds in pixels
				0, 0, w * 2540 / dpi, h * 2540 / dpi,						// frame in hundredths of a millimetre
				0x464D4520, 0x10000, HEADER_SIZE + (int)body.Length, records + 1 })	// signature, version, bytes, records
				header.Write(value);
			header.Write((short)2);			// handles: the table's reserved one and the brush
			header.Write((short)0);
			foreach (int value in new int[] { 0, 0, 0, dpi * 10, dpi * 10, 254, 254 })	// no description or palette; a 10 inch device
				header.Write(value);
			header.Write(body.ToArray());
			file.Position = 0;
			return new Metafile(file);
		}

		private static void Record(BinaryWriter writer, ref int records, int type, params int[] values)
		{
			writer.Write(type);
			writer.Write(8 + 4 * values.Length);
			foreach (int value in values)
				writer.Write(value);
			records++;
		}

		private static void PolyPolygon(BinaryWriter writer, ref int records, List<Rectangle> list, int w, int h)
		{
			writer.Write(EMR_POLYPOLYGON16);
			writer.Write(32 + 20 * list.Count);
			foreach (int value in new int[] { 0, 0, w - 1, h - 1, list.Count, 4 * list.Count })
				writer.Write(value);
			for (int i = 0; i < list.Count; i++)
				writer.Write(4);
			foreach (Rectangle r in list)
				foreach (int value in new int[] { r.X, r.Y, r.Right, r.Y, r.Right, r.Bottom, r.X, r.Bottom })
					writer.Write((short)value);
			records++;
		}
	}
}
