/*
 * Holds the adapter's add-in contract and its ContractHandle in fields.
 */
namespace RALNEZO.CyriMex
{
    using System.AddIn.Pipeline;

    public partial class AddInContractToViewAdapter
    {
        private IAddInContract _contract;

        private ContractHandle _handle;
    }
}
