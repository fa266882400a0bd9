/*
 * Exposes a configuration section holding the symmetric algorithm name and key length. Each
 * property reads and writes the base section's indexer under a key equal to its own name, so the
 * indexer string and the ConfigurationProperty attribute name must stay the same.
 */
using System.Configuration;

namespace RALNEZO.AppLib.Core.Config
{
    /// <summary>
    /// 算法配置节点
    /// </summary>
    public sealed class AlgorithmConfig : ConfigurationSection
    {
        /// <summary>
        /// 对称式密钥算法名称
        /// </summary>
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

        /// <summary>
        /// 对称式密钥字符长度
        /// </summary>
        [ConfigurationProperty("SymmetricKeyLength")]
        public int SymmetricKeyLength
        {
            get
            {
                // The indexer returns object, so the stored value is cast to int here.
                return (int)this["SymmetricKeyLength"];
            }
            set
            {
                this["SymmetricKeyLength"] = value;
            }
        }
    }
}
