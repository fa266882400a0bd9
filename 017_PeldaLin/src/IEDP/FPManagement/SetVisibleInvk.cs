/*
 * Declares SetVisibleInvk, a delegate that takes no arguments and returns nothing.
 */
namespace PeldaLin.IEDP.FPManagement
{
    public delegate void SetVisibleInvk();
}
