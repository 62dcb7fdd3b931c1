/*
 * Small reflection helpers: one finds an attribute of an exact type on a member or type, and the
 * other lists the public static field names of a type, which for an enum are its member names.
 */
using System;
using System.Reflection;

namespace Hound.Utility
{
    /// <summary>
    /// ReflectionのHelperクラス.
    /// </summary>
    public static class ReflectionHelper
    {
        /// <summary>
        /// リフレクション対象からカスタム属性情報を取得
        /// </summary>
        /// <param name="attributeProvider">ICustomAttributeProvider</param>
        /// <returns>
        /// 対象の属性情報
        /// 見つからない場合は 
        /// default(T) が返ります。
        /// </returns>
        public static T GetCustomAttribute<T>(ICustomAttributeProvider attributeProvider) where T : Attribute
        {
            T result = default(T);
            object[] atts = attributeProvider.GetCustomAttributes(false);
            if (atts != null)
            {
                foreach (object att in atts)
                {
                    // Matches the exact runtime type, so an attribute derived from T is not found;
                    // the false argument above also excludes inherited attributes.
                    if (typeof(T) == att.GetType())
                    {
                        result = (T)att;
                        break;
                    }
                }
            }
            // No match gives default(T), which is null since T is an attribute class.
            return result;
        }

        /// <summary>
        /// Enumの名前取得.
        /// </summary>
        /// <returns>列挙型の名前</returns>
        public static string[] GetEnumNames(Type type)
        {
            // Reflection does not promise the order of returned fields, so callers should not rely
            // on the names following declaration order.
            var fields = type.GetFields(BindingFlags.Static | BindingFlags.Public);
            var names = new string[fields.Length];
            for (int i = 0; i < fields.Length; ++i)
            {
                names[i] = fields[i].Name;
            }
            return names;
        }
    }
}
