/*
 * Parses a separator-delimited barcode string into a BarCodeData object by reflection. Each
 * segment is matched against the prefixes declared with BarCodeAiAttribute on BarCodeData's
 * properties, longest prefix first. The text after the prefix is converted to the property's type
 * and written into one shared result. Overlong values are cut, and their remainder is queued as a
 * further segment. A result comes back only when at least one segment matched a property.
 */
global using System;
global using System.Collections.Generic;
global using System.Linq;
global using System.Security.Cryptography;
using System.Data;
using System.Reflection;
using ObviRia.DataAnnotations;
using ObviRia.Models;

namespace ObviRia;

public class BarCodeService
{
    public BarCodeData? GetData(string barCode, char separator = '|')
    {
        var codes = new BarCodeData();
        if (string.IsNullOrEmpty(barCode)) return null;
        var props = typeof(BarCodeData).GetProperties().Where(b => b.GetCustomAttribute<BarCodeAiAttribute>() is not null)
                                            .Select(a => new BarCodePropertyAi(a, a.GetCustomAttribute<BarCodeAiAttribute>()!)).ToList();

        var propStrings = barCode.Split(separator).ToList();
        var isFound = false;
        // Count is read on every pass because segments appended below, cut from overlong values,
        // must also be parsed.
        for (var i = 0; i < propStrings.Count; i++)
        {
            var prop = propStrings[i];
            BarCodePropertyAi? resultProperty = null;
            var propValue = string.Empty;
            var decimalPlaces = 0;
            try
            {
                // Longer prefixes are tried first, so a three-character code is matched before any
                // shorter code that is its prefix.
                foreach (var property in props.OrderByDescending(a => a.BarCodeAi.Ai.Length).ToList())
                {
                    // An exception here, such as a non-digit where the decimal-places digit should
                    // be, skips only this property and the next one is tried.
                    try
                    {
                        if (prop.Length < property.BarCodeAi.Ai.Length)
                        {
                            continue;
                        }

                        if (prop.Substring(0, property.BarCodeAi.Ai.Length) != property.BarCodeAi.Ai)
                        {
                            continue;
                        }

                        var aiLength = property.BarCodeAi.Ai.Length;
                        if (property.PropertyInfo.PropertyType == typeof(decimal?))
                        {
                            // The digit after the AI is the number of decimal places: 3102 = two
                            decimalPlaces = int.Parse(prop.Substring(aiLength, 1));
                            aiLength++;
                        }

                        var value = new string(prop.Skip(aiLength).ToArray());
                        if (value.Length < property.BarCodeAi.MinLength)
                        {
                            continue;
                        }

                        propValue = value;
                        // Example: "01" plus 14 digits plus "10ABC" gives Gtin the 14 digits and
                        // queues "10ABC", which a later pass stores as Lot.
                        if (value.Length > property.BarCodeAi.MaxLength)
                        {
                            propStrings.Add(new string(value.Skip(property.BarCodeAi.MaxLength)
                                                           .ToArray()));
                            propValue = value.Substring(0, property.BarCodeAi.MaxLength);
                        }

                        resultProperty = property;
                        break;
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            catch (Exception)
            {

            }

            if (resultProperty is not null)
            {
                // A match counts as found even if the conversion below fails, so the method can
                // return an object with nothing set.
                isFound = true;
                if (resultProperty.PropertyInfo.PropertyType == typeof(string))
                {
                    resultProperty.PropertyInfo.SetValue(codes, propValue);
                }
                else if (resultProperty.PropertyInfo.PropertyType == typeof(int?))
                {
                    if (int.TryParse(propValue, out int value))
                    {
                        resultProperty.PropertyInfo.SetValue(codes, value);
                    }
                }
                else if (resultProperty.PropertyInfo.PropertyType == typeof(DateTime?) &&
                    DateTime.TryParseExact(propValue, "yyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None,
                        out DateTime dateValue))
                {
                    // Dates use the six-digit yyMMdd form; text that does not parse leaves the
                    // property unset.
                    resultProperty.PropertyInfo.SetValue(codes, dateValue);
                }
                else if (resultProperty.PropertyInfo.PropertyType == typeof(decimal?))
                {
                    if (int.TryParse(propValue, out int weight))
                    {
                        // Example: "3102001250" sets decimalPlaces to 2 and value "001250", so
                        // 1250 / 100 = 12.50.
                        resultProperty.PropertyInfo.SetValue(codes, weight / (decimal)Math.Pow(10, decimalPlaces));
                    }
                }
            }
        }
        if (isFound)
        {
            return codes;
        }
        return null;
    }
}
