/*
 * Contract pairing an Encode and a Decode over untyped object values.
 */
namespace RALNEZO.AppLib.PacketService
{
    public interface IParseEncode
    {
        object Encode(object param);
        object Decode(object param);
    }
}
