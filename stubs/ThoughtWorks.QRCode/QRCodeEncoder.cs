// Replacement for ThoughtWorks.QRCode.Codec.QRCodeEncoder (not served): holds the settings the
// code sets (mode, error correction, version, scale) and hands the encoding on to QRCoder.
using System.Drawing;
using System.Text;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE
        {
            ALPHA_NUMERIC,
            NUMERIC,
            BYTE
        }

        public enum ERROR_CORRECTION
        {
            L,
            M,
            Q,
            H
        }

        private ENCODE_MODE encodeMode = ENCODE_MODE.BYTE;
        private ERROR_CORRECTION errorCorrect = ERROR_CORRECTION.M;
        private int version = 7;
        private int scale = 4;

        public ENCODE_MODE QRCodeEncodeMode
        {
            get { return encodeMode; }
            set { encodeMode = value; }
        }

        public ERROR_CORRECTION QRCodeErrorCorrect
        {
            get { return errorCorrect; }
            set { errorCorrect = value; }
        }

        /// <summary>QR version (1-40); 0 lets the encoder choose.</summary>
        public int QRCodeVersion
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>Pixels per module.</summary>
        public int QRCodeScale
        {
            get { return scale; }
            set { scale = value; }
        }

        /// <summary>
        /// Unlike ThoughtWorks, which encodes in the mode set in QRCodeEncodeMode the bytes that
        /// the given encoding makes of the content, this stub ignores the mode and passes on only
        /// whether the encoding is UTF-8.
        /// </summary>
        public Bitmap Encode(string content, Encoding encoding)
        {
            QRCodeGenerator.ECCLevel level = (QRCodeGenerator.ECCLevel)(int)errorCorrect;
            bool utf8 = encoding is UTF8Encoding;
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(content, level, utf8, false, QRCodeGenerator.EciMode.Default, version > 0 ? version : -1))
            using (QRCoder.QRCode code = new QRCoder.QRCode(data))
            {
                return code.GetGraphic(scale);
            }
        }
    }
}
