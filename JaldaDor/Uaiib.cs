/*
 * Holds one 64-byte information block as separate unsigned fields and serializes it. The
 * constructor sets every field to all-ones, so any field left unset comes out as 0xFF bytes.
 * ToByteArray writes the fields least significant byte first, in declaration order, into a buffer
 * that starts as 64 bytes of 0xFF. No checksum is computed here; image_crc16 and uaiib_crc16 go
 * out exactly as stored.
 */
using System;

namespace JaldaDor
{
    public class Uaiib
    {
        public UInt32 uaiib_signature;
        public UInt32 image_size;
        public UInt16 image_crc16;
        public UInt16 reserved16_1;
        public UInt32 image_address;
        public UInt32 uidh;
        public UInt32 uidmh;
        public UInt32 uidml;
        public UInt32 uidl;
        public UInt16 rtu;       // 0xFFFF
        public UInt16 ecu;  // 0xFFFF
        /// <summary>
        /// Six words, 24 bytes, between uidl and rtu; ToByteArray skips their place without reading
        /// this array, so those bytes stay 0xFF whatever it holds.
        /// </summary>
        public UInt32[] reserved32;
        public UInt16 reserved16_2;
        public UInt16 uaiib_crc16;      // 2 bytes

        public Uaiib()
        {
            uaiib_signature = UInt32.MaxValue;
            image_size = UInt32.MaxValue;
            image_crc16 = UInt16.MaxValue;
            reserved16_1 = UInt16.MaxValue;
            image_address = UInt32.MaxValue;
            uidh = UInt32.MaxValue;
            uidmh = UInt32.MaxValue;
            uidml = UInt32.MaxValue;
            uidl = UInt32.MaxValue;
            reserved16_2 = UInt16.MaxValue;
            uaiib_crc16 = UInt16.MaxValue;

            rtu = UInt16.MaxValue;
            ecu = UInt16.MaxValue;
            reserved32 = new UInt32[6];
            for (int i = 0; i < 6; i++)
            {
                reserved32[i] = UInt32.MaxValue;
            }
        }
        /// <summary>
        /// Byte offsets: signature 0–3, image_size 4–7, image_crc16 8–9, reserved16_1 10–11,
        /// image_address 12–15, uidh to uidl 16–31, reserved 32–55, rtu 56–57, ecu 58–59,
        /// reserved16_2 60–61, uaiib_crc16 62–63, 64 in total.
        /// </summary>
        public byte[] ToByteArray()
        {
            byte[] ret_val = new byte[64];
            int counter;
            // init with all bytes FF
            for (int i = 0; i < 64; i++)
            {
                // The pre-fill is what gives the skipped reserved range its value, since nothing
                // writes those bytes afterwards.
                ret_val[i] = 0xFF;
            }
            counter = 0;
            // convert uaiib_signature to LSB
            ret_val[counter++] = (byte)(uaiib_signature & 0xFF);
            ret_val[counter++] = (byte)((uaiib_signature & 0xFF00) >> 8);
            ret_val[counter++] = (byte)((uaiib_signature & 0xFF0000) >> 16);
            // Example: Constants.CAN_LOADER_UAIIB_SIGNATURE 0xA500FF5A lands as the bytes 5A FF 00
            // A5.
            ret_val[counter++] = (byte)((uaiib_signature & 0xFF000000) >> 24);

            // convert image_size to LSB
            ret_val[counter++] = (byte)(image_size & 0xFF);
            ret_val[counter++] = (byte)((image_size & 0xFF00) >> 8);
            ret_val[counter++] = (byte)((image_size & 0xFF0000) >> 16);
            ret_val[counter++] = (byte)((image_size & 0xFF000000) >> 24);

            // convert image_crc16 to LSB
            ret_val[counter++] = (byte)(image_crc16 & 0xFF);
            ret_val[counter++] = (byte)((image_crc16 & 0xFF00) >> 8);

            // convert reserved16_1 to LSB
            ret_val[counter++] = (byte)(reserved16_1 & 0xFF);
            ret_val[counter++] = (byte)((reserved16_1 & 0xFF00) >> 8);

            // convert image_address to LSB
            ret_val[counter++] = (byte)(image_address & 0xFF);
            ret_val[counter++] = (byte)((image_address & 0xFF00) >> 8);
            ret_val[counter++] = (byte)((image_address & 0xFF0000) >> 16);
            ret_val[counter++] = (byte)((image_address & 0xFF000000) >> 24);

            // convert uidh to LSB
            ret_val[counter++] = (byte)(uidh & 0xFF);
            ret_val[counter++] = (byte)((uidh & 0xFF00) >> 8);
            ret_val[counter++] = (byte)((uidh & 0xFF0000) >> 16);
            ret_val[counter++] = (byte)((uidh & 0xFF000000) >> 24);

            // convert uidmh to LSB
            ret_val[counter++] = (byte)(uidmh & 0xFF);
            ret_val[counter++] = (byte)((uidmh & 0xFF00) >> 8);
            ret_val[counter++] = (byte)((uidmh & 0xFF0000) >> 16);
            ret_val[counter++] = (byte)((uidmh & 0xFF000000) >> 24);

            // convert uidml to LSB
            ret_val[counter++] = (byte)(uidml & 0xFF);
            ret_val[counter++] = (byte)((uidml & 0xFF00) >> 8);
            ret_val[counter++] = (byte)((uidml & 0xFF0000) >> 16);
            ret_val[counter++] = (byte)((uidml & 0xFF000000) >> 24);

            // convert uidl to LSB
            ret_val[counter++] = (byte)(uidl & 0xFF);
            ret_val[counter++] = (byte)((uidl & 0xFF00) >> 8);
            ret_val[counter++] = (byte)((uidl & 0xFF0000) >> 16);
            ret_val[counter++] = (byte)((uidl & 0xFF000000) >> 24);

            // Jumps from offset 32 to 56 over the six reserved words.
            counter += 24;

            // convert rtu to LSB
            ret_val[counter++] = (byte)(rtu & 0xFF);
            ret_val[counter++] = (byte)((rtu & 0xFF00) >> 8);

            // convert ecu to LSB
            ret_val[counter++] = (byte)(ecu & 0xFF);
            ret_val[counter++] = (byte)((ecu & 0xFF00) >> 8);

            // convert reserved16_2 to LSB
            ret_val[counter++] = (byte)(reserved16_2 & 0xFF);
            ret_val[counter++] = (byte)((reserved16_2 & 0xFF00) >> 8);

            // convert uaiib_crc16 to LSB
            ret_val[counter++] = (byte)(uaiib_crc16 & 0xFF);
            ret_val[counter++] = (byte)((uaiib_crc16 & 0xFF00) >> 8);

            // counter ends at 64, the array length; adding a field without taking bytes from
            // elsewhere would index past the end and throw IndexOutOfRangeException.
            return ret_val;
        }
    }
}
