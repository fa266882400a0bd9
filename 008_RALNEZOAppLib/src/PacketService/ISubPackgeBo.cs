/*
 * Contract for a service-identified object that builds subPackageType arrays and processes
 * business data.
 */
using RALNEZO.AppLib.PacketService;
using BasPostMeta;
namespace RALNEZO.AppLib.PacketService
{
    public interface ISubPackgeBo
    {
        string ServiceId { get; set; }
        subPackageType[] BDBox(object Param);
        void BizProc(object bizdata, object param);
    }
}
