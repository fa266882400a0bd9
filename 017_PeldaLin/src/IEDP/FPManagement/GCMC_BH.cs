/*
 * Mutable value type pairing two automatic string properties, MC and BH.
 */
namespace PeldaLin.IEDP.FPManagement
{
    public struct GCMC_BH
    {
        public string MC
        {
            get;
            set;
        }

        public string BH
        {
            get;
            set;
        }
    }
}
