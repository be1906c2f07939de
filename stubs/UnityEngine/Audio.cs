// Stand-in for the Unity engine's audio and collider classes, and its blank screenshots (plain, for building and running without Unity).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// A blank placeholder clip.
	public class AudioClip : Object { }

	/// Holds its settings; while playing, time runs with game time.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float time { get; set; }
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }

		void Update() { if (isPlaying) time += Time.deltaTime; }
	}

	/// Screenshots are blank (white) pictures.
	internal static class Png
	{
		internal static byte[] Blank(int w, int h)
		{
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				var row = new byte[1 + w * 3];
				for (int i = 1; i < row.Length; i++) row[i] = 255;
				for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var ihdr = new byte[13];
			Put(ihdr, 0, (uint)w); Put(ihdr, 4, (uint)h);
			ihdr[8] = 8; ihdr[9] = 2;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Put(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			var b = new byte[12 + data.Length];
			Put(b, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			Array.Copy(data, 0, b, 8, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			Put(b, 8 + data.Length, ~crc);
			s.Write(b, 0, b.Length);
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider { }
}
