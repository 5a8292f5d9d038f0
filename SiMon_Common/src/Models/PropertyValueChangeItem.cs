/*
 * Describes one property change either as a before/after value pair or as hidden, with a message
 * in place of the values; the constructor chosen decides which.
 */
namespace SiMon_Common.Models
{
    public class PropertyValueChangeItem
    {
        public string PropertyName { get; }
        public string BeforeValue { get; } 
        public string AfterValue { get; }
        public bool ValuesAreHidden { get; }
        public string HiddenMessage { get; } = string.Empty;

        /// <summary>
        /// Hidden form: BeforeValue and AfterValue stay null, so readers should check
        /// ValuesAreHidden first.
        /// </summary>
        public PropertyValueChangeItem(string propertyName, string hiddenMessage)
        {
            PropertyName = propertyName;
            ValuesAreHidden = true;
            HiddenMessage = hiddenMessage;
        }

        /// <summary>
        /// Visible form: HiddenMessage keeps its empty default.
        /// </summary>
        public PropertyValueChangeItem(string propertyName, string beforeValue, string afterValue)
        {
            PropertyName = propertyName;
            BeforeValue = beforeValue;
            AfterValue = afterValue;
            ValuesAreHidden = false;
        }
    }
}
