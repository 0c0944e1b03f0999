/*
 * Reorders the bytes of 32-bit and 64-bit register values between the device layout and .NET
 * numbers. 32-bit values use one of four permutations chosen by FloatValueFormat, and doubles use
 * one of eight chosen by DoubleValueFormat. Int2Float and Float2Int undo each other for the same
 * format, as do Bytea2Double and Double2Bytea, so data must be read back with the format it was
 * written with. BitConverter works in host byte order, so the byte traces below assume a
 * little-endian host.
 */
using System;
using System.Web;


namespace GalroRa.Modbus
{
    public class FloatCast
    {

        /// <summary>
        /// Permutes the bytes of i and reinterprets the resulting 32 bits as a float; d holds i
        /// least significant byte first, and Format names the layout i arrives in.
        /// </summary>
        public static float Int2Float(uint i, FloatValueFormat Format)
        {

            // Convert the data to bytes for conversion to
            // a float
            byte[] d = new byte[4];

            d = BitConverter.GetBytes(i);

            // Data in floating point is in the order of
            // 3        2     1    0
            // sseeeeee emmmmmmm mmmmmmmm mmmmmmmm

            // Data recieved is in the order of
            // 3       2       1       0
            // 00101010000111001111011111010001
            // Where less significant byte is received first

            // Create a byte[] for the 4 bytes of the input 
            // data for conversion
            byte[] f = new byte[4];

            // by default use direct conversion
            switch (Format)
            {
                // Swaps the two 16-bit halves: i = 0x00003F80 gives d = {80,3F,00,00} and f =
                // {00,00,80,3F}, which is 1.0f.
                case FloatValueFormat.ByteSwap:
                    f[0] = d[2];
                    f[1] = d[3];
                    f[2] = d[0];
                    f[3] = d[1];
                    break;

                // Swaps the bytes inside each half, so i = 0x803F0000 also yields 1.0f.
                case FloatValueFormat.WordSwap:
                    f[0] = d[1];
                    f[1] = d[0];
                    f[2] = d[3];
                    f[3] = d[2];
                    break;

                // Keeps the bits as they are, so i = 0x3F800000 is 1.0f.
                case FloatValueFormat.ByteWordSwap:
                    f[0] = d[0];
                    f[1] = d[1];
                    f[2] = d[2];
                    f[3] = d[3];
                    break;

                // Any other format reverses all four bytes, so i = 0x0000803F is 1.0f.
                default:
                    f[0] = d[3];
                    f[1] = d[2];
                    f[2] = d[1];
                    f[3] = d[0];
                    break;
            }

            // Return the value in the proper order
            return BitConverter.ToSingle(f, 0);
        }


        /// <summary>
        /// Splits the float's bits into d and reassembles them with the permutation that Int2Float
        /// undoes; each byte fills its own 8-bit slot, so the additions cannot carry.
        /// </summary>
        public static uint Float2Int(float f, FloatValueFormat Format)
        {
            // Convert the data to bytes for conversion to
            // an int
            byte[] d = new byte[4];

            d = BitConverter.GetBytes(f);

            // This byte-reversed value is kept for any format the switch has no case for; 1.0f
            // gives 0x0000803F, and the cases below give 0x00003F80, 0x803F0000 and 0x3F800000.
            uint i = (((uint)d[0]) << 24) + (((uint)d[1]) << 16) +
                     (((uint)d[2]) << 8) + d[3];


            // by default use direct conversion
            switch (Format)
            {
                case FloatValueFormat.ByteSwap:
                    i = (((uint)d[1]) << 24) + (((uint)d[0]) << 16) +
                     (((uint)d[3]) << 8) + d[2];
                    break;

                case FloatValueFormat.WordSwap:
                    i = (((uint)d[2]) << 24) + (((uint)d[3]) << 16) +
                     (((uint)d[0]) << 8) + d[1];
                    break;

                case FloatValueFormat.ByteWordSwap:
                    i = (((uint)d[3]) << 24) + (((uint)d[2]) << 16) +
                     (((uint)d[1]) << 8) + d[0];
                    break;
            }

            // Return the value in the proper order
            return i;
        }


        /// <summary>
        /// Reads a 32-bit integer from the first four bytes of temp, arranging them in d least
        /// significant byte first for BitConverter; fewer than four bytes throws. Widening to long
        /// lets both the unsigned and the signed range fit.
        /// </summary>
        public static long DecodeInt(byte[] temp, FloatValueFormat Format, bool Unsiged)
        {
            byte[] d = new byte[4];

            // Default reads temp big-endian, so {00,00,01,02} becomes d = {02,01,00,00}, which is
            // 258. ByteWordSwap reads it little-endian. From most to least significant, ByteSwap
            // reads temp[1], temp[0], temp[3], temp[2], and WordSwap reads temp[2], temp[3],
            // temp[0], temp[1].
            switch (Format)
            {
                case FloatValueFormat.ByteSwap:
                    d[0] = temp[2];
                    d[1] = temp[3];
                    d[2] = temp[0];
                    d[3] = temp[1];
                    break;

                case FloatValueFormat.WordSwap:
                    d[0] = temp[1];
                    d[1] = temp[0];
                    d[2] = temp[3];
                    d[3] = temp[2];
                    break;

                case FloatValueFormat.ByteWordSwap:
                    d[0] = temp[0];
                    d[1] = temp[1];
                    d[2] = temp[2];
                    d[3] = temp[3];
                    break;

                default:
                    d[0] = temp[3];
                    d[1] = temp[2];
                    d[2] = temp[1];
                    d[3] = temp[0];
                    break;
            }

            // The same bytes {FF,FF,FF,FF} give 4294967295 unsigned and -1 signed.
            if (Unsiged == true)
                return BitConverter.ToUInt32(d, 0);
            return BitConverter.ToInt32(d, 0);
        }


        /// <summary>
        /// Assembles a uint from temp with shifts, so the result does not depend on host byte
        /// order. For each format it reads the same byte order as DecodeInt with the unsigned flag
        /// set, and the big-endian value below stays for any format the switch does not list.
        /// </summary>
        public static uint EncodeInt(byte[] temp, FloatValueFormat Format)
        {
            uint d = ((((uint)temp[0]) << 24) +
                      (((uint)temp[1]) << 16) +
                      (((uint)temp[2]) << 8) + temp[3]);

            switch (Format)
            {
                case FloatValueFormat.ByteSwap:
                    d = ((((uint)temp[1]) << 24) +
                      (((uint)temp[0]) << 16) +
                      (((uint)temp[3]) << 8) + temp[2]);
                    break;

                case FloatValueFormat.WordSwap:
                    d = ((((uint)temp[2]) << 24) +
                      (((uint)temp[3]) << 16) +
                      (((uint)temp[0]) << 8) + temp[1]);
                    break;

                case FloatValueFormat.ByteWordSwap:
                    d = ((((uint)temp[3]) << 24) +
                      (((uint)temp[2]) << 16) +
                      (((uint)temp[1]) << 8) + temp[0]);
                    break;
            }

            return d;
        }


        /// <summary>
        /// Rebuilds a double from the first eight bytes of temp by permuting them into host order
        /// for BitConverter; a Format that matches no branch leaves the result at 0.
        /// </summary>
        public static double Bytea2Double(byte[] temp, DoubleValueFormat Format)
        {
            // Convert the data to bytes for conversion to
            // a double
            double d = 0;

            // by default use direct conversion
            if (Format == DoubleValueFormat.DirectOrder)
            {
                d = BitConverter.ToDouble(temp, 0);
            }
            else if (Format == DoubleValueFormat.DirectOrderByteSwap)
            {
                // Swaps the bytes inside each 16-bit word.
                d = System.BitConverter.ToDouble(new byte[] {
                    temp[1], temp[0], temp[3], temp[2], temp[5], temp[4], temp[7], temp[6] }, 0);
            }
            else if (Format == DoubleValueFormat.DirectOrderWordSwap)
            {
                // Swaps the words inside each 32-bit half.
                d = System.BitConverter.ToDouble(new byte[] {
                    temp[2], temp[3], temp[0], temp[1], temp[6], temp[7], temp[4], temp[5] }, 0);
            }
            else if (Format == DoubleValueFormat.DirectOrderByteWordSwap)
            {
                // Reverses each 32-bit half in place.
                d = System.BitConverter.ToDouble(new byte[] {
                    temp[3], temp[2], temp[1], temp[0], temp[7], temp[6], temp[5], temp[4] }, 0);
            }
            else if (Format == DoubleValueFormat.ReverseOrder)
            {
                // Reverses all eight bytes, so big-endian {3F,F0,00,00,00,00,00,00} gives 1.0.
                d = System.BitConverter.ToDouble(new byte[] {
                    temp[7], temp[6], temp[5], temp[4], temp[3], temp[2], temp[1], temp[0] }, 0);
            }
            else if (Format == DoubleValueFormat.ReverseOrderByteSwap)
            {
                // Reverses the word order while keeping the bytes within each word.
                d = System.BitConverter.ToDouble(new byte[] {
                    temp[6], temp[7], temp[4], temp[5], temp[2], temp[3], temp[0], temp[1] }, 0);
            }
            else if (Format == DoubleValueFormat.ReverseOrderWordSwap)
            {
                // Swaps the halves and the bytes inside each word.
                d = System.BitConverter.ToDouble(new byte[] {
                    temp[5], temp[4], temp[7], temp[6], temp[1], temp[0], temp[3], temp[2] }, 0);
            }
            else if (Format == DoubleValueFormat.ReverseOrderByteWordSwap)
            {
                // Swaps only the two 32-bit halves.
                d = System.BitConverter.ToDouble(new byte[] {
                    temp[4], temp[5], temp[6], temp[7], temp[0], temp[1], temp[2], temp[3] }, 0);
            }

            // Return the value in the proper order
            return d;
        }

        /// <summary>
        /// Every permutation below is its own inverse, so applying the format's reordering to
        /// BitConverter's bytes yields what Bytea2Double reads back. DirectOrder and any unmatched
        /// format return the host-order bytes, whereas Bytea2Double returns 0 for an unmatched
        /// format.
        /// </summary>
        public static byte[] Double2Bytea(double d, DoubleValueFormat Format)
        {
            // Create a byte[] for the 8 bytes of the input 
            // data for conversion
            byte[] f = new byte[8];

            f = BitConverter.GetBytes(d);

            // by default use direct conversion
            if (Format == DoubleValueFormat.DirectOrderByteSwap)
            {
                // The initializer reads the old f in full before f is reassigned, so no byte is
                // overwritten mid-permutation.
                f = new byte[] { f[1], f[0], f[3], f[2], f[5], f[4], f[7], f[6] };
            }
            else if (Format == DoubleValueFormat.DirectOrderWordSwap)
            {
                f = new byte[] { f[2], f[3], f[0], f[1], f[6], f[7], f[4], f[5] };
            }
            else if (Format == DoubleValueFormat.DirectOrderByteWordSwap)
            {
                f = new byte[] { f[3], f[2], f[1], f[0], f[7], f[6], f[5], f[4] };
            }
            else if (Format == DoubleValueFormat.ReverseOrder)
            {
                f = new byte[] { f[7], f[6], f[5], f[4], f[3], f[2], f[1], f[0] };
            }
            else if (Format == DoubleValueFormat.ReverseOrderByteSwap)
            {
                f = new byte[] { f[6], f[7], f[4], f[5], f[2], f[3], f[0], f[1] };
            }
            else if (Format == DoubleValueFormat.ReverseOrderWordSwap)
            {
                f = new byte[] { f[5], f[4], f[7], f[6], f[1], f[0], f[3], f[2] };
            }
            else if (Format == DoubleValueFormat.ReverseOrderByteWordSwap)
            {
                f = new byte[] { f[4], f[5], f[6], f[7], f[0], f[1], f[2], f[3] };
            }

            // Return the value in the proper order
            return f;
        }

    }
}
