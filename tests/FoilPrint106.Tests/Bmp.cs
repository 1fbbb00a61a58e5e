using System;

namespace FoilPrint106.Tests
{
    /// <summary>Builds 1-bit BMP files for the tests and reads bits back from the converter's arrays.</summary>
    public static class Bmp
    {
        /// <summary>A 1-bit BMP (62-byte header), palette black then white as editors write it; rows bottom-up.</summary>
        public static byte[] Make(int width, int height, Func<int, int, bool> black)
        {
            // Rows are padded to whole 32-bit words: a width of 10 gives 4 bytes, a width of 33
            // gives 8.
            var stride = (width + 31) / 32 * 4;
            // 14-byte file header plus 40-byte info header plus two 4-byte palette entries makes
            // 62.
            var file = new byte[62 + stride * height];
            file[0] = (byte) 'B';
            file[1] = (byte) 'M';
            BitConverter.GetBytes(file.Length).CopyTo(file, 2);
            file[10] = 62;
            file[14] = 40;
            BitConverter.GetBytes(width).CopyTo(file, 18);
            // A positive height means rows are stored bottom-up, so black(x, row) sees row 0 as
            // the picture's bottom line.
            BitConverter.GetBytes(height).CopyTo(file, 22);
            file[26] = 1;
            file[28] = 1;
            BitConverter.GetBytes(stride * height).CopyTo(file, 34);
            // Colour 0 stays all-zero black, so black pixels are the bits left cleared.
            file[58] = file[59] = file[60] = 0xFF;   // colour 1: white
            for (var row = 0; row < height; row++)
            for (var x = 0; x < width; x++)
                if (!black(x, row))
                    file[62 + row * stride + x / 8] |= (byte) (0x80 >> (x % 8));
            return file;
        }

        /// <summary>The bit of pixel x in a row of bytes that starts at offset, most significant bit first.</summary>
        public static bool Bit(byte[] data, int offset, int x) => (data[offset + x / 8] & (0x80 >> (x % 8))) != 0;
    }
}
