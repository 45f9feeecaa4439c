using ObviRia.DataAnnotations;

namespace ObviRia.Models
{
    /// <summary>
    /// No Ai value here is a prefix of another, so leading-prefix matching stays unambiguous; keep
    /// that when adding one.
    /// </summary>
    public class BarCodeData
    {
        /// <summary>
        /// 00: SSCC
        /// </summary>
        [BarCodeAi("00", "00", "SSCC", 18, 18)]
        public string? Sscc { get; set; }


        /// <summary>
        /// 01: GTIN
        /// </summary>
        [BarCodeAi("01", "01", "GTIN", 14, 14)]
        public string? Gtin { get; set; }

        /// <summary>
        /// 02: Item identifier
        /// </summary>
        [BarCodeAi("02", "02", "Item identifier", 14, 14)]
        public string? Content { get; set; }


        /// <summary>
        /// 10: Batch/Lot
        /// </summary>
        [BarCodeAi("10", "10", "Batch/Lot", 1, 20)]
        public string? Lot { get; set; }

        /// <summary>
        /// 15: Due date
        /// </summary>
        [BarCodeAi("15", "15", "Due date", 6, 6)]
        public DateTime? DueDate { get; set; }

        /// <summary>
        /// 30: Variable count of items
        /// </summary>
        [BarCodeAi("30", "30", "Variable count of items", 0, 8)]
        public int? VariableCount { get; set; }

        /// <summary>
        /// 310n: Net weight
        /// </summary>
        [BarCodeAi("310", "310(n)", "Net weight", 6, 6)]
        public decimal? NetWeight { get; set; }


        /// <summary>
        /// 37: Count of trade items
        /// </summary>
        [BarCodeAi("37", "37", "Count of trade items", 1, 8)]
        public int? Count { get; set; }

        /// <summary>
        /// 400: Customer's purchase order number
        /// </summary>
        [BarCodeAi("400", "400", "Customer's purchase order number", 1, 30)]
        public string? OrderNumber { get; set; }

        /// <summary>
        /// 422: Country of origin
        /// </summary>
        [BarCodeAi("422", "422", "Country of origin", 3, 3)]
        public int? Origin { get; set; }

        /// <summary>
        /// 424: Country of processing
        /// </summary>
        [BarCodeAi("424", "424", "Country of processing", 3, 3)]
        public string? CountryProcess { get; set; }

        /// <summary>
        /// 91: Company internal information
        /// </summary>
        [BarCodeAi("91", "91", "Company internal information", 1, 90)]
        public string? Internal { get; set; }
    }
}
