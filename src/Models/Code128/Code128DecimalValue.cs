/*
 * Holds a GS1 measure as a decimal plus the digit count appended to its AI.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObviRia.Models;

[Owned]
public class Code128DecimalValue
{
    public int? DecimalPlaces { get; set; }
    [Column(TypeName = "decimal(18,6)")]
    public decimal? Value { get; set; }
}
