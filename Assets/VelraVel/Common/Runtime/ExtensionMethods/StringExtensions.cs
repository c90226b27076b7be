/*
 * String helpers. One walks a run-together name once and inserts a space before each word's
 * capital. The other searches an enum's members by reflection for the one whose [Description] text
 * matches, and throws when none does.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Text;

namespace VelraVel.Common.Runtime.ExtensionMethods
{
    public static class StringExtensions
    {
        /// <summary>
        /// "UnitySystemEvent" gives "Unity System Event"; with preserveAcronyms "UIManager" gives
        /// "UI Manager" rather than "U I Manager".
        /// </summary>
        public static string AddSpaceBeforeCapitalLetter(this string text, bool preserveAcronyms)
        {
            // Null, empty and whitespace-only input all return an empty string, so text[0] below
            // is never read out of range.
            if (string.IsNullOrWhiteSpace(text))
            {
                return string.Empty;
            }

            // There can be at most one added space per character after the first, so twice the
            // length is always enough capacity.
            StringBuilder builder = new StringBuilder(text.Length * 2);
            builder.Append(text[0]);
            for (int i = 1; i < text.Length; i++)
            {
                // An existing space before a capital suppresses the added one, so spaces are never
                // doubled.
                if (char.IsUpper(text[i]) && text[i - 1] != ' ')
                {
                    bool afterLower = !char.IsUpper(text[i - 1]);
                    // For "UIManager": at 'I' the previous 'U' and the next 'M' are both upper, so
                    // no space. At 'M' the next 'a' is lower, so the acronym ends and a space goes
                    // in. A capital that ends the text after another capital gets no space, so
                    // "PlayerID" gives "Player ID".
                    bool acronymEnds = char.IsUpper(text[i - 1]) && i < text.Length - 1 && !char.IsUpper(text[i + 1]);
                    if (!preserveAcronyms || afterLower || acronymEnds)
                    {
                        builder.Append(' ');
                    }
                }

                builder.Append(text[i]);
            }

            return builder.ToString();
        }

        /// <summary>
        /// The enum member whose [Description] equals the text.
        /// </summary>
        public static T GetValueFromDescription<T>(this string description) where T : Enum
        {
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                DescriptionAttribute attribute = field.GetCustomAttribute<DescriptionAttribute>();
                if (attribute != null && attribute.Description == description)
                {
                    return (T) field.GetValue(null);
                }
            }

            // If two members share a description, the first field returned by reflection wins and
            // the other is never returned.
            throw new ArgumentException($"No {typeof(T).Name} has the description '{description}'.", nameof(description));
        }
    }
}
