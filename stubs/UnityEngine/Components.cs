// Stand-in for the Unity engine: art placeholders, Animator, sound, particles, canvases, the uGUI
// components (UnityEngine.UI) and UnityEvents. A played sound is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Sprite : Object { }

	public class Texture : Object
	{
		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4
	}

	/// <summary>Pixels are kept (blank unless read) so that EncodeToPNG writes a real PNG.</summary>
	public class Texture2D : Texture
	{
		readonly int w, h;
		readonly byte[] rgb;

		public Texture2D() : this(2, 2, TextureFormat.RGB24, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			w = width;
			h = height;
			rgb = new byte[width * height * 3];
			for (int i = 0; i < rgb.Length; i++) rgb[i] = 255;
		}

		public override int width { get { return w; } }
		public override int height { get { return h; } }

		/// <summary>There is no rendered screen: the pixels read are the blank background.</summary>
		public void ReadPixels(Rect source, int destX, int destY) { }

		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int y = 0; y < h; y++)
			{
				raw.WriteByte(0);
				raw.Write(rgb, y * w * 3, w * 3);
			}
			MemoryStream packed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] header = new byte[13];
			BigEndian(header, 0, w);
			BigEndian(header, 4, h);
			header[8] = 8;
			header[9] = 2;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] b, int at, int value)
		{
			b[at] = (byte)(value >> 24);
			b[at + 1] = (byte)(value >> 16);
			b[at + 2] = (byte)(value >> 8);
			b[at + 3] = (byte)value;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4];
			BigEndian(len, 0, data.Length);
			s.Write(len);
			byte[] body = new byte[4 + data.Length];
			System.Text.Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
			data.CopyTo(body, 4);
			s.Write(body);
			byte[] crc = new byte[4];
			BigEndian(crc, 0, (int)Crc32(body));
			s.Write(crc);
		}

		static uint Crc32(byte[] data)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xFFFFFFFF;
		}
	}

	public class AudioClip : Object { }

	public class RuntimeAnimatorController : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		public void Play()
		{
			// Unity plays the clip; here only its name is printed, and volume and loop have no
			// effect.
			if (clip != null) Player.Print("Sound: " + clip.name);
		}
	}

	public struct AnimatorStateInfo
	{
		internal string state;

		public bool IsName(string name)
		{
			return state == name;
		}
	}

	/// <summary>A trigger is remembered, that is all.</summary>
	public class Animator : Behaviour
	{
		[NonSerialized] string lastTrigger;
		[NonSerialized] readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public void SetTrigger(string name)
		{
			lastTrigger = name;
		}

		public void SetInteger(string name, int value)
		{
			ints[name] = value;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			// IsName therefore matches the last trigger set, not a state of the controller as in
			// Unity, and integers set are never read back.
			return new AnimatorStateInfo { state = lastTrigger };
		}
	}

	public class ParticleSystem : Component
	{
		/// <summary>
		/// Unity starts emitting particles here; in this stub the call does nothing.
		/// </summary>
		public void Play() { }
	}

	public class Renderer : Component
	{
		public int sortingOrder { get; set; }
	}

	public class MeshRenderer : Renderer { }

	public class Canvas : Behaviour { }

	/// <summary>Nothing is drawn: the alpha set is not kept.</summary>
	public sealed class CanvasRenderer
	{
		public void SetAlpha(float value) { }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void Invoke()
		{
			foreach (UnityAction a in listeners.ToArray()) a();
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		[NonSerialized] readonly CanvasRenderer renderer = new CanvasRenderer();

		public Color color { get; set; } = Color.white;
		public CanvasRenderer canvasRenderer { get { return renderer; } }
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}

	public class Selectable : Behaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		[NonSerialized] readonly ButtonClickedEvent clicked = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return clicked; } }
	}

	public class Slider : Selectable
	{
		float current;

		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;

		public float value
		{
			get { return current; }
			// Unity clamps the value again when minValue or maxValue changes; here only assigning
			// value clamps it.
			set { current = value < minValue ? minValue : (value > maxValue ? maxValue : value); }
		}
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = "";
	}
}
