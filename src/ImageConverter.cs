/*
 * Validates a one-bit bitmap held as a byte array and reshapes it into fixed-width layouts,
 * working directly on header offsets and bit masks. ImageFileAnalyze must run first: it reads the
 * pixel offset, width and height into instance fields and normalizes the palette, and every later
 * method indexes the array through those fields. RotateImage180 works in place, while
 * RotateImage90 replaces the caller's array with a transposed copy. TempConvertionImage copies the
 * pixels into a new array with a 62-byte header sized by head type and line limit, optionally
 * inverting and shifting them. It also sets the AxisRedefine records that FinalConvertionImage and
 * PrepareForSend read to halve the width and emit fixed 156-byte rows.
 */
using System;
using System.Linq;


namespace FoilPrint106
{
   public class ImageConverter
    {


        #region Variables

       /// <summary>
       /// Dimensions of one image layout: pixel width, row count and row stride in bytes;
       /// BuildBitmapHeader fills these for the working and the output layouts.
       /// </summary>
       public class AxisRedefine
       {
           public int Xbyte;
           public int Xbit;
           public int Ybit;
           public int Xsbyte;  // Адрес начала строки битмап. Кратно 4
       }


        /// <summary>
        /// Bytes in each row PrepareForSend emits; shorter rows are zero-filled up to this length.
        /// </summary>
        const int HighXRes = 156; // 312/2;
        /// <summary>
        /// ImageFileAnalyze applies this upper limit to both width and height.
        /// </summary>
        const int HighYRes = 12000;
        /// <summary>
        /// Pixel data offset of the layout with a 40-byte info header and a two-entry palette (14 +
        /// 40 + 8); every array built here uses it.
        /// </summary>
        const int AddrTmp = 62;
        /// <summary>
        /// Pixel data offset read from the file; only 32 (12-byte core header, 14 + 12 + 6) or 62
        /// is accepted.
        /// </summary>
        int AddrImage;
        int Xbit;  // размер изоб
        int Ybit;
        /// <summary>
        /// Source row stride: the width rounded up to whole 4-byte groups.
        /// </summary>
        int Xbyte;
        /// <summary>
        /// Height rounded up the same way; RotateImage90 uses it as the row stride of the rotated
        /// image.
        /// </summary>
        int Ybyte;
        int Xrbyte;  // разм реального изоб в байтах
        int XbitShift;  // Сдвиг если не делится число пикселей на 8
        /// <summary>
        /// Working layout set by TempConvertionImage and handed out by GetActualDimension; null
        /// before that call.
        /// </summary>
        AxisRedefine axisRedefine;
        /// <summary>
        /// Output layout read by FinalConvertionImage and PrepareForSend; only TempConvertionImage
        /// sets it, so both fail before that call.
        /// </summary>
        AxisRedefine axisRedefinePrint;

        #endregion

        #region Constructor/Destructor


        // Class constructor
        public ImageConverter( int maxLine)
        {
            // Scales the given count by 23.6 with integer truncation, e.g. 100 gives 2360 and 5
            // gives 118; BuildBitmapHeader uses the result as the row count of every built image.
            this.maxLine = maxLine * 236 / 10;
        }

        #endregion



        #region Public Methods

        // Выендение актального размера после конвертации
        public AxisRedefine GetActualDimension()
        {
            // Returns null until TempConvertionImage has run; afterwards width and row count are
            // clamped to the head and line limits and Xbyte is the head's stride.
            return axisRedefine;
        }


        // Анализ битового массива
        public bool ImageFileAnalyze(byte[] fileBytesArray)
        {
            // Rejects anything shorter than 62 bytes, even when the core header needs only 32, and
            // anything not starting with the ASCII signature BM (66, 77).
            if (fileBytesArray.Length < AddrTmp || fileBytesArray[0] != 66 || fileBytesArray[1] != 77) return false;
            // The four reserved bytes 6 to 9 must all be zero.
            if (fileBytesArray.Skip(6).Take(4).Where(x => x == 0).ToList().Count != 4) return false;

            // Определить адрес начала изображения
            AddrImage = fileBytesArray[10] + fileBytesArray[11] * 256 + fileBytesArray[12] * 65536 + fileBytesArray[13] * 16777216;
            if (AddrImage != 32 && AddrImage != AddrTmp) return false;  // В этом приложении другие адреса не поддерживаются

            // The 12-byte core header stores width and height as 16-bit values, so planes and bit
            // depth sit at 22 and 24.
            if (AddrImage == 32)
            {
                if (fileBytesArray[22] + fileBytesArray[23] * 256 != 1) return false;   // одна плоскость
                if (fileBytesArray[24] + fileBytesArray[25] * 256 != 1) return false;   // одно бит
            
                Xbit = fileBytesArray[18] + fileBytesArray[19] * 256;
                Ybit = fileBytesArray[20] + fileBytesArray[21] * 256;
            }

            // The 40-byte info header stores width and height as 32-bit values at 18 and 22,
            // moving planes and bit depth to 26 and 28.
            if (AddrImage == AddrTmp)
            {
                if (fileBytesArray[26] + fileBytesArray[27] * 256 != 1) return false;   // одна плоскость
                if (fileBytesArray[28] + fileBytesArray[29] * 256 != 1) return false;   // одно бит

                Xbit = fileBytesArray[18] + fileBytesArray[19] * 256 + fileBytesArray[20] * 65536 + fileBytesArray[21] * 16777216;
                Ybit = fileBytesArray[22] + fileBytesArray[23] * 256 + fileBytesArray[24] * 65536 + fileBytesArray[25] * 16777216;
            }

            // This limit also keeps each dimension within two bytes, which RotateImage90 relies on
            // when it rewrites only the low two bytes of the header fields.
            if (Ybit > HighYRes || Xbit > HighYRes) return false;   // Изображения большим разрешением не поддерживается

            int iXbyte = Xbit / 32;
            int iYbyte = Ybit / 32;
            // A width of 100 gives 100 / 32 = 3.125, rounded up to 4 groups, so Xbyte = 16.
            Xbyte = Xbit / 32.0 > iXbyte ? (iXbyte + 1) * 4 : iXbyte * 4;          // Реальное кратное 4 в байтах Х
            Ybyte = Ybit / 32.0 > iYbyte ? (iYbyte + 1) * 4 : iYbyte * 4;          // Реальное кратное 4 в байтах Y

            // Bytes that actually hold pixels: width 100 gives 13 bytes, with XbitShift = 4 pixels
            // used in the last one.
            Xrbyte = (Xbit % 8) > 0 ? (Xbit / 8) + 1 : Xbit / 8;
            XbitShift = Xbit % 8;    // сдвиг потому что размер изоб* кратно 4
 
            // Черный
            if (AddrImage == 32)
            {
                // Palette entries sit just before the pixel data, 3 bytes each here; unless entry
                // 0 is white (FF FF FF) and entry 1 black, the pixel bits are inverted and the
                // palette rewritten to that order, so a set bit means black afterwards. The
                // caller's array is changed in place.
                if (fileBytesArray[AddrImage - 6] != 0xFF || fileBytesArray[AddrImage - 5] != 0xFF ||
                    fileBytesArray[AddrImage - 4] != 0xFF || fileBytesArray[AddrImage - 3] != 0x00 ||
                    fileBytesArray[AddrImage - 2] != 0x00 || fileBytesArray[AddrImage - 1] != 0x00
                    ) {
                    InvertFileArray(fileBytesArray);
                    fileBytesArray[AddrImage - 6] = 0xFF;
                    fileBytesArray[AddrImage - 5] = 0xFF;
                    fileBytesArray[AddrImage - 4] = 0xFF;
                    fileBytesArray[AddrImage - 3] = 0x00;
                    fileBytesArray[AddrImage - 2] = 0x00;
                    fileBytesArray[AddrImage - 1] = 0x00;
                }
            }

            if (AddrImage == AddrTmp)
            {
                // Same check for the 4-byte entries of the info-header palette.
                if (fileBytesArray[AddrImage - 8] != 0xFF || fileBytesArray[AddrImage - 7] != 0xFF ||
                    fileBytesArray[AddrImage - 6] != 0xFF || fileBytesArray[AddrImage - 5] != 0x00 ||
                    fileBytesArray[AddrImage - 4] != 0x00 || fileBytesArray[AddrImage - 3] != 0x00 ||
                    fileBytesArray[AddrImage - 2] != 0x00 || fileBytesArray[AddrImage - 1] != 0x00
                    )
                {
                    InvertFileArray(fileBytesArray);
                    fileBytesArray[AddrImage - 8] = 0xFF;
                    fileBytesArray[AddrImage - 7] = 0xFF;
                    fileBytesArray[AddrImage - 6] = 0xFF;
                    fileBytesArray[AddrImage - 5] = 0x00;
                    fileBytesArray[AddrImage - 4] = 0x00;
                    fileBytesArray[AddrImage - 3] = 0x00;
                    fileBytesArray[AddrImage - 2] = 0x00;
                    fileBytesArray[AddrImage - 1] = 0x00;
                }
            }

            return true;
        }


        // Инвентирования изобB
        void InvertFileArray(byte[] fileBytesArray)
        {
            // Инвентирования
            for (int i = 0; i < Ybit; i++)
            {
                // Flips every byte holding pixels, row by row at the padded stride; padding bytes
                // past Xrbyte are left as they were.
                for (int k = 0; k < Xrbyte; k++)
                {
                    fileBytesArray[AddrImage + i * Xbyte + k] = Convert.ToByte(fileBytesArray[AddrImage + i * Xbyte + k] ^ (255));

                }
                // The last byte was fully flipped above, so XORing it again with 255 >> XbitShift
                // restores its padding bits; with XbitShift = 2 the net mask is 0xFF ^ 0x3F =
                // 0xC0, flipping only the two used pixels at the top.
                if (XbitShift > 0) fileBytesArray[AddrImage + i * Xbyte + Xrbyte - 1] = Convert.ToByte(fileBytesArray[AddrImage + i * Xbyte + Xrbyte - 1] ^ (255 >> XbitShift));
            }
        }

        // Rotate 180
        public void RotateImage180(byte[] fileBytesArray)
        {
            // Reverse lines
            for (int i = 0; i < Ybit / 2; i++)
            {
                // Swaps row i with row Ybit - i - 1 over the full stride; an odd middle row stays
                // in place.
                for (int k = 0; k < Xbyte; k++)
                {
                    byte tmp = fileBytesArray[AddrImage + i * Xbyte + k];
                    fileBytesArray[AddrImage + i * Xbyte + k] = fileBytesArray[AddrImage + (Ybit - i - 1) * Xbyte + k];
                    fileBytesArray[AddrImage + (Ybit - i - 1) * Xbyte + k] = tmp;
                }
            }
            // Reverse bytes
            for (int i = 0; i < Ybit; i++)
            {
                for (int j = 0; j < (Xrbyte + 1) / 2; j++)   // the middle byte of an odd count is flipped in place
                {
                    // Swapping bytes end for end and reversing each byte's bits mirrors the row,
                    // but any padding bits of the last byte now sit at the top of the first.
                    int start = j;
                    int end = Xrbyte - j - 1;
                    byte temp = fileBytesArray[AddrImage + i * Xbyte + start];
                    byte temp1 = fileBytesArray[AddrImage + i * Xbyte + end];
                    fileBytesArray[AddrImage + i * Xbyte + start] = FlipBits(temp1);
                    fileBytesArray[AddrImage + i * Xbyte + end] = FlipBits(temp);
                }
            }
            // Rotste Bits
            int shift = Xbit % 8;
            // With a width that is a multiple of 8 the mirrored row has no leading padding and is
            // already correct.
            if (shift == 0) return;
            for (int i = 0; i < Ybit; i++)
            {
                // Shifts the row left by 8 - shift bits: each byte keeps its own low bits moved up
                // and takes the top bits of the next byte. With width 10 and shift 2, the 2 pixels
                // left in the low bits of byte 0 move up 6 places to the row start, followed by 6
                // bits from byte 1.
                for (int j = 0; j < Xrbyte - 1; j++)
                {
                    int start = j;
                    int end = j + 1;
                    byte temp = fileBytesArray[AddrImage + i * Xbyte + start];
                    byte temp1 = fileBytesArray[AddrImage + i * Xbyte + end];
                    temp = Convert.ToByte((temp << (8 - shift)) & 255);
                    temp1 = Convert.ToByte((temp1 >> (shift)) & 255);
                    // The two parts cover disjoint bits, so adding them equals OR.
                    fileBytesArray[AddrImage + i * Xbyte + start] = Convert.ToByte(temp + temp1);
                }
                // The last byte receives only its own bits; its low bits become zero padding.
                fileBytesArray[AddrImage + i * Xbyte + Xrbyte - 1] = Convert.ToByte((fileBytesArray[AddrImage + i * Xbyte + Xrbyte - 1] << (8 - shift)) & 255);
            }
        }



        // Rotate bitmap 90*
        public void RotateImage90(ref byte[] fileBytesArray)
        {
            // Works on a copy and then replaces the caller's array; the resize keeps the first
            // AddrImage bytes of header and palette and sizes the data for Xbit rows of Ybyte
            // bytes.
            byte[] newBitMap = new byte[fileBytesArray.Length];
            Array.Copy(fileBytesArray, newBitMap, fileBytesArray.Length);

            // Distanation bitmap
            Array.Resize(ref newBitMap, AddrImage + Xbit * Ybyte);


            // Создать двумерный битовый массив
            byte[,] bitMatrix = new byte[Xbyte, Ybit + 8];

            // bitMatrix is indexed [byte column, row] and has 8 spare zero rows, so the 8-row
            // blocks below can read past Ybit when the height is not a multiple of 8.
            for (int j = 0; j < Ybit; j++)
            {
                for (int i = 0; i < Xbyte; i++)
                {
                    bitMatrix[i, j] = fileBytesArray[AddrImage + j * Xbyte + i];
                }

            }

            // Создать новый массив для поворота битмапа
            byte[,] newbitMatrix = new byte[Ybyte + 1, Xbyte * 8 + 1];

            // поворот битмап трансформация строк в столбцы
            for (int j = 0; j < Xbyte; j++)
            {
                // Each pass transposes an 8 x 8 bit block taken from 8 consecutive rows at byte
                // column j: the output byte for bit b gathers bit b of p0 to p7, with row i in the
                // most significant bit, so each new byte holds 8 source rows of one pixel column.
                for (int i = 0; i < Ybit; i += 8)
                {
                    byte p0 = bitMatrix[j, i];
                    byte p1 = bitMatrix[j, i + 1];
                    byte p2 = bitMatrix[j, i + 2];
                    byte p3 = bitMatrix[j, i + 3];
                    byte p4 = bitMatrix[j, i + 4];
                    byte p5 = bitMatrix[j, i + 5];
                    byte p6 = bitMatrix[j, i + 6];
                    byte p7 = bitMatrix[j, i + 7];

                    // поворот бит
                    newbitMatrix[(i + 1) / 8, (Xbyte - j) * 8] = Convert.ToByte(((p0 >> 7) & 1) << 7 | ((p1 >> 7) & 1) << 6 | ((p2 >> 7) & 1) << 5 | ((p3 >> 7) & 1) << 4 | ((p4 >> 7) & 1) << 3 | ((p5 >> 7) & 1) << 2 | ((p6 >> 7) & 1) << 1 | ((p7 >> 7) & 1));
                    // (i + 1) / 8 equals i / 8 because i steps by 8; target rows run from 1 to
                    // Xbyte * 8, so row 0 is never written, which is why the matrix has Xbyte * 8
                    // + 1 rows.
                    newbitMatrix[(i + 1) / 8, (Xbyte - j) * 8 - 1] = Convert.ToByte(((p0 >> 6) & 1) << 7 | ((p1 >> 6) & 1) << 6 | ((p2 >> 6) & 1) << 5 | ((p3 >> 6) & 1) << 4 | ((p4 >> 6) & 1) << 3 | ((p5 >> 6) & 1) << 2 | ((p6 >> 6) & 1) << 1 | ((p7 >> 6) & 1));
                    newbitMatrix[(i + 1) / 8, (Xbyte - j) * 8 - 2] = Convert.ToByte(((p0 >> 5) & 1) << 7 | ((p1 >> 5) & 1) << 6 | ((p2 >> 5) & 1) << 5 | ((p3 >> 5) & 1) << 4 | ((p4 >> 5) & 1) << 3 | ((p5 >> 5) & 1) << 2 | ((p6 >> 5) & 1) << 1 | ((p7 >> 5) & 1));
                    newbitMatrix[(i + 1) / 8, (Xbyte - j) * 8 - 3] = Convert.ToByte(((p0 >> 4) & 1) << 7 | ((p1 >> 4) & 1) << 6 | ((p2 >> 4) & 1) << 5 | ((p3 >> 4) & 1) << 4 | ((p4 >> 4) & 1) << 3 | ((p5 >> 4) & 1) << 2 | ((p6 >> 4) & 1) << 1 | ((p7 >> 4) & 1));
                    newbitMatrix[(i + 1) / 8, (Xbyte - j) * 8 - 4] = Convert.ToByte(((p0 >> 3) & 1) << 7 | ((p1 >> 3) & 1) << 6 | ((p2 >> 3) & 1) << 5 | ((p3 >> 3) & 1) << 4 | ((p4 >> 3) & 1) << 3 | ((p5 >> 3) & 1) << 2 | ((p6 >> 3) & 1) << 1 | ((p7 >> 3) & 1));
                    newbitMatrix[(i + 1) / 8, (Xbyte - j) * 8 - 5] = Convert.ToByte(((p0 >> 2) & 1) << 7 | ((p1 >> 2) & 1) << 6 | ((p2 >> 2) & 1) << 5 | ((p3 >> 2) & 1) << 4 | ((p4 >> 2) & 1) << 3 | ((p5 >> 2) & 1) << 2 | ((p6 >> 2) & 1) << 1 | ((p7 >> 2) & 1));
                    newbitMatrix[(i + 1) / 8, (Xbyte - j) * 8 - 6] = Convert.ToByte(((p0 >> 1) & 1) << 7 | ((p1 >> 1) & 1) << 6 | ((p2 >> 1) & 1) << 5 | ((p3 >> 1) & 1) << 4 | ((p4 >> 1) & 1) << 3 | ((p5 >> 1) & 1) << 2 | ((p6 >> 1) & 1) << 1 | ((p7 >> 1) & 1));
                    newbitMatrix[(i + 1) / 8, (Xbyte - j) * 8 - 7] = Convert.ToByte(((p0 >> 0) & 1) << 7 | ((p1 >> 0) & 1) << 6 | ((p2 >> 0) & 1) << 5 | ((p3 >> 0) & 1) << 4 | ((p4 >> 0) & 1) << 3 | ((p5 >> 0) & 1) << 2 | ((p6 >> 0) & 1) << 1 | ((p7 >> 0) & 1));
                }
            }

            // Поворот битмап кратно 4
            int shift = Xbyte * 8 - Xbit + 1;   // pixel x stands in row Xbyte * 8 - x above
            // Moving row j + shift to j sends pixel x to row Xbit - 1 - x: with width 10 and Xbyte
            // 4, shift = 23, pixel 0 moves from row 32 to 9 and pixel 9 from 23 to 0. Rows are
            // processed upward, so each source row is read before it is overwritten.
            if (shift != 0)
            {
                for (int j = 0; j < Xbit; j++)
                {
                    for (int i = 0; i < Ybyte; i++)
                    {
                        newbitMatrix[i, j] = newbitMatrix[i, j + shift];
                    }
                }
            }


            // Трансформация матрицы в одномерный бит массив
            for (int j = 0; j < Xbit; j++)
            {
                // Writes Xbit new rows at stride Ybyte; bits beyond the old height come from the
                // zero spare rows, so row padding is zero.
                for (int i = 0; i < Ybyte; i++)
                {
                    newBitMap[AddrImage + j * Ybyte + i] = newbitMatrix[i, j];
                }
            }


            // Обновить заголовок битмап
            newBitMap[18] = Convert.ToByte(Ybit % 256);
            // The new width is the old height and the new height the old width.
            newBitMap[19] = Convert.ToByte(Ybit / 256);

            // The core header keeps the height at 20; the info header keeps it at 22 and also has
            // its image-size field at 34 rewritten.
            if (AddrImage == 32)
            {
                newBitMap[20] = Convert.ToByte(Xbit % 256);
                newBitMap[21] = Convert.ToByte(Xbit / 256);
            }
            else
            {
                newBitMap[22] = Convert.ToByte(Xbit % 256);
                newBitMap[23] = Convert.ToByte(Xbit / 256);
                newBitMap[34] = Convert.ToByte(Ybyte * Xbit % 256);
                newBitMap[35] = Convert.ToByte(Ybyte * Xbit / 256 % 256);
                newBitMap[36] = Convert.ToByte(Ybyte * Xbit / 65536);
            }

            newBitMap[2] = Convert.ToByte(newBitMap.Length & 255);
            newBitMap[3] = Convert.ToByte((newBitMap.Length >> 8) & 255);
            newBitMap[4] = Convert.ToByte((newBitMap.Length >> 16) & 255);
            newBitMap[5] = Convert.ToByte((newBitMap.Length >> 24) & 255);

            // The instance fields still describe the unrotated image; TempConvertionImage with
            // isRotate swaps them and takes Ybyte as the stride.
            fileBytesArray = newBitMap;
        }


        // Перевести из массива в двумерный
        private byte[,] ConvertFileArrayToMulDim(byte[] fileBytesArray, int X, int Y, int addr)
        {
            byte[,] matrix = new byte[X, Y];    // Создать двумерный битовый массив
            for (int j = 0; j < Y; j++)
            {
                for (int i = 0; i < X; i++)
                {
                    // The source stride equals X, so the rows must already be packed at X bytes.
                    matrix[i, j] = fileBytesArray[addr + j * X + i];
                }
            }
            return matrix;
        }


        // Перевести из двумерного массива в одномерный формат tmp
        private void ConvertMulDimToTmpFileArray(byte[,] matrix, byte[] fileInArray, AxisRedefine axis, int addr)
        {
            for (int j = 0; j < axis.Ybit; j++)
            {
                for (int i = 0; i < axis.Xbyte; i++)
                {
                    // Inverse of ConvertFileArrayToMulDim, writing axis.Ybit rows at stride
                    // axis.Xbyte into the existing array.
                    fileInArray[addr + j * axis.Xbyte + i] = matrix[i, j];
                }
            }
        }


        // Перевести из двумерного массива в одномерный формат bmp
        private byte[] ConvertMulDimToFileArray(byte[,] matrix, byte[] fileInArray, AxisRedefine axis, int addr)
        {

            int XbitHalf = axis.Xbit / 2;
            // Half the byte width, rounded up to a multiple of 4: 168 gives 84 and 312 gives 156,
            // both already aligned, while 170 would give 85, rounded to 88.
            int XbyteHalf = axis.Xbyte / 2 % 4 > 0 ? (axis.Xbyte / 2) + (4 - axis.Xbyte / 2 % 4) : (axis.Xbyte / 2);   // Ширина - кратна 4 
            int XsbyteHalf = axis.Xsbyte / 2 % 4 > 0 ? (axis.Xsbyte / 2) + (4 - axis.Xsbyte / 2 % 4) : (axis.Xsbyte / 2);   // Ширина - кратна 4 
            // The new array holds the header plus Ybit half-width rows; copying the start of the
            // input carries the header across before the rows overwrite the data part.
            byte[] fileOutTmpArray = new byte[addr + XbyteHalf * axis.Ybit];
            Array.Copy(fileInArray, fileOutTmpArray, Math.Min(fileInArray.Length, fileOutTmpArray.Length));

            for (int j = 0; j < axis.Ybit; j++)
            {
                for (int i = 0; i < XbyteHalf; i++)
                {
                    // Rows are written at stride XsbyteHalf; FinalConvertionImage passes a layout
                    // whose Xsbyte equals Xbyte, so it matches XbyteHalf.
                    fileOutTmpArray[addr + j * XsbyteHalf + i] = matrix[i, j];
                }
            }

            // Обновить заголовок битмап
            fileOutTmpArray[18] = Convert.ToByte(XbitHalf % 256);
            fileOutTmpArray[19] = Convert.ToByte(XbitHalf / 256);


            if (addr == 32)
            {
                fileOutTmpArray[20] = Convert.ToByte(axis.Ybit % 256);  
                fileOutTmpArray[21] = Convert.ToByte(axis.Ybit / 256);
            }
            else
            {
                fileOutTmpArray[22] = Convert.ToByte(axis.Ybit % 256);
                fileOutTmpArray[23] = Convert.ToByte(axis.Ybit / 256);
                fileOutTmpArray[34] = Convert.ToByte(XbyteHalf * axis.Ybit % 256);
                fileOutTmpArray[35] = Convert.ToByte(XbyteHalf * axis.Ybit / 256 % 256);
                fileOutTmpArray[36] = Convert.ToByte(XbyteHalf * axis.Ybit / 65536);
            }

            return fileOutTmpArray;
        }


        // Изменение разрешения по ширине
        private byte[,] ResizeX(byte[,] inMatrix, int X, int Y)
        {
            byte[,] MatrixOut = new byte[X, Y];
            for (int j = 0; j < Y; j++)
            {
                // Takes byte columns in pairs, so X must be even, packing each pair into one byte
                // at column i / 2; the right half of the output stays zero.
                for (int i = 0; i < X; i += 2)
                {
                    byte n1 = inMatrix[i, j];
                    byte n2 = inMatrix[i + 1, j];
                    // Keeps bits 7, 5, 3 and 1 of each byte, pixels 0, 2, 4 and 6 from the most
                    // significant bit, dropping every second pixel; n1 fills the high nibble. E.g.
                    // n1 = 0xC0 and n2 = 0 give 0x80, since pixel 1 of n1 is dropped.
                    MatrixOut[i / 2, j] = Convert.ToByte(((n2 >> 1) & 1) << 0 | ((n2 >> 3) & 1) << 1 | ((n2 >> 5) & 1) << 2 | ((n2 >> 7) & 1) << 3
                                                       | ((n1 >> 1) & 1) << 4 | ((n1 >> 3) & 1) << 5 | ((n1 >> 5) & 1) << 6 | ((n1 >> 7) & 1) << 7);
                }
            }

            return MatrixOut;
        }


        // Инвентирование битмапа
        private void Inversion(byte[,] inMatrix, int X, int Y)
        {
            int bmask = axisRedefine.Xbit % 8 > 0 ? (255 << (8 - axisRedefine.Xbit % 8)) : 255;   // a whole last byte is inverted whole

            // TempConvertionImage passes only the pixel bytes when the source stride was narrower
            // than the head's, otherwise the whole head stride.
            for (int j = 0; j < Y; j++)
            {
                for (int i = 0; i < X-1; i++)
                {
                    inMatrix[i, j] = Convert.ToByte(inMatrix[i, j] ^ 255);
                }
                // 255 & bmask keeps the low byte of the mask: a width of 1339 leaves 3 pixels in
                // the last byte, 255 << 5 = 0x1FE0, and the mask 0xE0 flips just those pixels.
                inMatrix[X - 1, j] = Convert.ToByte(inMatrix[X - 1, j] ^ (255 & bmask));
            }

        }


        // Смещение изображения без потерь
        private void Offset(byte[,] inMatrix, int X, int Y, int PixByteShift)
        {
            // Moves each row right by PixByteShift whole bytes, zero-filling the front and
            // dropping bytes pushed past X; a shift of X or more blanks the row. With X = 168 and
            // shift 10, bytes 0 to 157 move to 10 to 167.
            byte[,] MatrixOut = new byte[X, Y];

            for (int j = 0; j < Y; j++)
            {
                for (int i = 0; i < Math.Min(PixByteShift, X); i++)
                {
                    MatrixOut[i,j] = 0;
                }
                for (int i = 0; i < X - PixByteShift; i++)
                {
                    MatrixOut[i + PixByteShift, j] = inMatrix[i, j];
                }
            }
            // Array.Copy copies the two same-shaped matrices element by element, so the caller's
            // matrix receives the result in place.
            Array.Copy(MatrixOut, inMatrix, MatrixOut.Length);
        }


        // Привести к окончательному виду
        public byte[] PrepareForSend(byte[] fileBytesArray)
        {

            // Every output row is HighXRes bytes, so a half width under 156 bytes, 84 for the
            // narrow head, leaves the rest of each row zero.
            byte[] outImageArray = new byte[axisRedefinePrint.Ybit * HighXRes];

            // Reads the half-width rows FinalConvertionImage produced, at stride Xbyte / 2 from
            // offset AddrTmp.
            int TmpXbyte = axisRedefinePrint.Xbyte / 2;

            for (int j = 0; j < axisRedefinePrint.Ybit; j++)
            {
                for (int i = 0; i < TmpXbyte; i++)
                {
                    // FlipBits reverses each byte, so the leftmost pixel ends up in bit 0.
                    outImageArray[j * HighXRes + i ] = FlipBits(fileBytesArray[AddrTmp + j * TmpXbyte + i]);
                }
            }

            return outImageArray;
        }


        // Final
        public byte[] FinalConvertionImage(byte[] fileBytesArray)
        {
            // Image to chip 312
            byte[,] matrix = ConvertFileArrayToMulDim(fileBytesArray, axisRedefinePrint.Xbyte, axisRedefinePrint.Ybit, AddrTmp);
            // Expects the array TempConvertionImage returned, whose rows are packed at the print
            // stride from AddrTmp; the result has half the pixel width.
            byte[,] matrixHalf = ResizeX(matrix, axisRedefinePrint.Xbyte, axisRedefinePrint.Ybit);
            return ConvertMulDimToFileArray(matrixHalf, fileBytesArray, axisRedefinePrint, AddrTmp);

        }


        // Temp convertion image
        public byte[] TempConvertionImage(byte[] fileBytesArray, ConvertionParams param)
        {
            // Get dimension temp
            axisRedefine = new AxisRedefine()
            {
                Xbit = Xbit,
                Xbyte = Xbyte,
                Ybit = Ybit,
            };

            // With isRotate the width and height swap and the stride becomes Ybyte, matching the
            // array RotateImage90 produced while the fields kept their unrotated values.
            if (param.isRotate) axisRedefine = new AxisRedefine()
            {
                Xbit = Ybit,
                Xbyte = Ybyte,
                Ybit = Xbit,
            };


            // Source stride, saved before BuildBitmapHeader overwrites axisRedefine.Xbyte with the
            // head's stride.
            int Xsbyte = axisRedefine.Xbyte;
            axisRedefinePrint = new AxisRedefine();

            // Clamps axisRedefine to the head width and line limit, fills axisRedefinePrint, and
            // returns a zeroed array with a finished header for maxLine rows.
            byte[] fileOutTmpArray = BuildBitmapHeader(param.typeHead, AddrTmp, axisRedefine, axisRedefinePrint);



            // Real X byte
            int XbyteReal = (axisRedefine.Xbit % 8) > 0 ? (axisRedefine.Xbit / 8) + 1 : axisRedefine.Xbit / 8;

            // Convert
            for (int i = 0; i < axisRedefine.Ybit; i++)
            {
                // Copies only the pixel bytes of the clamped width from the source stride to the
                // head stride; rows past the image and bytes past the width stay zero. A 100-pixel
                // image on the 1344 head copies 13 bytes into each 168-byte row.
                for (int j = 0; j < XbyteReal; j++)
                {
                    fileOutTmpArray[AddrTmp + i * axisRedefine.Xbyte + j] = fileBytesArray[AddrImage + i * Xsbyte + j];
                }
            }

            // No invertion and change position add
            if (!param.isInvert && (param.offset <= 0 || param.offset > 312))
            {
                // Offsets outside 1 to 312 are ignored, and with no inversion the copied array is
                // returned unchanged.
                return fileOutTmpArray; // leave the upper portion of the original array for HEAD
            }



            // Built 2D array from 1D array
            byte[,] matrix = ConvertFileArrayToMulDim(fileOutTmpArray, axisRedefine.Xbyte, axisRedefine.Ybit, AddrTmp);

            // Inversion
            if (param.isInvert) Inversion(matrix, Xsbyte < axisRedefine.Xbyte ? XbyteReal : axisRedefine.Xbyte, axisRedefine.Ybit);

            // Shift pos
            if (param.offset > 0 && param.offset <= 312) Offset(matrix, axisRedefine.Xbyte, axisRedefine.Ybit, param.offset);



            // Перевести через массив
            ConvertMulDimToTmpFileArray(matrix, fileOutTmpArray, axisRedefine, AddrTmp);

            // The matrix was written back into this array, so inversion and shift appear in the
            // result.
            return fileOutTmpArray; // leave the upper portion of the original array for HEAD
        }


        /// <summary>
        /// Options for TempConvertionImage: typeHead 0 selects the 1344-pixel layout and any other
        /// value 2496; offset is a byte shift applied only from 1 to 312.
        /// </summary>
        public struct ConvertionParams
        {
            public bool isInvert;
            public bool isRotate;
            public int typeHead;
            public int offset;
        }

        #endregion



        #region Private Methods

        // Build bitmap header
        public byte[] BuildBitmapHeader(int type, int addr, AxisRedefine axisRedifine, AxisRedefine axisRedifinePrint)
        {
            // The height is maxLine and the width depends only on type; the image fields are
            // clamped to them, and smaller images are padded by the zeroed array.
            int Ybit = maxLine;
            int Xbit = type == 0 ? 1344 : 2496;
            if (axisRedifine.Xbit > Xbit) axisRedifine.Xbit = Xbit;
            if (axisRedifine.Ybit > Ybit) axisRedifine.Ybit = Ybit;

            // The working stride becomes the head width in bytes, 168 or 312, both multiples of 4,
            // so rows need no padding.
            axisRedifine.Xbyte = Xbit/8;
            
            axisRedifinePrint.Xbit = Xbit;
            axisRedifinePrint.Xbyte = axisRedifinePrint.Xsbyte = axisRedifine.Xbyte;
            axisRedifinePrint.Ybit = axisRedifine.Ybit;

            // For type 0 with maxLine 2360: 62 + 168 * 2360 = 396542 bytes.
            byte[] fileOutTmpArray = new byte[addr + Xbit / 8 * Ybit];
            fileOutTmpArray[0] = 0x42;
            fileOutTmpArray[1] = 0x4d;
            fileOutTmpArray[2] = Convert.ToByte(fileOutTmpArray.Length & 255);
            fileOutTmpArray[3] = Convert.ToByte((fileOutTmpArray.Length >> 8) & 255);
            fileOutTmpArray[4] = Convert.ToByte((fileOutTmpArray.Length >> 16) & 255);
            fileOutTmpArray[5] = Convert.ToByte((fileOutTmpArray.Length >> 24) & 255);
            fileOutTmpArray[6] = 0;
            fileOutTmpArray[7] = 0;
            fileOutTmpArray[8] = 0;
            fileOutTmpArray[9] = 0;
            // The data offset is written as AddrTmp whatever addr is; addr only sizes the array.
            fileOutTmpArray[10] = AddrTmp;
            fileOutTmpArray[11] = 0;
            fileOutTmpArray[12] = 0;
            fileOutTmpArray[13] = 0;
            // 40 marks the info-header layout, whose 32-bit width and height follow.
            fileOutTmpArray[14] = 40;
            fileOutTmpArray[15] = 0;
            fileOutTmpArray[16] = 0;
            fileOutTmpArray[17] = 0;
            fileOutTmpArray[18] = Convert.ToByte(Xbit & 255);
            fileOutTmpArray[19] = Convert.ToByte((Xbit >> 8) & 255);
            fileOutTmpArray[20] = Convert.ToByte((Xbit>>16) & 255);
            fileOutTmpArray[21] = Convert.ToByte((Xbit>>24) & 255);

            fileOutTmpArray[22] = Convert.ToByte(Ybit & 255);
            fileOutTmpArray[23] = Convert.ToByte((Ybit >> 8) & 255);
            fileOutTmpArray[24] = Convert.ToByte((Ybit >> 16) & 255);
            fileOutTmpArray[25] = Convert.ToByte((Ybit >> 24) & 255);

            // One plane, one bit per pixel, then no compression in bytes 30 to 33.
            fileOutTmpArray[26] = 1;
            fileOutTmpArray[27] = 0;
            fileOutTmpArray[28] = 1; 
            fileOutTmpArray[29] = 0;   // 0-й разряд
            fileOutTmpArray[30] = 0;
            fileOutTmpArray[31] = 0;
            fileOutTmpArray[32] = 0;
            fileOutTmpArray[33] = 0;

            // The image size excludes header and palette.
            fileOutTmpArray[34] = Convert.ToByte((fileOutTmpArray.Length - AddrTmp) & 255);
            fileOutTmpArray[35] = Convert.ToByte(((fileOutTmpArray.Length - AddrTmp) >> 8) & 255);
            fileOutTmpArray[36] = Convert.ToByte(((fileOutTmpArray.Length - AddrTmp) >> 16) & 255);
            fileOutTmpArray[37] = Convert.ToByte(((fileOutTmpArray.Length - AddrTmp) >> 24) & 255);
            // Resolution and palette-count fields stay zero.
            fileOutTmpArray[38] = 0;
            fileOutTmpArray[39] = 0;
            fileOutTmpArray[40] = 0;
            fileOutTmpArray[41] = 0;
            fileOutTmpArray[42] = 0;
            fileOutTmpArray[43] = 0;
            fileOutTmpArray[44] = 0;
            fileOutTmpArray[45] = 0;
            fileOutTmpArray[46] = 0;
            fileOutTmpArray[47] = 0;
            fileOutTmpArray[48] = 0;
            fileOutTmpArray[49] = 0;
            fileOutTmpArray[50] = 0;
            fileOutTmpArray[51] = 0;
            fileOutTmpArray[52] = 0;
            fileOutTmpArray[53] = 0;
            fileOutTmpArray[54] = 255;   // Цвет 0-й  черный 255-й белый
            fileOutTmpArray[55] = 255;
            fileOutTmpArray[56] = 255;
            fileOutTmpArray[57] = 0;
            fileOutTmpArray[58] = 0;
            fileOutTmpArray[59] = 0;
            fileOutTmpArray[60] = 0;

            // Palette entry 1 (58 to 61) is all zero, so set bits are black, as ImageFileAnalyze
            // arranges for input files.
            fileOutTmpArray[61] = 0;

            return fileOutTmpArray;
        }


        // Reverse byte
        byte FlipBits(byte inByte)
        {
            // Reverses bit order, e.g. 0x01 gives 0x80 and 0xC0 gives 0x03.
            return Convert.ToByte(((inByte >> 7 & 1)) | ((inByte >> 6 & 1) << 1) | ((inByte >> 5 & 1) << 2) | ((inByte >>4 & 1) << 3) |
                                 ((inByte >> 3 & 1) << 4) | ((inByte >> 2 & 1) << 5) | ((inByte >> 1 & 1) << 6) | ((inByte & 1) << 7));
        }

        /// <summary>
        /// Line limit after the constructor's scaling.
        /// </summary>
        readonly int maxLine;

        #endregion
    }
}
