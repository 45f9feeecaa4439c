/*
 * Pairs a Code128 property with its AI attribute, so the service can read the AI and lengths and
 * set the value by reflection.
 */
using ObviRia.DataAnnotations;
using System.Reflection;

namespace ObviRia.Models;

internal class Code128PropertyAi
{
    public PropertyInfo PropertyInfo { get; set; }
    public Code128AiAttribute Code128Ai { get; set; }
    public Code128PropertyAi()
    {
        
    }
    public Code128PropertyAi(PropertyInfo propertyInfo, Code128AiAttribute code128Ai)
    {
        PropertyInfo = propertyInfo;
        Code128Ai = code128Ai;
    }
}
