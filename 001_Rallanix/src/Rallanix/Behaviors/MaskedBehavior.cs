using System.Text;
using Xamarin.Forms;

namespace Rallanix.Behaviors
{
    /// <summary>
    /// Formats an entry's text with a mask as it is typed: each "X" takes the next typed
    /// character, any other mask character is written as it is, and text beyond the mask is cut.
    /// </summary>
    public class MaskedBehavior : Behavior<Entry>
    {
        public string Mask { get; set; }

        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);
            entry.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            string masked = Apply(e.NewTextValue);
            // Setting the text raises TextChanged again, which then finds nothing to change.
            if (masked != e.NewTextValue)
            {
                entry.Text = masked;
            }
        }

        /// <summary>
        /// Mask applied to a text: the mask's own characters are dropped from the input first, so
        /// an already masked text stays the same.
        /// </summary>
        public string Apply(string text)
        {
            if (string.IsNullOrEmpty(Mask) || string.IsNullOrEmpty(text)) return text;

            var input = new StringBuilder();
            foreach (char c in text)
            {
                if (c == 'X' || Mask.IndexOf(c) < 0) input.Append(c);
            }

            var result = new StringBuilder();
            int next = 0;
            foreach (char m in Mask)
            {
                if (next >= input.Length) break;
                if (m == 'X')
                {
                    result.Append(input[next++]);
                }
                else
                {
                    result.Append(m);
                }
            }
            return result.ToString();
        }
    }
}
