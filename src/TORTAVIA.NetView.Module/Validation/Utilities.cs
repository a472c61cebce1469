/*
 * Reflection helpers for validation. They check whether a value parses as a number, read, set or
 * invoke a member by name, unwrap Nullable types, and find the element type of arrays and indexed
 * collections.
 */
namespace TORTAVIA.NetView.Module.Validation
{
    #region using ...
    using System;
    using System.Reflection;
    using System.Globalization;
    #endregion

    /// <summary>
    /// 工具类。
    /// </summary>
    internal static class Utilities
    {
        /// <summary>
        /// 判断value是否数值类型。
        /// </summary>
        /// <param name="value">待检查，可以是任意事先。</param>
        /// <returns>value为数值类型返回true，否则返回false。</returns>
        public static bool IsNumeric(object value)
        {
            double result;

            // value must not be null, since ToString is called on it. Parsing uses
            // NumberStyles.Any and the invariant culture, so "1,234.5" and "1e3" both count as
            // numeric.
            return double.TryParse(value.ToString(), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out result);
        }

        /// <summary>
        /// 转到特定对象上进行后期绑定以调用属性或方法。
        /// </summary>
        /// <param name="target">目标对象。</param>
        /// <param name="methodName">要调用的属性或方法名。</param>
        /// <param name="callType">调用类型，用于确定 methodName 的类型。</param>
        /// <param name="args">方法的参数列表（如果 CallType 是方法）。</param>
        /// <returns>如果被调用方法返回一个值，则返回这个值。</returns>
        public static object CallByName(
            object target, 
            string methodName,
            CallType callType, 
            params object[] args)
        {
            // For Get, args are passed as the property index. For Let and Set, the first arg is
            // the value and the rest form the index.
            switch (callType)
            {
                case CallType.Get:
                    {
                        PropertyInfo pi = target.GetType().GetProperty(methodName);
                        return pi.GetValue(target, args);
                    }
                case CallType.Let:
                case CallType.Set:
                    {
                        PropertyInfo pi = target.GetType().GetProperty(methodName);
                        object[] index = null;

                        // A single argument leaves index null, which suits an ordinary property.
                        // Example: args {v, 2} calls SetValue(target, v, {2}).
                        if (args.Length > 1)
                        {
                            index = new object[args.Length - 1];
                            Array.Copy(args, 1, index, 0, index.Length);
                        }
                        pi.SetValue(target, args[0], index);
                        return null;
                    }
                case CallType.Method:
                    {
                        // The method is found by name only, so an overloaded name makes GetMethod
                        // throw AmbiguousMatchException.
                        MethodInfo mi = target.GetType().GetMethod(methodName);
                        return mi.Invoke(target, args);
                    }

                // An unrecognised call type does nothing and returns null.
                default:
                    return null;
            }
        }

        /// <summary>
        /// 获取属性类型。
        /// </summary>
        public static Type GetPropertyType(Type propertyType)
        {
            Type result = propertyType;
            // Example: int? gives int; any non-Nullable type is returned as is.
            if (result.IsGenericType && result.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                return Nullable.GetUnderlyingType(result);
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// 获取IList中包含成员的类型。
        /// </summary>
        public static Type GetChildItemType(Type listType)
        {
            Type result = null;
            // Arrays give their element type. Other types use the DefaultMemberAttribute, which
            // names the indexer (Item for List<T>), and return that property's type unwrapped from
            // Nullable; without the attribute the result is null. Example: List<int?> gives int.
            if (listType.IsArray)
            {
                result = listType.GetElementType();
            }
            else
            {
                DefaultMemberAttribute defaultMemberAttribute =
                    (DefaultMemberAttribute)Attribute.GetCustomAttribute(listType, typeof(DefaultMemberAttribute));

                if (defaultMemberAttribute != null)
                {
                    foreach (PropertyInfo pi in listType.GetProperties(
                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy))
                    {
                        if (pi.Name == defaultMemberAttribute.MemberName)
                        {
                            result = GetPropertyType(pi.PropertyType);
                        }
                    }
                }
            }
            return result;
        }
    }
}
