/*
 * One entry of a parameter's Options: the text shown for a value.
 */
namespace Seltefen
{
    public class ComboboxItemDefinition
    {
        public ComboboxItemDefinition(string text)
        {
            Value = text;
        }

        public object Value { get; set; }

        public override string ToString()
        {
            return Value?.ToString() ?? string.Empty;
        }
    }
}
