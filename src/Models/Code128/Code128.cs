/*
 * Holds GS1 application-identifier data carried in a Code 128 barcode. Code128Service finds every
 * field by reflection on its Code128Ai attribute, so a new tagged property is parsed and encoded
 * without other changes. The property type picks the conversion: strings are copied, int? is
 * parsed and zero-padded, DateOnly? uses yyMMdd, and Code128DecimalValue takes its decimal places
 * from the digit after the AI. GetData tries longer AIs first, and when no order list is given,
 * output follows the order GetProperties returns.
 */
using ObviRia.DataAnnotations;
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObviRia.Models
{
    /// <summary>
    /// EF Core maps this as an owned type, so its columns live with the owning entity, and the
    /// nested Code128DecimalValue properties are owned as well.
    /// </summary>
    [Owned]
    public class Code128
    {
        /// <summary>
        /// MUST be fixed 18 digits long
        /// </summary>
        [Display(Name = "(00) SSCC")]
        [Code128Ai("00", "00", "SSCC", 18, 18)]
        public string Sscc { get; set; }
        /// <summary>
        /// GetData cuts a value longer than the field's maximum and queues the remainder as another
        /// element, so "0112345678901234" followed directly by "10LOT1" yields both Gtin and Lot.
        /// </summary>
        [Display(Name = "(01) GTIN")]
        [Code128Ai("01", "01", "GTIN", 14, 14)]
        public string Gtin { get; set; }
        [Display(Name = "(02) GTIN 2")]
        [Code128Ai("02", "02", "Item identifier", 14, 14)]
        public string Content { get; set; }
        [Display(Name = "(10) Lote")]
        [Code128Ai("10", "10", "Batch/Lot", 1, 20)]
        public string Lot { get; set; }
        /// <summary>
        /// Date fields are read and written as six digits in yyMMdd form with the invariant
        /// culture, and a value that fails to parse leaves the property unset.
        /// </summary>
        [Display(Name = "(11) Data de Produção")]
        [Code128Ai("11", "11", "Production date", 6, 6)]
        public DateOnly? ProductionDate { get; set; }
        [Display(Name = "(13) Data do Embalamento")]
        [Code128Ai("13", "13", "Packaging date", 6, 6)]
        public DateOnly? PackagingDate { get; set; }
        [Display(Name = "(15) Data Mínima de Validade")]
        [Code128Ai("15", "15", "Minimum due date", 6, 6)]
        public DateOnly? MinimumDueDate { get; set; }
        [Display(Name = "(17) Data de Expiração")]
        [Code128Ai("17", "17", "Due date", 6, 6)]
        public DateOnly? DueDate { get; set; }
        [Display(Name = "(251) Contagem de Itens")]
        [Code128Ai("251", "251", "Reference to source entity", 1, 30)]
        public string ReferenceSourceEntity { get; set; }
        /// <summary>
        /// The three-character 310 and 330 are tried before 30, so "3012" fails as a weight (its
        /// first four characters are not "3102") and is then read as VariableCount 12.
        /// </summary>
        [Display(Name = "(30) Contagem de Itens")]
        [Code128Ai("30", "30", "Variable count of items", 0, 8)]
        public int? VariableCount { get; set; }
        /// <summary>
        /// The digit after 310 gives the decimal places: "3102000150" parses to Value 1.5 with
        /// DecimalPlaces 2, and encoding multiplies back by 100 and appends the 2 to the AI.
        /// </summary>
        [Display(Name = "(310n) Peso Líquido (kg)")]
        [Code128Ai("310", "310(n)", "Net weight (kg)", 6, 6)]
        public Code128DecimalValue NetWeight { get; set; }
        [Display(Name = "(330n) Peso Bruto (kg)")]
        [Code128Ai("330", "330(n)", "Gross weight (kg)", 6, 6)]
        public Code128DecimalValue GrossWeight { get; set; }
        [Display(Name = "(37) Quantidade GTIN's")]
        [Code128Ai("37", "37", "Count of trade items", 1, 8)]
        public int? Count { get; set; }
        [Display(Name = "(400) Número ordem compra")]
        [Code128Ai("400", "400", "Customer's purchase order number", 1, 30)]
        public string OrderNumber { get; set; }
        [Display(Name = "(416) GGN")]
        [Code128Ai("416", "416", "Global Location Number", 1, 30)]
        public string Ggn { get; set; }
        [Display(Name = "(422) País de origem")]
        [Code128Ai("422", "422", "Country of origin", 3, 3)]
        public string Origin { get; set; }
        [Display(Name = "(423) País de processamento original")]
        [Code128Ai("423", "423", "Country of original processing", 3, 15)]
        public string CountryOfOriginalProcessing { get; set; }
        [Display(Name = "(424) País de processamento")]
        [Code128Ai("424", "424", "Country of processing", 3, 3)]
        public string CountryProcess { get; set; }
        [Display(Name = "(426) País da Cadeia Comercial")]
        [Code128Ai("426", "426", "Country covering full process chain", 3, 3)]
        public string CountryOfCommercialChain { get; set; }
        [Display(Name = "(7030) Número processamento com ISO país")]
        [Code128Ai("7030", "7030", "Number of processor with three-digit ISO country code", 1, 30)]
        public string NumberOfProcessor { get; set; }
        [Display(Name = "(7031) Número de Aprovação do Processador com ISO país")]
        [Code128Ai("7031", "7031", "Number of approval processor with three-digit ISO country code", 1, 30)]
        public string NumberOfApprovalProcessor { get; set; }
        [Display(Name = "(90) Informação acordada entre parceiros")]
        [Code128Ai("90", "90", "Information mutually agreed between trading partners", 1, 90)]
        public string AgreedInformation { get; set; }
        [Display(Name = "(91) Informação interna")]
        [Code128Ai("91", "91", "Company internal information", 1, 90)]
        public string Internal { get; set; }
    }
}
