using System;
using System.Collections.Concurrent;
using System.Data.Common;
using System.Reflection;

namespace Common.DataAccess
{
    /// <summary>
    /// 把 DataReader 当前行按列名（不区分大小写）填入实体的同名可写属性；
    /// 没有对应属性的列和 NULL 值跳过。
    /// </summary>
    public static class DataReaderToModel<T> where T : new()
    {
        /// <summary>
        /// 列名（不区分大小写）到 T 的同名属性；没有该属性时为 null
        /// </summary>
        private static readonly ConcurrentDictionary<string, PropertyInfo> properties = new ConcurrentDictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 由当前行生成实体
        /// </summary>
        public static T ToModel(DbDataReader rd)
        {
            T model = new T();
            for (int i = 0; i < rd.FieldCount; i++)
            {
                PropertyInfo pi = properties.GetOrAdd(rd.GetName(i), name => typeof(T).GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase));
                // A NULL column leaves the property at the value new T() gave it.
                if (pi == null || !pi.CanWrite || rd.IsDBNull(i))
                {
                    continue;
                }
                pi.SetValue(model, ChangeType(rd.GetValue(i), pi.PropertyType), null);
            }
            return model;
        }

        /// <summary>
        /// 把列值转换成属性类型（可空类型、枚举、布尔与数字互转）
        /// </summary>
        private static object ChangeType(object value, Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            if (t.IsInstanceOfType(value))
            {
                return value;
            }
            if (t.IsEnum)
            {
                if (value is string)
                {
                    // Enum names are parsed case-insensitively. Numbers go through Int64, so any
                    // integer column type works.
                    return Enum.Parse(t, (string)value, true);
                }
                return Enum.ToObject(t, Convert.ToInt64(value));
            }
            if (t == typeof(Guid))
            {
                return new Guid(value.ToString());
            }
            if (t == typeof(bool) && value is string)
            {
                string s = (string)value;
                // Only "1" and "true", in any case, become true. Any other text becomes false.
                return s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase);
            }
            // Numbers convert to bool here as nonzero = true. Text that does not fit the target
            // type throws.
            return Convert.ChangeType(value, t);
        }
    }
}
