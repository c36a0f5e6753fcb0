using System;
using System.ComponentModel;
using System.Reflection;

namespace Evvanix.Mobile.Enums
{
    public static class Enums
    {
        /// <summary>
        /// The value is the LangID sent to the service and saved in preferences; the description is
        /// the culture name. Values 1 to 9 are the languages the picker lists; the others come after
        /// them so that a culture matches a listed language first.
        /// </summary>
        public enum Language
        {
            [Description("ar")] Arabic = 1,
            [Description("en")] English = 2,
            [Description("fr")] French = 3,
            [Description("zh")] Chinese = 4,
            [Description("hi")] Indian = 5,
            [Description("ru")] Russian = 6,
            [Description("tr")] Turkish = 7,
            [Description("es")] Spain = 8,
            [Description("de")] deutsch = 9,
            [Description("es")] Español = 10,
            [Description("pt")] Portuguese = 11,
            [Description("id")] Indonesian = 12,
            [Description("fil")] Filipino = 13,
            [Description("de")] German = 14,
            [Description("sv")] Sweden = 15,
        }

        public static string GetDescription(this Enum value)
        {
            return value.GetType().GetField(value.ToString()).GetCustomAttribute<DescriptionAttribute>().Description;
        }
    }
}
