/*
 * Contract for types that build a Hashtable of option parameters.
 */
using System.Collections;

namespace RALNEZO.AppLib.PacketService
{
    public interface IMadOptionParam
    {
        Hashtable MakeOptionParams();
    }
}
