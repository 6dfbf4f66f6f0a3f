// Stand-in for the Unity engine: UnityEngine.Texture2D (pixels kept in memory; PNG encoding and decoding).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static uint[] _crcTable;

        private Color[] _pixels;

        public Texture2D(int width, int height)
        {
            Resize(width, height);
        }

        /// <summary>
        /// The texture format and the mip-chain flag are ignored: pixels are always kept as
        /// floating-point Colors with no mip levels, while Unity allocates the texture in the given
        /// format and builds mip levels when the flag is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Resize(width, height);
        }

        public Color GetPixel(int x, int y)
        {
            if (_pixels.Length == 0)
            {
                return default(Color);
            }
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = ((x % width) + width) % width;
                y = ((y % height) + height) % height;
            }
            else
            {
                x = Math.Clamp(x, 0, width - 1);
                y = Math.Clamp(y, 0, height - 1);
            }
            return _pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height)
            {
                return;
            }
            _pixels[y * width + x] = color;
        }

        /// <summary>
        /// Empty in this stub, because SetPixel writes straight into the in-memory array that
        /// GetPixel and EncodeToPNG read; Unity's Apply copies pending pixel changes to the
        /// graphics card.
        /// </summary>
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            using (MemoryStream output = new MemoryStream())
            {
                output.Write(PngSignature, 0, PngSignature.Length);
                byte[] header = new byte[13];
                WriteBigEndian(header, 0, (uint)width);
                WriteBigEndian(header, 4, (uint)height);
                header[8] = 8;
                header[9] = 6;
                WriteChunk(output, "IHDR", header);
                byte[] raw = new byte[height * (width * 4 + 1)];
                int index = 0;
                for (int row = height - 1; row >= 0; row--)
                {
                    raw[index++] = 0;
                    for (int x = 0; x < width; x++)
                    {
                        Color c = _pixels[row * width + x];
                        raw[index++] = ToByte(c.r);
                        raw[index++] = ToByte(c.g);
                        raw[index++] = ToByte(c.b);
                        raw[index++] = ToByte(c.a);
                    }
                }
                using (MemoryStream compressed = new MemoryStream())
                {
                    using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
                    {
                        zlib.Write(raw, 0, raw.Length);
                    }
                    WriteChunk(output, "IDAT", compressed.ToArray());
                }
                WriteChunk(output, "IEND", new byte[0]);
                return output.ToArray();
            }
        }

        // No JPEG encoder here: the pixels are written losslessly as PNG, which LoadImage reads back.
        public byte[] EncodeToJPG(int quality)
        {
            return EncodeToPNG();
        }

        /// <summary>
        /// Only PNG data is read here: 8 bits per channel, grey, grey with alpha, RGB or RGBA, and
        /// not interlaced. Anything else, including JPEG data, returns false, whereas Unity's
        /// LoadImage also decodes JPEG.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < PngSignature.Length)
            {
                return false;
            }
            for (int i = 0; i < PngSignature.Length; i++)
            {
                if (data[i] != PngSignature[i])
                {
                    return false;
                }
            }
            int pngWidth = 0;
            int pngHeight = 0;
            int bitDepth = 0;
            int colorType = 0;
            int interlace = 0;
            using (MemoryStream idat = new MemoryStream())
            {
                int offset = PngSignature.Length;
                while (offset + 8 <= data.Length)
                {
                    int length = (int)ReadBigEndian(data, offset);
                    string type = System.Text.Encoding.ASCII.GetString(data, offset + 4, 4);
                    int start = offset + 8;
                    if (length < 0 || start + length > data.Length)
                    {
                        return false;
                    }
                    if (type == "IHDR")
                    {
                        pngWidth = (int)ReadBigEndian(data, start);
                        pngHeight = (int)ReadBigEndian(data, start + 4);
                        bitDepth = data[start + 8];
                        colorType = data[start + 9];
                        interlace = data[start + 12];
                    }
                    else if (type == "IDAT")
                    {
                        idat.Write(data, start, length);
                    }
                    else if (type == "IEND")
                    {
                        break;
                    }
                    offset = start + length + 4;
                }
                int channels = colorType == 6 ? 4 : colorType == 2 ? 3 : colorType == 4 ? 2 : colorType == 0 ? 1 : 0;
                if (pngWidth <= 0 || pngHeight <= 0 || bitDepth != 8 || channels == 0 || interlace != 0)
                {
                    return false;
                }
                byte[] raw;
                try
                {
                    idat.Position = 0;
                    using (ZLibStream zlib = new ZLibStream(idat, CompressionMode.Decompress))
                    using (MemoryStream inflated = new MemoryStream())
                    {
                        zlib.CopyTo(inflated);
                        raw = inflated.ToArray();
                    }
                }
                catch (InvalidDataException)
                {
                    return false;
                }
                int stride = pngWidth * channels;
                if (raw.Length < pngHeight * (stride + 1))
                {
                    return false;
                }
                byte[] previous = new byte[stride];
                byte[] current = new byte[stride];
                Resize(pngWidth, pngHeight);
                for (int row = 0; row < pngHeight; row++)
                {
                    int rowStart = row * (stride + 1);
                    byte filter = raw[rowStart];
                    for (int i = 0; i < stride; i++)
                    {
                        int left = i >= channels ? current[i - channels] : 0;
                        int up = previous[i];
                        int upLeft = i >= channels ? previous[i - channels] : 0;
                        int value = raw[rowStart + 1 + i];
                        switch (filter)
                        {
                            case 1: value += left; break;
                            case 2: value += up; break;
                            case 3: value += (left + up) / 2; break;
                            case 4: value += Paeth(left, up, upLeft); break;
                        }
                        current[i] = (byte)value;
                    }
                    int y = pngHeight - 1 - row;
                    for (int x = 0; x < pngWidth; x++)
                    {
                        int p = x * channels;
                        float r = current[p] / 255f;
                        float g = channels >= 3 ? current[p + 1] / 255f : r;
                        float b = channels >= 3 ? current[p + 2] / 255f : r;
                        float a = channels == 4 ? current[p + 3] / 255f : channels == 2 ? current[p + 1] / 255f : 1f;
                        _pixels[y * pngWidth + x] = new Color(r, g, b, a);
                    }
                    byte[] swap = previous;
                    previous = current;
                    current = swap;
                }
            }
            return true;
        }

        private void Resize(int newWidth, int newHeight)
        {
            width = Math.Max(0, newWidth);
            height = Math.Max(0, newHeight);
            _pixels = new Color[width * height];
        }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255f);
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Math.Abs(p - a);
            int pb = Math.Abs(p - b);
            int pc = Math.Abs(p - c);
            if (pa <= pb && pa <= pc)
            {
                return a;
            }
            return pb <= pc ? b : c;
        }

        private static uint ReadBigEndian(byte[] data, int offset)
        {
            return (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);
        }

        private static void WriteBigEndian(byte[] data, int offset, uint value)
        {
            data[offset] = (byte)(value >> 24);
            data[offset + 1] = (byte)(value >> 16);
            data[offset + 2] = (byte)(value >> 8);
            data[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream output, string type, byte[] content)
        {
            byte[] word = new byte[4];
            WriteBigEndian(word, 0, (uint)content.Length);
            output.Write(word, 0, 4);
            byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
            output.Write(typeBytes, 0, 4);
            output.Write(content, 0, content.Length);
            uint crc = Crc(Crc(0xFFFFFFFFu, typeBytes), content) ^ 0xFFFFFFFFu;
            WriteBigEndian(word, 0, crc);
            output.Write(word, 0, 4);
        }

        private static uint Crc(uint crc, byte[] bytes)
        {
            if (_crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                _crcTable = table;
            }
            foreach (byte b in bytes)
            {
                crc = _crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }
    }
}
