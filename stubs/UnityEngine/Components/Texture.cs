// Stand-in for UnityEngine's textures, movie and audio objects (Unity 4.x API surface used by this project): pixels kept, real PNG in and out.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public class Texture : Object
    {
        internal int w, h;
        public int width { get { return w; } set { w = value; } }
        public int height { get { return h; } set { h = value; } }
        public TextureWrapMode wrapMode;
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public sealed class Texture2D : Texture
    {
        Color[] pix;
        public TextureFormat format;
        public bool mipmap;

        internal Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.format = format;
            this.mipmap = mipmap;
            Reset(width, height);
        }
        void Reset(int width, int height)
        {
            w = Math.Max(width, 0);
            h = Math.Max(height, 0);
            pix = new Color[w * h];
            for (int i = 0; i < pix.Length; i++) pix[i] = Fix(new Color(0, 0, 0, 0));
        }
        bool HasAlpha { get { return format != TextureFormat.RGB24 && format != TextureFormat.RGB565 && format != TextureFormat.DXT1; } }
        Color Fix(Color c)
        {
            return new Color(Mathf.Clamp01(c.r), Mathf.Clamp01(c.g), Mathf.Clamp01(c.b), HasAlpha ? Mathf.Clamp01(c.a) : 1);
        }
        int Wrap(int v, int n)
        {
            if (wrapMode == TextureWrapMode.Clamp) return v < 0 ? 0 : (v >= n ? n - 1 : v);
            v %= n;
            return v < 0 ? v + n : v;
        }

        public Color GetPixel(int x, int y) { return w == 0 || h == 0 ? Color.clear : pix[Wrap(y, h) * w + Wrap(x, w)]; }
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < w && y < h) pix[y * w + x] = Fix(color);
        }
        public Color[] GetPixels() { return (Color[])pix.Clone(); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
            return r;
        }
        public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public bool Resize(int width, int height) { Reset(width, height); return true; }
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            this.format = format;
            mipmap = hasMipMap;
            return Resize(width, height);
        }

        // Nothing is rendered, so the screen holds the background colour of the camera.
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            Camera cam = Camera.current ?? Camera.main;
            Color c = cam != null ? cam.backgroundColor : Color.black;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, c);
        }

        public byte[] EncodeToPNG()
        {
            int ch = HasAlpha ? 4 : 3;
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + w * ch];
                for (int y = h - 1; y >= 0; y--)
                {
                    for (int x = 0; x < w; x++)
                    {
                        Color c = pix[y * w + x];
                        int o = 1 + x * ch;
                        row[o] = (byte)Mathf.RoundToInt(c.r * 255);
                        row[o + 1] = (byte)Mathf.RoundToInt(c.g * 255);
                        row[o + 2] = (byte)Mathf.RoundToInt(c.b * 255);
                        if (ch == 4) row[o + 3] = (byte)Mathf.RoundToInt(c.a * 255);
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] ihdr = new byte[13];
            Be(ihdr, 0, w);
            Be(ihdr, 4, h);
            ihdr[8] = 8;
            ihdr[9] = (byte)(ch == 4 ? 6 : 2);
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // Reads PNG (8-bit grey/RGB/RGBA, with or without alpha, not interlaced) into pixels; for other
        // PNGs and for JPEGs only the size is taken and the pixels are left blank.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 137 && data[1] == 80 && data[2] == 78 && data[3] == 71) return LoadPng(data);
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length;)
                {
                    if (data[i] != 0xFF || data[i + 1] == 0xFF) { i++; continue; }
                    int marker = data[i + 1];
                    int len = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        Reset((data[i + 7] << 8) | data[i + 8], (data[i + 5] << 8) | data[i + 6]);
                        return true;
                    }
                    i += marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7) ? 2 : 2 + len;
                }
            }
            // For data it cannot read, Unity replaces the texture with a small placeholder image
            // before returning false. This stub leaves the size and pixels as they were.
            return false;
        }

        bool LoadPng(byte[] data)
        {
            int width = Rd(data, 16), height = Rd(data, 20);
            int depth = data[24], type = data[25], interlace = data[28];
            // Unity switches a texture to ARGB32 when it loads a PNG, but this stub keeps the
            // format. Loading a PNG into an RGB24, RGB565 or DXT1 texture therefore sets every
            // alpha to 1 through Fix.
            Reset(width, height);
            int ch = type == 0 ? 1 : type == 2 ? 3 : type == 4 ? 2 : type == 6 ? 4 : 0;
            if (depth != 8 || ch == 0 || interlace != 0) return true;
            MemoryStream idat = new MemoryStream();
            for (int p = 8; p + 8 <= data.Length;)
            {
                int len = Rd(data, p);
                string kind = System.Text.Encoding.ASCII.GetString(data, p + 4, 4);
                if (kind == "IDAT") idat.Write(data, p + 8, len);
                if (kind == "IEND") break;
                p += 12 + len;
            }
            idat.Position = 0;
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
            byte[] b = raw.ToArray();
            int stride = w * ch;
            byte[] prev = new byte[stride], cur = new byte[stride];
            for (int row = 0; row < h && (row + 1) * (stride + 1) <= b.Length; row++)
            {
                int o = row * (stride + 1), f = b[o];
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= ch ? cur[i - ch] : 0, up = prev[i], c = i >= ch ? prev[i - ch] : 0;
                    int pred = f == 1 ? a : f == 2 ? up : f == 3 ? (a + up) / 2 : f == 4 ? Paeth(a, up, c) : 0;
                    cur[i] = (byte)(b[o + 1 + i] + pred);
                }
                for (int x = 0; x < w; x++)
                {
                    int i = x * ch;
                    float r = cur[i] / 255f, g = ch >= 3 ? cur[i + 1] / 255f : r, bl = ch >= 3 ? cur[i + 2] / 255f : r;
                    float al = ch == 4 ? cur[i + 3] / 255f : ch == 2 ? cur[i + 1] / 255f : 1;
                    pix[(h - 1 - row) * w + x] = Fix(new Color(r, g, bl, al));
                }
                byte[] t = prev; prev = cur; cur = t;
            }
            return true;
        }
        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }
        static int Rd(byte[] d, int o) { return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]; }
        static void Be(byte[] d, int o, int v) { d[o] = (byte)(v >> 24); d[o + 1] = (byte)(v >> 16); d[o + 2] = (byte)(v >> 8); d[o + 3] = (byte)v; }
        static void Chunk(Stream s, string kind, byte[] body)
        {
            byte[] head = new byte[8];
            Be(head, 0, body.Length);
            System.Text.Encoding.ASCII.GetBytes(kind, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + body.Length; i++)
            {
                crc ^= i < 8 ? head[i] : body[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            byte[] tail = new byte[4];
            Be(tail, 0, (int)~crc);
            s.Write(tail, 0, 4);
        }
    }

    public sealed class RenderTexture : Texture
    {
        public int depth;
        public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }
    }

    public sealed class Cubemap : Texture
    {
        internal Cubemap() { }
    }

    public sealed class MovieTexture : Texture
    {
        public bool loop;
        public bool isPlaying { get; private set; }
        // A streamed movie is ready from the frame after its WWW was made, with the download finished.
        internal WWW stream;
        readonly int made = Time.frameCount;
        public bool isReadyToPlay { get { return stream == null || Time.frameCount > made && stream.Finish(); } }
        public AudioClip audioClip = new AudioClip();
        /// <summary>
        /// isPlaying stays true until Pause or Stop, since no movie time passes here. In Unity it
        /// turns false at the end of a movie that does not loop.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Pause or Stop, since no clip time passes here. In Unity it
        /// turns false when a clip without loop reaches its end.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }
}
