// Unity エンジンの代用品（stand-in）: 絵、音、テキストのアセットと、描画・音・パーティクルの部品。
// 何も描かず、何も鳴らさない。状態だけを持つ。
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat
	{
		RGB24 = 3,
	}

	public class Texture2D : Texture
	{
		private Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		/// <summary>
		/// The format and mipChain arguments are ignored here, so every texture is built the same
		/// way, unlike Unity, which uses them to choose the pixel format and whether to make
		/// mipmaps.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

		/// <summary>
		/// Empty in this stub, while in Unity Apply uploads changed pixels to the GPU.
		/// </summary>
		public void Apply() { }

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) {
				Array.Copy(pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
			}
			return block;
		}

		public void SetPixels(Color[] colors)
		{
			Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
		}

		// RGBA 8bit の PNG にする
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--) {
				raw.WriteByte(0);
				for (int x = 0; x < width; x++) {
					Color c = pixels[y * width + x];
					foreach (float v in new[] { c.r, c.g, c.b, c.a }) {
						raw.WriteByte((byte)Math.Round(Mathf.Clamp01(v) * 255));
					}
				}
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var header = new MemoryStream();
			writeInt(header, width);
			writeInt(header, height);
			header.Write(new byte[] { 8, 6, 0, 0, 0 });
			chunk(png, "IHDR", header.ToArray());
			var data = new MemoryStream();
			using (var z = new ZLibStream(data, CompressionLevel.Optimal, true)) {
				raw.WriteTo(z);
			}
			chunk(png, "IDAT", data.ToArray());
			chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		/// <summary>
		/// Always throws in this stub, unlike Unity, which returns JPG-encoded bytes of the
		/// texture.
		/// </summary>
		public byte[] EncodeToJPG()
		{
			throw new NotSupportedException("JPEG encoding is not part of the engine stand-in");
		}

		private static void chunk(Stream s, string type, byte[] data)
		{
			writeInt(s, data.Length);
			byte[] body = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
			data.CopyTo(body, 4);
			s.Write(body);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body) {
				crc ^= b;
				for (int k = 0; k < 8; k++) {
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			}
			writeInt(s, (int)~crc);
		}

		private static void writeInt(Stream s, int v)
		{
			s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }

		// 空の代わり（白い 4x4）
		internal static Sprite Blank(string name)
		{
			var texture = new Texture2D(4, 4);
			var white = new Color[16];
			Array.Fill(white, Color.white);
			texture.SetPixels(white);
			return new Sprite { name = name, texture = texture, rect = new Rect(0, 0, 4, 4) };
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; private set; }
	}

	public class AudioClip : Object
	{
	}

	// 鳴らさない: 何を鳴らしているか（clip, isPlaying, volume）だけを持つ
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		[NonSerialized] private bool playing;

		public bool isPlaying { get { return playing && clip != null; } }

		public void Play() { playing = true; }

		public void Stop() { playing = false; }

		public void PlayOneShot(AudioClip clip)
		{
			Host.PlayedSounds.Add(clip.name);
			Debug.Log("PlayOneShot: " + clip.name);
		}
	}

	public class Material
	{
		public Color color = Color.white;
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	// 粒を出さない
	public sealed class ParticleSystem : Component
	{
		public void Play() { }
		public void Stop() { }
		public void Clear() { }
	}
}
