// Stand-in for XamarinFastEntry.Behaviors (not served by any registry here): XamarinFastEntryBehaviour, attached to an
// Entry, rewrites what is typed: characters CharacterRegex does not accept are dropped, the rest are laid into Mask
// ('#' takes one typed character, any other mask character is inserted as it stands) and the text is cut to MaxLength.
// PlaceHolderString becomes the entry's placeholder when it has none. The project also imports
// XamarinFastEntry.Behaviors without using anything in it.
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace XamarinFastEntrySample.FastEntry
{
    public class XamarinFastEntryBehaviour : Behavior<Entry>
    {
        public int MaxLength { get; set; }
        public string Mask { get; set; }
        public string PlaceHolderString { get; set; }
        public Regex CharacterRegex { get; set; }

        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);
            if (string.IsNullOrEmpty(entry.Placeholder) && !string.IsNullOrEmpty(PlaceHolderString))
            {
                entry.Placeholder = PlaceHolderString;
            }
            entry.TextChanged += OnTextChanged;
            Apply(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(entry);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            Apply((Entry)sender);
        }

        void Apply(Entry entry)
        {
            var text = entry.Text;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            var formatted = Format(text);
            if (formatted != text)
            {
                entry.Text = formatted;
            }
        }

        string Format(string text)
        {
            if (CharacterRegex != null)
            {
                text = new string(text.Where(c => CharacterRegex.IsMatch(c.ToString())).ToArray());
            }
            if (!string.IsNullOrEmpty(Mask))
            {
                var literals = Mask.Where(c => c != '#').Distinct().ToArray();
                var typed = new string(text.Where(c => !literals.Contains(c)).ToArray());
                var result = new StringBuilder();
                var next = 0;
                foreach (var m in Mask)
                {
                    if (next >= typed.Length)
                    {
                        break;
                    }
                    if (m == '#')
                    {
                        result.Append(typed[next++]);
                    }
                    else
                    {
                        result.Append(m);
                    }
                }
                text = result.ToString();
            }
            if (MaxLength > 0 && text.Length > MaxLength)
            {
                text = text.Substring(0, MaxLength);
            }
            return text;
        }
    }
}

namespace XamarinFastEntry.Behaviors
{
    // Only gives the imported namespace a member.
    internal class NamespaceMarker
    {
    }
}
