/*
 * xUnit tests for Code128Service. They cover parsing GS1 AI strings into Code128, formatting
 * single values back into AI text, Code128Helper encoding, and the Windows-only barcode strings.
 * The last tests check DI registration and BarCodeService, which reads the same kind of input into
 * its own data model.
 */
using System;
using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using ObviRia.Extensions;
using ObviRia.Helpers;
using ObviRia.Models;
using Xunit;

namespace ObviRia.Tests;

public class BarCodeTests
{
    /// <summary>
    /// xUnit creates a new class instance per test, so each test gets its own service, built
    /// without DI.
    /// </summary>
    private readonly Code128Service service = new();

    [Fact]
    public void GetData_ReadsChainedFixedLengthAis()
    {
        // AIs 01 (14 digits) and 17 (YYMMDD) are fixed length, so each next AI follows with no
        // separator: 01|12345678901231, 17|201231 gives 2020-12-31, and the variable AI 10 runs to
        // the end as LOT1.
        var data = service.GetData("01123456789012311720123110LOT1")!;

        Assert.Equal("12345678901231", data.Gtin);
        Assert.Equal(new DateOnly(2020, 12, 31), data.DueDate);
        Assert.Equal("LOT1", data.Lot);
    }

    [Fact]
    public void GetData_ReadsWeightsAndCountAfterSeparator()
    {
        // Fields split at '|'. The fourth AI digit gives the decimal places: 3102 with 001250 is
        // 12.50, 3301 with 012345 is 1234.5, and 37 with 12 is a count of 12.
        var data = service.GetData("3102001250|3301012345|3712")!;

        Assert.Equal(12.5m, data.NetWeight.Value);
        Assert.Equal(2, data.NetWeight.DecimalPlaces);
        Assert.Equal(1234.5m, data.GrossWeight.Value);
        Assert.Equal(12, data.Count);
    }

    [Fact]
    public void GetData_RejectsWhatIsNotAnAi()
    {
        Assert.Null(service.GetData(""));
        Assert.Null(service.GetData("ABC"));
        // Month 99 is no date, so DueDate stays null while the GTIN still yields an object.
        Assert.Null(service.GetData("0112345678901231179913")!.DueDate);
        // A decimal-place digit of 7 leaves NetWeight unset.
        Assert.Null(service.GetData("3107001250|3712")!.NetWeight);
    }

    [Fact]
    public void GetAiValue_FormatsEachValueType()
    {
        Assert.Equal("10LOT1", service.GetAiValue("LOT1", nameof(Code128.Lot)));
        Assert.Equal("3712", service.GetAiValue(12, nameof(Code128.Count)));
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("th-TH"); // Buddhist calendar: 2020 is 2563
        // The expected YYMMDD text keeps the Gregorian year 20 under the Thai culture.
        Assert.Equal("17201231", service.GetAiValue(new DateOnly(2020, 12, 31), nameof(Code128.DueDate)));
        CultureInfo.CurrentCulture = culture;
        Assert.Equal("3102001250", service.GetAiValue(new Code128DecimalValue { DecimalPlaces = 2, Value = 12.5m }, nameof(Code128.NetWeight)));
        // DecimalPlaces left at 0 gives AI 3100 and 12 padded to six digits.
        Assert.Equal("3100000012", service.GetAiValue(new Code128DecimalValue { Value = 12m }, nameof(Code128.NetWeight)));
        // Passing true gives the readable "(AI) value" form.
        Assert.Equal("(10) LOT1", service.GetAiValue("LOT1", nameof(Code128.Lot), true));
    }

    [Fact]
    public void GetAiValue_ReturnsNullForInvalidValueOrAi()
    {
        // 21 characters exceeds AI 10's 20-character limit.
        Assert.Null(service.GetAiValue(new string('A', 21), nameof(Code128.Lot)));
        Assert.Null(service.GetAiValue(123456789, nameof(Code128.Count)));
        // 12345.67 at two places is 1234567, seven digits, more than the six that AI 310n holds.
        Assert.Null(service.GetAiValue(new Code128DecimalValue { DecimalPlaces = 2, Value = 12345.67m }, nameof(Code128.NetWeight)));
        Assert.Null(service.GetAiValue((int?)null, nameof(Code128.Count)));
        Assert.Null(service.GetAiValue("LOT1", "NoSuchProperty"));
    }

    [Fact]
    public void EncodeBarCodeString_EncodesGs1StringInCodeC()
    {
        // Start C, FNC1, 10, 99, 00, Code B, A, B; check (105+102+2*10+3*99+0+5*100+6*33+7*34) % 103 = 18 -> '2'; stop.
        Assert.Equal("ÍÊ*ÇÂÈAB2Î ", Code128Helper.EncodeBarCodeString("Ê109900AB"));
        // The second argument names the character taken as FNC1, so a group separator gives the
        // same result as 'Ê'.
        Assert.Equal("ÍÊ*ÇÂÈAB2Î ", Code128Helper.EncodeBarCodeString("\u001D109900AB", '\u001D'));
    }

    [Fact]
    public void EncodeBarCodeString_TextStartsInCodeBAndEmptyGivesNull()
    {
        // Start B, A, space, B; check (104+33+0+3*34) % 103 = 33 -> 'A'; stop.
        Assert.Equal("ÌAÂBAÎ ", Code128Helper.EncodeBarCodeString("A B"));
        Assert.Null(Code128Helper.EncodeBarCodeString(""));
    }

    [Fact]
    public void GetBarCodeStrings_EncodeOnWindowsOnly()
    {
        var data = new Code128 { Gtin = "12345678901231", Lot = "AB" };
        // Off Windows every expected value is null.
        var windows = OperatingSystem.IsWindows();
        // Start C, FNC1, 01 12 34 56 78 90 12 31, FNC1, 10, Code B, A, B; check 5369 % 103 = 13 -> '-'; stop.
        (string, string)? expected = windows ? ("ÍÊ!,BXnz,?Ê*ÈAB-Î ", "(01) 12345678901231 (10) AB") : null;

        Assert.Equal(expected, service.GetBarCodeStrings(data));
        // Unencoded, the string marks each AI with a leading 'Ê'.
        Assert.Equal(windows ? "Ê0112345678901231Ê10AB" : null, service.GetBarCodeStringToPrint(data, encoded: false));
        Assert.Equal(expected?.Item1, service.GetBarCodeStringToPrint(data, '|'));
        Assert.Equal(windows ? "(01) 12345678901231 (10) AB" : null, service.GetBarCodeStringAsText(data));
    }

    [Fact]
    public void AddBarCodeServices_RegistersCode128Service()
    {
        var services = new ServiceCollection();
        services.AddBarCodeServices();

        // GetService returns null instead of throwing when nothing is registered, so NotNull
        // proves the registration.
        Assert.NotNull(services.BuildServiceProvider().GetService<Code128Service>());
    }

    [Fact]
    public void BarCodeService_ReadsIntoBarCodeData()
    {
        var barCodeService = new BarCodeService();
        // Here AI 15 fills DueDate as a DateTime, and NetWeight is a plain decimal.
        var data = barCodeService.GetData("01123456789012311520123110LOT1|3712|3102001250")!;

        Assert.Equal("12345678901231", data.Gtin);
        Assert.Equal(new DateTime(2020, 12, 31), data.DueDate);
        Assert.Equal("LOT1", data.Lot);
        Assert.Equal(12, data.Count);
        Assert.Equal(12.5m, data.NetWeight);
        Assert.Null(barCodeService.GetData(""));
    }
}
