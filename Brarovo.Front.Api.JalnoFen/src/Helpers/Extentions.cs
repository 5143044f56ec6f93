/*
 * Extension helpers that read attribute text off enum members through reflection.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Brarovo.Front.Api.JalnoFen.Helpers
{
    internal static class Extentions
    {
        /// <summary>
        /// Finds the field named by val.ToString(), so val must be one defined enum member. Returns
        /// the first Description text, or an empty string when the member has none.
        /// </summary>
        internal static string EnumToString<T>(this T val)
        {
            DescriptionAttribute[] attributes = (DescriptionAttribute[])val.GetType().GetField(val.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes.Length > 0 ? attributes[0].Description : string.Empty;
        }

        /// <summary>
        /// Yields null, not an empty string, when no declared member has that name or the match
        /// lacks EnumMemberAttribute. A member tagged with Value "sms" returns "sms".
        /// </summary>
        public static string GetEnumMemberValue<T>(this T value)
            where T : Enum
        {
            return typeof(T)
                .GetTypeInfo()
                .DeclaredMembers
                .SingleOrDefault(x => x.Name == value.ToString())
                ?.GetCustomAttribute<EnumMemberAttribute>(false)
                ?.Value;
        }
    }
}
