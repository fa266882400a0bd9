/*
 * Lazily creates one instance of T for each closed generic type, using double-checked locking. The
 * true argument to CreateInstance allows a non-public parameterless constructor. Once set, the
 * instance is never replaced.
 */
using System;

namespace PeldaLin.IEDP.BaseClasses
{
    /// <summary>
    /// 单例容器：按需创建唯一实例（允许私有构造函数）
    /// </summary>
    public static class Singleton<T> where T : class
    {
        private static T instance;
        private static readonly object syncRoot = new object();

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = (T)Activator.CreateInstance(typeof(T), true);
                        }
                    }
                }
                return instance;
            }
        }
    }
}
