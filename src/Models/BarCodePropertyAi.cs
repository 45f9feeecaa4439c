/*
 * Pairs a reflected BarCodeData property with its attribute, so segments are matched by the
 * attribute and values written through the property.
 */
using ObviRia.DataAnnotations;
using System.Reflection;

namespace ObviRia.Models;

internal class BarCodePropertyAi()
{
    public PropertyInfo PropertyInfo { get; set; }

    public BarCodeAiAttribute BarCodeAi { get; set; }

    public BarCodePropertyAi(PropertyInfo propertyInfo, BarCodeAiAttribute barCodeAi)
       : this()
    {
        this.PropertyInfo = propertyInfo;
        this.BarCodeAi = barCodeAi;
    }
}
