using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Common.Utilities.Helpers
{
    /// <summary>
    /// 枚举的列表与描述（[Description] 特性）
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// 枚举的全部项，按声明顺序
        /// </summary>
        public static List<EnumContext> GetEnumContextList(Type enumType)
        {
            return GetList(enumType, false);
        }

        /// <summary>
        /// 枚举中未标 [Obsolete] 的项，按声明顺序
        /// </summary>
        public static List<EnumContext> GetEnumContextListWithNoObsolete(Type enumType)
        {
            return GetList(enumType, true);
        }

        /// <summary>
        /// 枚举值的描述；没有 [Description] 时为名称，没有对应项时为值本身
        /// </summary>
        public static string GetDescription(System.Enum value)
        {
            return GetDescription(value.GetType(), value);
        }

        /// <summary>
        /// 指定枚举类型中某个值（枚举、整数，或存成文本的名称/数字）的描述；文本不是该枚举的值时原样返回
        /// </summary>
        public static string GetDescription(Type enumType, object value)
        {
            object item;
            if (value is string)
            {
                if (!System.Enum.TryParse(enumType, (string)value, out item))
                {
                    return (string)value;
                }
            }
            else
            {
                item = System.Enum.ToObject(enumType, value);
            }
            string name = System.Enum.GetName(enumType, item);
            if (name == null)
            {
                return item.ToString();
            }
            return GetDescription(enumType.GetField(name));
        }

        /// <summary>
        /// 按名称取得枚举值，类型由第一个参数（同类型的任一值）给出
        /// </summary>
        public static T GetEnumbyEnumTypeStr<T>(T enumType, string enumString) where T : struct
        {
            return (T)System.Enum.Parse(typeof(T), enumString);
        }

        private static List<EnumContext> GetList(Type enumType, bool noObsolete)
        {
            List<EnumContext> list = new List<EnumContext>();
            foreach (FieldInfo field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (noObsolete && field.IsDefined(typeof(ObsoleteAttribute), false))
                {
                    continue;
                }
                list.Add(new EnumContext
                {
                    EnumString = field.Name,
                    EnumValue = Convert.ToInt32(field.GetValue(null)),
                    Description = GetDescription(field)
                });
            }
            return list;
        }

        private static string GetDescription(FieldInfo field)
        {
            DescriptionAttribute attr = field.GetCustomAttribute<DescriptionAttribute>(false);
            return attr == null ? field.Name : attr.Description;
        }
    }
}
