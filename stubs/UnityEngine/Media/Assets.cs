// Stand-in for Unity's asset types: Texture, Texture2D, AudioClip, TextAsset (sizes and lengths read from file headers).
using System;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Takes the size from a PNG header; unreadable data gives Unity's 8x8 placeholder.
        public bool LoadImage(byte[] data)
        {
            // Only a PNG header is recognised and no pixels are kept, only the size; Unity's
            // LoadImage also decodes JPG, which this stub treats as unreadable.
            if (ImageSize(data, out int w, out int h)) { width = w; height = h; return true; }
            width = height = 8;
            return false;
        }

        static int BigEndian(byte[] d, int at, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++) v = (v << 8) | d[at + i];
            return v;
        }

        static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null) return false;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G' && d[12] == 'I' && d[13] == 'H')
            {
                w = BigEndian(d, 16, 4);
                h = BigEndian(d, 20, 4);
                return w > 0 && h > 0;
            }
            return false;
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        internal AudioClip(string name, float length) { this.name = name; this.length = length; }

        static int Little(byte[] d, int at, int count)
        {
            int v = 0;
            for (int i = count - 1; i >= 0; i--) v = (v << 8) | d[at + i];
            return v;
        }
        static bool Tag(byte[] d, int at, string tag)
        {
            if (at < 0 || at + tag.Length > d.Length) return false;
            for (int i = 0; i < tag.Length; i++) if (d[at + i] != tag[i]) return false;
            return true;
        }

        static readonly int[] mpeg1Rates = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
        static readonly int[] mpeg2Rates = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };

        // Seconds of sound from a WAV or MP3 (constant bit rate) file; 1 s when it cannot be told.
        internal static float LengthOf(byte[] d)
        {
            // The length is estimated from header fields. For MP3 the bytes from the first frame
            // to the end are divided by that frame's bit rate, so variable-bit-rate files come out
            // inexact: 160000 bytes at 128 kbps give 10 s.
            if (d == null || d.Length < 12) return 1f;
            if (Tag(d, 0, "RIFF") && Tag(d, 8, "WAVE"))
            {
                int byteRate = 0;
                for (long i = 12; i + 8 <= d.Length;)
                {
                    int at = (int)i;
                    uint size = (uint)Little(d, at + 4, 4);
                    if (Tag(d, at, "fmt ") && at + 20 <= d.Length) byteRate = Little(d, at + 16, 4);
                    else if (Tag(d, at, "data") && byteRate > 0) return Math.Min(size, (uint)(d.Length - at - 8)) / (float)byteRate;
                    i += 8L + size + (size & 1);
                }
                return 1f;
            }
            int start = 0;
            if (Tag(d, 0, "ID3") && d.Length > 10) start = 10 + ((d[6] & 0x7F) << 21 | (d[7] & 0x7F) << 14 | (d[8] & 0x7F) << 7 | (d[9] & 0x7F));
            for (int i = start; i + 4 < d.Length; i++)
            {
                if (d[i] != 0xFF || (d[i + 1] & 0xE0) != 0xE0) continue;
                int version = (d[i + 1] >> 3) & 3, layer = (d[i + 1] >> 1) & 3, index = d[i + 2] >> 4;
                if (version == 1 || layer != 1 || index == 0 || index == 15) continue;
                int kbps = (version == 3 ? mpeg1Rates : mpeg2Rates)[index];
                return (d.Length - i) * 8f / (kbps * 1000f);
            }
            return 1f;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] data) { this.data = data ?? new byte[0]; }
        public byte[] bytes { get { return data; } }
        public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
    }
}
