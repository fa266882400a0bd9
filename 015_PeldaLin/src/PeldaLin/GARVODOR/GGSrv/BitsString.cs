/*
 * Keeps a byte array, its bit view and its Base64 text in step, starting from either bytes or
 * Base64. Setting a bit through the indexer rewrites the bytes and re-encodes the text, so
 * ToString returns the current encoding. Also declares a string-to-string delegate.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PeldaLin.GARVODOR.GGSrv
{
    class BitsString
    {
        BitArray _bitarray;
        byte[] bytes;
        string base64string;
        public BitsString(byte[] bytes)
        {
            this.bytes = bytes;
            _bitarray = new BitArray(bytes);
            base64string = Convert.ToBase64String(bytes);
        }

        public BitsString(string valuesString)
        {
            base64string = valuesString;
            bytes= Convert.FromBase64String(base64string);
            _bitarray = new BitArray(bytes);
        }

        public override string ToString()
        {
                return base64string;
            
        }
        public bool this[int index]
        {
            get
            {
                return _bitarray[index];
            }
            set
            {
                // Unchanged bits skip the copy and re-encode.
                if (_bitarray[index] != value)
                {
                    _bitarray[index] = value;
                    // Bit index i lives in byte i/8 at bit i%8, lowest bit first, so setting index
                    // 9 sets 0x02 in bytes[1].
                    _bitarray.CopyTo(bytes, 0);
                    base64string = Convert.ToBase64String(bytes);

                }
            }
        }
    }
    public delegate string BoxRequestMsg(string bizm);
}
