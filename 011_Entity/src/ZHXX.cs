/*
 * Holds QYZHXX's four string fields, with a Code in place of YXBZ.
 */
namespace Entity
{
    public class ZHXX
    {
        public string QYH { get; set; }
        public string YWBH_DM { get; set; }
        public string BM { get; set; }
        public string MC { get; set; }
        public Code Code { get; set; }

    }
}
