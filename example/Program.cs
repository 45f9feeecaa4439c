/*
 * Registers the bar code services, resolves Code128Service, and parses the first command-line
 * argument. It prints each property of the result that has a value, then the barcode strings,
 * which come back null when not running on Windows.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using ObviRia;
using ObviRia.Extensions;
using ObviRia.Models;

var services = new ServiceCollection();
services.AddBarCodeServices();
var code128Service = services.BuildServiceProvider().GetRequiredService<Code128Service>();

var data = code128Service.GetData(args[0]);
if (data == null)
{
    Console.WriteLine("No AI recognised.");
    return;
}
foreach (var property in typeof(Code128).GetProperties())
{
    // Properties are read by reflection, so new Code128 properties print without change here.
    // Code128DecimalValue is unwrapped to its Value so the number prints, not the type name.
    var value = property.GetValue(data);
    if (value != null)
        Console.WriteLine($"{property.Name}: {(value is Code128DecimalValue decimalValue ? decimalValue.Value : value)}");
}
Console.WriteLine($"GetBarCodeStrings: {code128Service.GetBarCodeStrings(data)?.ToString() ?? "null (not running on Windows)"}");
