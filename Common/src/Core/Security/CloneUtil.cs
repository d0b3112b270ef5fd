using System.Reflection;

namespace Common.Core.Security
{
    /// <summary>
    /// 对象复制
    /// </summary>
    public static class CloneUtil
    {
        /// <summary>
        /// 把源对象的公共可读写属性逐个复制到目标对象（浅复制）
        /// </summary>
        public static void Clone<T>(T target, T source)
        {
            foreach (PropertyInfo pi in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Indexers are skipped because GetValue would need index arguments. Read-only and
                // write-only properties are skipped too. Reference-typed values end up shared by
                // both objects.
                if (pi.CanRead && pi.CanWrite && pi.GetIndexParameters().Length == 0)
                {
                    pi.SetValue(target, pi.GetValue(source, null), null);
                }
            }
        }
    }
}
