/*
 * Enumerates three number-base choices; Decimal, as the zero value, is the default.
 */
namespace GalroRa.Modbus
{
    public enum RadixOption
    {
        Decimal,
        Hex,
        Binary
    }
}
