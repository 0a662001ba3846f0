// Stand-in for the Xam.Plugin.Media package: a small baseline JPEG encoder (8-bit grayscale, one
// component, quantization table and Huffman tables of the JPEG standard's Annex K) so that the
// camera stand-in yields a real, decodable image.
using System;
using System.IO;

namespace Plugin.Media
{
    static class JpegWriter
    {
        static readonly byte[] Quant =
        {
            16, 11, 10, 16, 24, 40, 51, 61,
            12, 12, 14, 19, 26, 58, 60, 55,
            14, 13, 16, 24, 40, 57, 69, 56,
            14, 17, 22, 29, 51, 87, 80, 62,
            18, 22, 37, 56, 68, 109, 103, 77,
            24, 35, 55, 64, 81, 104, 113, 92,
            49, 64, 78, 87, 103, 121, 120, 101,
            72, 92, 95, 98, 112, 100, 103, 99
        };

        static readonly byte[] DcBits = { 0, 1, 5, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 };
        static readonly byte[] DcValues = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
        static readonly byte[] AcBits = { 0, 2, 1, 3, 3, 2, 4, 3, 5, 5, 4, 4, 0, 0, 1, 0x7d };
        static readonly byte[] AcValues =
        {
            0x01, 0x02, 0x03, 0x00, 0x04, 0x11, 0x05, 0x12, 0x21, 0x31, 0x41, 0x06, 0x13, 0x51, 0x61, 0x07,
            0x22, 0x71, 0x14, 0x32, 0x81, 0x91, 0xa1, 0x08, 0x23, 0x42, 0xb1, 0xc1, 0x15, 0x52, 0xd1, 0xf0,
            0x24, 0x33, 0x62, 0x72, 0x82, 0x09, 0x0a, 0x16, 0x17, 0x18, 0x19, 0x1a, 0x25, 0x26, 0x27, 0x28,
            0x29, 0x2a, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48, 0x49,
            0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x59, 0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68, 0x69,
            0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7a, 0x83, 0x84, 0x85, 0x86, 0x87, 0x88, 0x89,
            0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5, 0xa6, 0xa7,
            0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4, 0xb5, 0xb6, 0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3, 0xc4, 0xc5,
            0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda, 0xe1, 0xe2,
            0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea, 0xf1, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8,
            0xf9, 0xfa
        };

        /// <summary>Writes the grayscale pixels (row-major, width*height) as a baseline JPEG.</summary>
        public static void Write(Stream output, byte[] pixels, int width, int height)
        {
            var zigzag = ZigZag();
            var dc = BuildCodes(DcBits, DcValues);
            var ac = BuildCodes(AcBits, AcValues);
            var o = new BinaryWriterBE(output);

            o.Marker(0xD8);
            o.Marker(0xE0);
            o.Word(16);
            o.Bytes(new byte[] { (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0, 1, 1, 0 });
            o.Word(1); o.Word(1);
            o.Bytes(new byte[] { 0, 0 });

            o.Marker(0xDB);
            o.Word(67);
            o.Byte(0);
            for (int k = 0; k < 64; k++)
                o.Byte(Quant[zigzag[k]]);

            o.Marker(0xC0);
            o.Word(11);
            o.Byte(8);
            o.Word(height); o.Word(width);
            o.Bytes(new byte[] { 1, 1, 0x11, 0 });

            o.Marker(0xC4);
            o.Word(2 + 17 + DcValues.Length + 17 + AcValues.Length);
            o.Byte(0x00); o.Bytes(DcBits); o.Bytes(DcValues);
            o.Byte(0x10); o.Bytes(AcBits); o.Bytes(AcValues);

            o.Marker(0xDA);
            o.Word(8);
            o.Bytes(new byte[] { 1, 1, 0x00, 0, 63, 0 });

            var bits = new BitWriter(output);
            var cos = new double[8, 8];
            for (int x = 0; x < 8; x++)
                for (int u = 0; u < 8; u++)
                    cos[x, u] = Math.Cos((2 * x + 1) * u * Math.PI / 16);
            var block = new double[64];
            var temp = new double[64];
            var coef = new int[64];
            int previousDc = 0;
            for (int by = 0; by < height; by += 8)
            {
                for (int bx = 0; bx < width; bx += 8)
                {
                    for (int y = 0; y < 8; y++)
                        for (int x = 0; x < 8; x++)
                        {
                            int px = Math.Min(bx + x, width - 1), py = Math.Min(by + y, height - 1);
                            block[y * 8 + x] = pixels[py * width + px] - 128;
                        }
                    // Separable 2-D DCT: rows, then columns.
                    for (int y = 0; y < 8; y++)
                        for (int u = 0; u < 8; u++)
                        {
                            double s = 0;
                            for (int x = 0; x < 8; x++)
                                s += block[y * 8 + x] * cos[x, u];
                            temp[y * 8 + u] = s * (u == 0 ? Math.Sqrt(0.5) : 1) / 2;
                        }
                    for (int u = 0; u < 8; u++)
                        for (int v = 0; v < 8; v++)
                        {
                            double s = 0;
                            for (int y = 0; y < 8; y++)
                                s += temp[y * 8 + u] * cos[y, v];
                            int i = v * 8 + u;
                            coef[i] = (int)Math.Round(s * (v == 0 ? Math.Sqrt(0.5) : 1) / 2 / Quant[i]);
                        }

                    int diff = coef[0] - previousDc;
                    previousDc = coef[0];
                    int size = Category(diff);
                    bits.Put(dc[size]);
                    if (size > 0)
                        bits.Put(Amplitude(diff, size), size);

                    int run = 0;
                    for (int k = 1; k < 64; k++)
                    {
                        int value = coef[zigzag[k]];
                        if (value == 0)
                        {
                            run++;
                            continue;
                        }
                        while (run > 15)
                        {
                            bits.Put(ac[0xF0]);
                            run -= 16;
                        }
                        size = Category(value);
                        bits.Put(ac[(run << 4) | size]);
                        bits.Put(Amplitude(value, size), size);
                        run = 0;
                    }
                    if (run > 0)
                        bits.Put(ac[0x00]);
                }
            }
            bits.Flush();
            o.Marker(0xD9);
        }

        static int Category(int value)
        {
            value = Math.Abs(value);
            int size = 0;
            while (value > 0)
            {
                size++;
                value >>= 1;
            }
            return size;
        }

        static int Amplitude(int value, int size) => value >= 0 ? value : value + (1 << size) - 1;

        // Zig-zag position k -> natural (row * 8 + column) index.
        static int[] ZigZag()
        {
            var order = new int[64];
            int k = 0;
            for (int s = 0; s < 15; s++)
            {
                int low = Math.Max(0, s - 7), high = Math.Min(s, 7);
                if (s % 2 == 1)
                    for (int row = low; row <= high; row++)
                        order[k++] = row * 8 + (s - row);
                else
                    for (int row = high; row >= low; row--)
                        order[k++] = row * 8 + (s - row);
            }
            return order;
        }

        // Canonical Huffman codes from the bit counts: symbol -> (code, length).
        static (int code, int length)[] BuildCodes(byte[] bitCounts, byte[] values)
        {
            var table = new (int code, int length)[256];
            int code = 0, n = 0;
            for (int length = 1; length <= 16; length++)
            {
                for (int i = 0; i < bitCounts[length - 1]; i++)
                    table[values[n++]] = (code++, length);
                code <<= 1;
            }
            return table;
        }

        class BinaryWriterBE
        {
            readonly Stream s;

            public BinaryWriterBE(Stream s) => this.s = s;

            public void Byte(int b) => s.WriteByte((byte)b);

            public void Bytes(byte[] b) => s.Write(b, 0, b.Length);

            public void Word(int w)
            {
                s.WriteByte((byte)(w >> 8));
                s.WriteByte((byte)w);
            }

            public void Marker(int m)
            {
                s.WriteByte(0xFF);
                s.WriteByte((byte)m);
            }
        }

        class BitWriter
        {
            readonly Stream s;
            int buffer, count;

            public BitWriter(Stream s) => this.s = s;

            public void Put((int code, int length) c)
            {
                if (c.length == 0)
                    throw new InvalidOperationException("Symbol missing from Huffman table.");
                Put(c.code, c.length);
            }

            public void Put(int value, int length)
            {
                for (int i = length - 1; i >= 0; i--)
                {
                    buffer = (buffer << 1) | ((value >> i) & 1);
                    if (++count == 8)
                        Emit();
                }
            }

            // Pads the last byte with 1-bits.
            public void Flush()
            {
                while (count != 0)
                    Put(1, 1);
            }

            void Emit()
            {
                s.WriteByte((byte)buffer);
                if (buffer == 0xFF)
                    s.WriteByte(0);
                buffer = 0;
                count = 0;
            }
        }
    }
}
