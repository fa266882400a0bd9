/*
 * Maps the symmetric algorithm settings to a configuration section whose two attributes, name and
 * key length, are read and written through the base indexer; GetCustomSection<T>() can load it
 * under its class name.
 */
using System.Configuration;

namespace PeldaLin.IEDP.AppSections
{
    public sealed class AlgorithmConf : ConfigurationSection
    {
        [ConfigurationProperty("SymmetricAlgoName")]
        public string SymmetricAlgoName
        {
            get
            {
                return (string)this["SymmetricAlgoName"];
            }
            set
            {
                this["SymmetricAlgoName"] = value;
            }
        }

        [ConfigurationProperty("SymmetricKeyLength")]
        public int SymmetricKeyLength
        {
            get
            {
                return (int)this["SymmetricKeyLength"];
            }
            set
            {
                this["SymmetricKeyLength"] = value;
            }
        }
    }
}
