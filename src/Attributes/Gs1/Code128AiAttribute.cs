/*
 * Marks a property with metadata: an Ai code, its display text, a description and a minimum and
 * maximum length, all set through the constructor.
 */
using System;

namespace ObviRia.DataAnnotations
{
    /// <summary>
    /// Only properties can carry this attribute; putting it on a field or class is a compile error.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class Code128AiAttribute : Attribute
    {
        public Code128AiAttribute(string ai, string aiText, string description, int minLength, int maxLength)
        {
            Ai = ai;
            AiText = aiText;
            Description = description;
            MinLength = minLength;
            MaxLength = maxLength;
        }

        /// <summary>
        /// The setters let these values be changed after construction.
        /// </summary>
        public string Ai { get; set; }

        public string AiText { get; set; }

        public string Description { get; set; }

        public int MinLength { get; set; }

        public int MaxLength { get; set; }
    }
}
