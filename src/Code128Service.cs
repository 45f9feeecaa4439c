using ObviRia.DataAnnotations;
using ObviRia.Extensions;
using ObviRia.Helpers;
using ObviRia.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ObviRia
{
    /// <summary>
    /// Parses GS1 AI strings into a Code128 model and builds the font-ready barcode string and the
    /// readable text from one. It holds no state between calls.
    /// </summary>
    public class Code128Service
    {
        /// <summary>
        /// Returns the available data parsed from the barcode
        /// </summary>
        /// <param name="barCode">The data of barcode</param>
        /// <returns>When the barcode is empty or invalid it returns a null</returns>
        public Code128? GetData(string barCode, char separator = '|')
        {
            // Each matched AI fills one property by reflection. A later segment with the same AI
            // overwrites an earlier one.
            Code128 result = new();
            if (string.IsNullOrEmpty(barCode))
                return null;
            // Only properties carrying Code128AiAttribute take part in parsing.
            List<Code128PropertyAi> codes = typeof(Code128).GetProperties().Where(b => b.GetCustomAttribute<Code128AiAttribute>() != null).Select(a => new Code128PropertyAi(a, a.GetCustomAttribute<Code128AiAttribute>())).ToList();
            // The list can grow inside the loop, because text past an AI's MaxLength is appended
            // as a new segment. That is why the loop reads Count on every pass.
            List<string> inputBarCodes = barCode.Split(separator).ToList();
            bool isFound = false;
            for (int j = 0; j < inputBarCodes.Count; j++)
            {
                var fullStr = inputBarCodes[j];
                int? decimalPlaces = null;

                Code128PropertyAi resultCode = null;
                string resultString = string.Empty;

                try
                {
                    // Longest AIs are tried first, so a longer AI wins over a shorter one sharing
                    // its first digits. The first AI that passes every check is used.
                    foreach (var code in codes.OrderByDescending(a => a.Code128Ai.Ai.Length).ToList())
                    {
                        // An exception while testing one AI only skips that AI.
                        try
                        {
                            var codeAi = code.Code128Ai.Ai;
                            var codeLength = codeAi.Length;
                            if (fullStr.Length < codeLength)
                                continue;
                            // For decimal AIs the digit after the AI gives the decimal places and
                            // is part of the matched prefix. For example, "3102001234" matches
                            // "310" + "2" = "3102" and leaves "001234".
                            if (code.PropertyInfo.PropertyType == typeof(Code128DecimalValue))
                            {
                                codeAi += new string(fullStr.Skip(codeLength).Take(1).ToArray());
                                codeLength = codeAi.Length;
                            }
                            if (fullStr[0..(codeLength)] != codeAi)
                                continue;
                            var value = new string(fullStr.Skip(codeLength).ToArray());
                            // A value that is too short rejects this AI, and the next one is
                            // tried.
                            if (value.Length < code.Code128Ai.MinLength)
                                continue;
                            resultString = value;
                            if (code.PropertyInfo.PropertyType == typeof(Code128DecimalValue))
                            {
                                /**
                                 * An AI of a percentage is the last number of the AI Ex: 3100 / 3101 / 3102 / 3103 / 3104...
                                 */
                                var decimalPlacesStr = fullStr.Skip(codeLength - 1).Take(1).ToArray();
                                // int.Parse throws on a non-digit, and the inner catch then moves
                                // on to the next AI. At most MaxLength decimal places are
                                // accepted.
                                decimalPlaces = int.Parse(decimalPlacesStr);
                                if (decimalPlaces > code.Code128Ai.MaxLength)
                                    continue;
                            }
                            // Text beyond MaxLength is queued as its own segment, so fixed-length
                            // AIs can follow each other without a separator. For example, "01" +
                            // 14 digits + "10ABC" gives a 14-digit GTIN and a new segment "10ABC".
                            // Variable-length values are also cut at MaxLength here.
                            if (value.Length > code.Code128Ai.MaxLength)
                            {
                                inputBarCodes.Add(new string(value.Skip(code.Code128Ai.MaxLength).ToArray()));
                                resultString = value[0..(code.Code128Ai.MaxLength)];
                            }
                            resultCode = code;
                            break;
                        }
                        catch
                        {
                            // validations null
                        }
                    }
                }
                catch
                {

                }
                if (resultCode != null)
                {
                    // isFound is set once an AI matched, even if the conversion below fails and
                    // the property stays unset.
                    isFound = true;
                    // Property types other than string, int?, Code128DecimalValue and DateOnly?
                    // are never set.
                    if (resultCode.PropertyInfo.PropertyType == typeof(string))
                    {
                        resultCode.PropertyInfo.SetValue(result, resultString);
                    }
                    else if (resultCode.PropertyInfo.PropertyType == typeof(int?))
                    {
                        // A value that is not a valid int leaves the property null.
                        if (int.TryParse(resultString, out int value))
                        {
                            resultCode.PropertyInfo.SetValue(result, value);
                        }
                    }
                    else if (resultCode.PropertyInfo.PropertyType == typeof(Code128DecimalValue))
                    {
                        if (decimalPlaces.HasValue && int.TryParse(resultString, out int value))
                        {
                            // The digits are scaled by 10^n, so "001234" with 2 places gives
                            // 12.34.
                            decimal valueDecimal = value / (decimal)(Math.Pow(10, decimalPlaces.Value));
                            var propertyValue = new Code128DecimalValue
                            {
                                DecimalPlaces = decimalPlaces.Value,
                                Value = valueDecimal,
                            };
                            resultCode.PropertyInfo.SetValue(result, propertyValue);
                        }
                    }
                    else if (resultCode.PropertyInfo.PropertyType == typeof(DateOnly?) && DateOnly.TryParseExact(resultString, "yyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateOnly dateValue))
                    {
                        // This is reached only for a valid yyMMdd date in invariant culture;
                        // otherwise the property stays null.
                        resultCode.PropertyInfo.SetValue(result, dateValue);
                    }

                }
            }
            // A null return means no segment matched any AI. A null or empty input returns null
            // before any parsing.
            if (isFound)
                return result;
            return null;
        }
        /// <summary>
        /// Returns a string containing the encoded string in CHR and a string containing the text to print
        /// </summary>
        /// <param name="data">The available data</param>
        /// <param name="separator">The separator used in the code128 string</param>
        /// <param name="textSeparator">The separator used in the text display string</param>
        /// <param name="order">The order the AIs will be encoded and displayed</param>
        /// <param name="includeSeparatorEnd">Indicate if the separator (chr or textSeperator) will only be present in the middle of the string (similar behaviour to string.Join)</param>
        /// <returns>Returns a null if the computer os is wrong</returns>
        public (string barCode, string textToPrint)? GetBarCodeStrings(Code128 data, char? separator = 'Ê', string textSeparator = " ", List<string> order = null, bool includeSeparatorEnd = false)
        {
            // Off Windows this returns null before doing any work.
            if (!OperatingSystem.IsWindows())
                return null;
            // A null separator falls back to the same defaults as the parameters.
            char separatorChr = separator ?? 'Ê';
            string separatorText = textSeparator ?? " ";
            // The barcode form starts with the separator, which makes the encoder start in set C
            // with FNC1 in front of the first AI.
            var barCode128Value = GetBarCodeStringValue(data, new string([separatorChr]), order, false);
            var textToPrintValue = GetBarCodeStringValue(data, separatorText, order, true);
            if (!includeSeparatorEnd)
            {
                // Only trailing separators are removed, and the leading one stays. With no filled
                // AI the string is just the separator, which trims to empty and returns null
                // below.
                barCode128Value = barCode128Value.TrimEnd(separatorChr);
                if (!string.IsNullOrEmpty(textSeparator) && textToPrintValue.EndsWith(textSeparator))
                    textToPrintValue = textToPrintValue[0..^(textSeparator.Length)];
            }
            if (string.IsNullOrEmpty(barCode128Value))
                return null;
            // The encoder turns this separator char into the FNC1 symbol, so both calls must use
            // the same char.
            barCode128Value = Code128Helper.EncodeBarCodeString(barCode128Value, separatorChr);
            return (barCode128Value, textToPrintValue);
        }
        /// <summary>
        /// Returns the string containing data encoded in the Code128.
        /// </summary>
        /// <param name="data">The available data</param>
        /// <param name="separator">The separator used in the code128 string</param>
        /// <param name="order">The order the AIs will be encoded and displayed</param>
        /// <param name="encoded">When true it will encode in code128 otherwise it will still contain a FNC1 separator</param>
        /// <param name="includeSeparatorEnd">Indicate if the separator (chr or textSeperator) will only be present in the middle of the string (similar behaviour to string.Join)</param>
        /// <returns>Returns a null if the computer os is wrong</returns>
        public string? GetBarCodeStringToPrint(Code128 data, char? separator = 'Ê', List<string> order = null, bool encoded = true, bool includeSeparatorEnd = false)
        {
            if (!OperatingSystem.IsWindows())
                return null;
            char separatorChr = separator ?? 'Ê';
            // This has the same leading separator as GetBarCodeStrings.
            var barCode128Value = GetBarCodeStringValue(data, new string([separatorChr]), order, false);
            if (!includeSeparatorEnd)
            {
                barCode128Value = barCode128Value.TrimEnd(separatorChr);
            }
            // With encoded false, the raw AI string is returned with the separator chars still
            // marking FNC1. EncodeBarCodeString returns null for an empty string, so an empty
            // model gives null here after trimming.
            if (encoded)
                return Code128Helper.EncodeBarCodeString(barCode128Value, separatorChr);
            return barCode128Value;
        }
        /// <summary>
        /// Returns the text of the Code128 data.
        /// </summary>
        /// <param name="data">The available data</param>
        /// <param name="separator">The separator used in the text</param>
        /// <param name="order">The order the AIs will be encoded and displayed</param>
        /// <param name="includeSeparatorEnd">Indicate if the separator (chr or textSeperator) will only be present in the middle of the string (similar behaviour to string.Join)</param>
        /// <returns>Returns a null if the computer os is wrong</returns>
        public string? GetBarCodeStringAsText(Code128 data, string separator = " ", List<string> order = null, bool includeSeparatorEnd = false)
        {
            if (!OperatingSystem.IsWindows())
                return null;
            string separatorText = separator ?? " ";
            // The text form has no leading separator, and at most one trailing separator is
            // removed.
            var textValue = GetBarCodeStringValue(data, separatorText, order, true);
            if (!includeSeparatorEnd)
            {
                if (!string.IsNullOrEmpty(separatorText) && textValue.EndsWith(separatorText))
                    textValue = textValue[0..^(separatorText.Length)];
            }
            return textValue;
        }
        /// <summary>
        /// Gets BarCode string data
        /// </summary>
        /// <param name="data">The base data (Code128)</param>
        /// <param name="separator">The separator between properties</param>
        /// <param name="order">A list of properties that must be first inseted && will order the result string.</param>
        /// <param name="asText">When true it adds the ref before the value</param>
        /// <returns>Returns the value of</returns>
        private string GetBarCodeStringValue(Code128 data, string separator, List<string>? order, bool asText)
        {
            List<PropertyInfo> properties = typeof(Code128).GetProperties().ToList();
            if (order != null)
            {
                var orderList = order.WithIndexList();
                // Properties named in order come first, in the list's order. The rest follow in
                // reflection order, because OrderBy is stable. Names matching no property are
                // ignored, and a repeated name keeps its first position.
                properties = properties.OrderBy(p => !orderList.Any(l => l.item == p.Name) ? int.MaxValue : orderList.First(l => l.item == p.Name).index).ToList();
            }
            string result = "";
            foreach (var prop in properties)
            {
                var value = prop.GetValue(data);
                var attrib = prop.GetCustomAttribute<Code128AiAttribute>();
                // Properties without the attribute are never emitted.
                if (attrib != null)
                {
                    string? aiResult;
                    // Each type goes to its own GetAiValue overload. A null or invalid value
                    // returns null, and the AI is left out.
                    if (prop.PropertyType == typeof(int?))
                    {
                        aiResult = GetAiValue((int?)value, prop.Name, asText);
                    }
                    else if (prop.PropertyType == typeof(Code128DecimalValue))
                    {
                        aiResult = GetAiValue((Code128DecimalValue)value, prop.Name, asText);
                    }
                    else if (prop.PropertyType == typeof(DateOnly?))
                    {
                        aiResult = GetAiValue((DateOnly?)value, prop.Name, asText);
                    }
                    else
                    {
                        aiResult = GetAiValue(value?.ToString(), prop.Name, asText);
                    }
                    // Every emitted AI is followed by the separator, the last one too, and callers
                    // trim it.
                    if (aiResult != null)
                        result += $"{aiResult}{separator}";
                }
            }
            // With only Lot "ABC" set, the barcode form is "Ê10ABCÊ" and the text form is "(10)
            // ABC ".
            return (asText ? "" : separator) + result;
        }
        /// <summary>
        /// The the AI rendered string for a string value.
        /// </summary>
        /// <param name="value">The value that wants to encode</param>
        /// <param name="aiPropertyName">The property name in the Code128 Class instance</param>
        /// <param name="asText">When true it adds the ref before the value</param>
        /// <returns>Returns a null if the value or AI is invalid</returns>
        public string? GetAiValue(string? value, string aiPropertyName, bool asText = false)
        {
            // A null value, an unknown name or a property without the attribute gives null.
            var property = GetAiProperty(value, aiPropertyName);
            if (property == null)
                return null;
            // A value longer than MaxLength is rejected, not cut. MinLength is not checked here.
            if (value.Length > property.Code128Ai.MaxLength)
                return null;
            var ai = property.Code128Ai.Ai;
            // An empty value also yields null, in FormatValueWithAi.
            return FormatValueWithAi(ai, value, asText);
        }
        /// <summary>
        /// The the AI rendered string for a int value.
        /// </summary>
        /// <param name="value">The value that wants to encode</param>
        /// <param name="aiPropertyName">The property name in the Code128 Class instance</param>
        /// <param name="asText">When true it adds the ref before the value</param>
        /// <returns>Returns a null if the value or AI is invalid</returns>
        public string? GetAiValue(int value, string aiPropertyName, bool asText = false)
        {
            var property = GetAiProperty(value, aiPropertyName);
            if (property == null)
                return null;
            var valueStr = value.ToString();
            // The unpadded length is checked first, then the value is left-padded with zeros to
            // MinLength.
            if (value.ToString().Length > property.Code128Ai.MaxLength)
                return null;
            var valueFormatted = valueStr.PadLeft(property.Code128Ai.MinLength, '0');
            var ai = property.Code128Ai.Ai;
            return FormatValueWithAi(ai, valueFormatted, asText);
        }
        /// <summary>
        /// The the AI rendered string for a nullable int value.
        /// </summary>
        /// <param name="value">The value that wants to encode</param>
        /// <param name="aiPropertyName">The property name in the Code128 Class instance</param>
        /// <param name="asText">When true it adds the ref before the value</param>
        /// <returns>Returns a null if the value or AI is invalid</returns>
        public string? GetAiValue(int? value, string aiPropertyName, bool asText = false)
        {
            if (!value.HasValue)
                return null;
            return GetAiValue(value.Value, aiPropertyName, asText);
        }
        /// <summary>
        /// Gets the AI rendered string for a DateOnly value.
        /// </summary>
        /// <param name="value">The value that wants to encode.</param>
        /// <param name="aiPropertyName">The property name in the Code128 Class instance.</param>
        /// <param name="asText">When true it adds the ref before the value</param>
        /// <returns>Returns a null if the value or AI is invalid.</returns>
        public string? GetAiValue(DateOnly value, string aiPropertyName, bool asText = false)
        {
            var property = GetAiProperty(value, aiPropertyName);
            if (property == null)
                return null;
            if (value.GetType() != typeof(DateOnly) && value.GetType() != typeof(DateOnly?))
                return null;
            // The date is always written as six digits, yyMMdd in invariant culture, which is the
            // form GetData parses.
            string dateStr = value.ToString("yyMMdd", System.Globalization.CultureInfo.InvariantCulture);
            string ai = property.Code128Ai.Ai;
            return FormatValueWithAi(ai, dateStr, asText);
        }
        /// <summary>
        /// Gets the AI rendered string for a nullable DateOnly value.
        /// </summary>
        /// <param name="value">The value that wants to encode.</param>
        /// <param name="aiPropertyName">The property name in the Code128 Class instance.</param>
        /// <param name="asText">When true it adds the ref before the value</param>
        /// <returns>Returns a null if the value or AI is invalid.</returns>
        public string? GetAiValue(DateOnly? value, string aiPropertyName, bool asText = false)
        {
            if (!value.HasValue)
                return null;
            return GetAiValue(value.Value, aiPropertyName, asText);
        }
        /// <summary>
        /// Gets the AI rendered string for a Code128DecimalValue value.
        /// </summary>
        /// <param name="value">The value that wants to encode.</param>
        /// <param name="aiPropertyName">The property name in the Code128 Class instance.</param>
        /// <param name="asText">When true it adds the ref before the value</param>
        /// <returns>Returns a null if the value or AI is invalid.</returns>
        public string? GetAiValue(Code128DecimalValue value, string aiPropertyName, bool asText = false)
        {
            var property = GetAiProperty(value, aiPropertyName);
            if (property == null)
                return null;
            // A null value is already rejected by GetAiProperty. Null DecimalPlaces and null Value
            // both count as 0.
            if (value.DecimalPlaces > property.Code128Ai.MaxLength)
                return null;
            // The value is scaled to whole units of 10^-n and rounded. For example, 12.34 with 2
            // places gives "1234", which is padded to MinLength, and "310" + "2" gives the AI
            // "3102".
            var valueDecimal = (value.Value ?? 0) * (decimal)Math.Pow(10, value.DecimalPlaces ?? 0);
            string valueStr = valueDecimal.ToString("0");
            // The AI is rejected if the scaled digits exceed MaxLength.
            if (valueStr.Length > property.Code128Ai.MaxLength)
                return null;
            valueStr = valueStr.PadLeft(property.Code128Ai.MinLength, '0');
            string ai = property.Code128Ai.Ai + (value.DecimalPlaces ?? 0).ToString();
            return FormatValueWithAi(ai, valueStr, asText);

        }
        /// <summary>
        /// Formats the AI with its value
        /// </summary>
        /// <param name="aiValue">The AI</param>
        /// <param name="value">The value</param>
        /// <param name="asText">When true indicates that this result is indented to be used as text.</param>
        /// <returns>The value with AI</returns>
        private string? FormatValueWithAi(string aiValue, string value, bool asText)
        {
            // An empty value returns null, so the caller leaves the AI out.
            if (string.IsNullOrEmpty(value))
                return null;
            // The text form wraps the AI in brackets, as in "(10) ABC".
            if(asText)
                aiValue = $"({aiValue}) ";
            return aiValue + value;
        }
        /// <summary>
        /// Gets the Code128PropertyAi instance from the value and aiPropertyName
        /// </summary>
        /// <param name="value">The value for validation (i.e. are we trying indicate that the property has a value)</param>
        /// <param name="aiPropertyName">The name of the property</param>
        /// <returns>Returns a null if the property doesn't have the attribute Code128Ai or if the value is null</returns>
        private Code128PropertyAi? GetAiProperty(object? value, string aiPropertyName, int? decimalPlaces = null)
        {
            if (value == null)
                return null;
            if (string.IsNullOrEmpty(aiPropertyName))
                return null;
            var prop = typeof(Code128).GetProperty(aiPropertyName);
            if (prop == null)
                return null;
            var attrib = prop.GetCustomAttribute<Code128AiAttribute>();
            if (attrib == null)
                return null;
            Code128PropertyAi property = new(prop, attrib);
            // Code128DecimalValue is returned before the ToString check.
            if (value?.GetType() == typeof(Code128DecimalValue))
                return property;
            if (value?.ToString() == null)
                return null;

            return property;
        }
    }
}
