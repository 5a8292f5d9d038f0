/*
 * Reads the SimonControlNameAttribute on a XamlControlType value and returns its Name, or an empty
 * string when the value carries no such attribute.
 */
namespace SiMon_Classes
{
    public static class SimonControlNameAttributeExtensions
    {
        public static string GetSimonControlName(XamlControlType simonControl)
        {
            var attribute = modEnumExtensions.GetEnumAttribute<SimonControlNameAttribute>(simonControl);
            if (attribute == null)
                return "";

            return attribute.Name;
        }
    }
}
