namespace Update
{
    partial class FrmUpdate
    {
    }
}
