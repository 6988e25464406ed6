/*
 * Pairs a text with an untyped value, both set through the only constructor.
 */
namespace Valbevex.Domain.Models
{
    public class ItemDto
    {
        public ItemDto(string text, object value)
        {
            Text = text;
            Value = value;
        }
        public string Text { get; set; }
        public object Value { get; set; }
    }
}
