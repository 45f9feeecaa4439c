/*
 * Marks a property with the prefix that introduces its value in a barcode segment and the allowed
 * value length, which BarCodeService uses to match and cut segments.
 */
using ObviRia.Models;
using Microsoft.Extensions.DependencyInjection;

namespace ObviRia.DataAnnotations;


[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
class BarCodeAiAttribute : Attribute
{
    public BarCodeAiAttribute(string ai, string aiText, string description, int minLength, int maxLength)
    {
        this.Ai = ai;
        this.AiText = aiText;
        this.Description = description;
        this.MinLength = minLength;
        this.MaxLength = maxLength;

    }

    public string Ai { get; set; }

    public string AiText { get; set; }

    public string Description { get; set; }

    public int MinLength { get; set; }

    /// <summary>
    /// Longer values are cut here; the rest is parsed as a new segment.
    /// </summary>
    public int MaxLength { get; set; }
}
