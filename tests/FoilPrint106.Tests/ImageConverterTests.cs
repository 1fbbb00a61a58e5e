/*
 * Runs ImageConverter directly on BMPs built by Bmp.Make, in the order the form uses it.
 * ImageFileAnalyze checks the file and rewrites it in place. TempConvertionImage places the
 * picture on a fixed head canvas, and FinalConvertionImage with PrepareForSend turns that canvas
 * into printer lines. Results are read back as lists of black pixels, each coded as row * 10000 +
 * x, so every assertion names exact positions.
 */
using System.Linq;
using Xunit;

namespace FoilPrint106.Tests
{
    /// <summary>The picture conversions the image jobs rest on, as the form calls them (MAX_LINE 300, head 106).</summary>
    public class ImageConverterTests
    {
        private const int Header = 62;
        private const int Stride106 = 312;

        /// <summary>
        /// typeHead 1 selects the 312-byte row canvas (2496 pixels); typeHead 0 gives the 168-byte
        /// one (1344 pixels).
        /// </summary>
        private static readonly ImageConverter.ConvertionParams Plain = new ImageConverter.ConvertionParams { typeHead = 1 };

        /// <summary>
        /// Analyse changes the file in place, so the returned array is already in the converter's
        /// form, with black as set bits.
        /// </summary>
        private static (ImageConverter converter, byte[] file) Analysed(int width, int height, params (int x, int row)[] black)
        {
            var converter = new ImageConverter(300);
            var file = Bmp.Make(width, height, (x, row) => black.Contains((x, row)));
            Assert.True(converter.ImageFileAnalyze(file));
            return (converter, file);
        }

        /// <summary>
        /// Scans width bits of each row after the 62-byte header; the code stays unique while width
        /// is below 10000.
        /// </summary>
        private static int[] BlackPixels(byte[] tmp, int stride, int width, int rows) =>
            Enumerable.Range(0, rows).SelectMany(row => Enumerable.Range(0, width)
                .Where(x => Bmp.Bit(tmp, Header + row * stride, x)).Select(x => row * 10000 + x)).ToArray();

        [Fact]
        public void Analyse_accepts_a_one_bit_bmp_and_makes_black_the_set_bit()
        {
            var (_, file) = Analysed(20, 3, (2, 1));

            // After analyse, palette entry 0 is white and entry 1 black, the reverse of Make's
            // order, and the pixel bits were flipped to match.
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0, 0, 0, 0, 0 }, file.Skip(54).Take(8));
            // Width 20 gives a stride of (20 + 31) / 32 * 4 = 4 bytes, scanned as 32 bits.
            Assert.Equal(new[] { 1 * 10000 + 2 }, BlackPixels(file, 4, 32, 3));

            var whiteFirst = (byte[]) file.Clone();
            Assert.True(new ImageConverter(300).ImageFileAnalyze(whiteFirst));
            // Analysing a file that is already white-first leaves it unchanged byte for byte, so
            // the pixels are not flipped twice.
            Assert.Equal(file, whiteFirst);
        }

        [Fact]
        public void Analyse_refuses_what_is_not_a_one_bit_bmp()
        {
            var converter = new ImageConverter(300);
            byte[] Changed(int index, byte value)
            {
                var file = Bmp.Make(8, 8, (x, row) => false);
                file[index] = value;
                return file;
            }

            Assert.False(converter.ImageFileAnalyze(Changed(0, (byte) 'P')));   // not "BM"
            Assert.False(converter.ImageFileAnalyze(Changed(6, 1)));            // reserved bytes set
            Assert.False(converter.ImageFileAnalyze(Changed(10, 54)));          // image data elsewhere
            Assert.False(converter.ImageFileAnalyze(Changed(28, 24)));          // 24 bits a pixel
            // Width 8 with byte 19 set to 0x30 reads as 0x3008 = 12296 pixels.
            Assert.False(converter.ImageFileAnalyze(Changed(19, 0x30)));        // wider than 12000
            // Forty bytes cannot hold the 62-byte header.
            Assert.False(converter.ImageFileAnalyze(new byte[40]));
        }

        [Fact]
        public void Temp_conversion_places_the_picture_on_the_head_canvas()
        {
            var (converter, file) = Analysed(20, 3, (2, 1));

            var tmp = converter.TempConvertionImage(file, Plain);

            // The canvas has 7080 rows though the picture has 3; Ybit keeps the picture's own
            // height.
            Assert.Equal(Header + Stride106 * 7080, tmp.Length);
            Assert.Equal(3, converter.GetActualDimension().Ybit);
            Assert.Equal(new[] { 1 * 10000 + 2 }, BlackPixels(tmp, Stride106, 2496, 3));

            var head57 = converter.TempConvertionImage(file, new ImageConverter.ConvertionParams { typeHead = 0 });
            Assert.Equal(new[] { 1 * 10000 + 2 }, BlackPixels(head57, 168, 1344, 3));
        }

        [Fact]
        public void A_picture_taller_than_the_printer_takes_is_cut_to_its_lines()
        {
            var converter = new ImageConverter(100);
            Assert.True(converter.ImageFileAnalyze(Bmp.Make(8, 2400, (x, row) => false)));

            converter.TempConvertionImage(Bmp.Make(8, 2400, (x, row) => false), Plain);

            // With a max line of 100, the 2400-row picture comes out 2360 rows tall.
            Assert.Equal(2360, converter.GetActualDimension().Ybit);
        }

        [Fact]
        public void Rotate_90_turns_the_picture_clockwise()
        {
            var (converter, file) = Analysed(10, 4, (1, 0), (9, 3));

            converter.RotateImage90(ref file);
            var tmp = converter.TempConvertionImage(file, new ImageConverter.ConvertionParams { typeHead = 1, isRotate = true });

            // Ybit 10 is the old width. (1, 0) goes to (0, 8) and (9, 3) to (3, 0): the new x is
            // the old row, and the new row is 9 minus the old x.
            Assert.Equal(10, converter.GetActualDimension().Ybit);
            Assert.Equal(new[] { 0 * 10000 + 3, 8 * 10000 + 0 }, BlackPixels(tmp, Stride106, 2496, 10));
        }

        [Fact]
        public void Rotate_180_turns_the_picture_over()
        {
            var (converter, file) = Analysed(20, 4, (1, 0), (9, 1));   // three bytes a row, the last one half used

            converter.RotateImage180(file);

            // (x, row) becomes (19 - x, 3 - row): (1, 0) lands at (18, 3), not at 22, so the 4
            // unused bits of the third byte are left out of the turn.
            Assert.Equal(new[] { 2 * 10000 + 10, 3 * 10000 + 18 }, BlackPixels(file, 4, 32, 4));
        }

        [Fact]
        public void Negative_inverts_the_picture_and_nothing_beside_it()
        {
            var (converter, file) = Analysed(20, 3, (2, 1));

            var tmp = converter.TempConvertionImage(file, new ImageConverter.ConvertionParams { typeHead = 1, isInvert = true });

            var row1 = BlackPixels(tmp, Stride106, 2496, 3).Where(p => p / 10000 == 1).Select(p => p % 10000);
            // Row 1 is black at every x below 20 except 2, and white from 20 on, so the padding
            // bits of the third byte stay unset.
            Assert.Equal(Enumerable.Range(0, 20).Where(x => x != 2), row1);

            var (converter16, file16) = Analysed(16, 3, (2, 1));   // the last byte of a row is a whole one
            var tmp16 = converter16.TempConvertionImage(file16, new ImageConverter.ConvertionParams { typeHead = 1, isInvert = true });
            Assert.Equal(Enumerable.Range(0, 16).Where(x => x != 2), BlackPixels(tmp16, Stride106, 2496, 3).Where(p => p / 10000 == 1).Select(p => p % 10000));
        }

        [Fact]
        public void Offset_moves_the_picture_by_whole_bytes()
        {
            var (converter, file) = Analysed(20, 3, (2, 1));

            var tmp = converter.TempConvertionImage(file, new ImageConverter.ConvertionParams { typeHead = 1, offset = 3 });

            // Offset counts whole bytes: 3 bytes are 24 pixels, so x 2 moves to 26.
            Assert.Equal(new[] { 1 * 10000 + 26 }, BlackPixels(tmp, Stride106, 2496, 3));

            var head57 = converter.TempConvertionImage(file, new ImageConverter.ConvertionParams { typeHead = 0, offset = 200 });   // past the narrow head
            // 200 bytes lie past the 168-byte row, so nothing black remains.
            Assert.Empty(BlackPixels(head57, 168, 1344, 3));
        }

        [Fact]
        public void Prepare_for_send_gives_156_bytes_a_line_at_half_resolution()
        {
            var (converter, file) = Analysed(40, 3, (18, 1), (19, 2));

            var lines = converter.PrepareForSend(converter.FinalConvertionImage(converter.TempConvertionImage(file, Plain)));

            // One 156-byte line per picture row, half of the 312-byte canvas row.
            Assert.Equal(3 * 156, lines.Length);
            // Only row 1 has a set byte: the odd pixel 19 of row 2 leaves its line empty.
            Assert.Equal(new[] { 156 + 1 }, Enumerable.Range(0, lines.Length).Where(i => lines[i] != 0));
            Assert.Equal(1 << 1, lines[156 + 1]);   // pixel 18 is half-pixel 9: byte 1, bit 1 (least significant first)
        }
    }
}
