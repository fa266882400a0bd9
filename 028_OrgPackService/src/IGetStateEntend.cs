/*
 * Lets an unpacking business object hand back extra state after BizProc runs.
 */
namespace OrgPackService
{
    public interface IGetStateEntend
    {
        object GetAddtionState();
    }
}
