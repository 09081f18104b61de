using System.Collections.Generic;
using System.Text;

namespace ExprParser_implementation______
{
    public static class ExprParser_implementation______
    {
        /// <summary>
        /// Splits text at separator, keeping a part in double quotes whole (quotes included). At
        /// most count parts, the last one holding the rest; -1 = no limit.
        /// </summary>
        public static string[] SmartSplit(string text, string separator, int count)
        {
            List<string> parts = new List<string>();
            StringBuilder part = new StringBuilder();
            bool quoted = false;

            for (int i = 0; i < text.Length; i++)
            {
                if (!quoted && (count == -1 || parts.Count < count - 1) && string.CompareOrdinal(text, i, separator, 0, separator.Length) == 0)
                {
                    parts.Add(part.ToString());
                    part.Clear();
                    i += separator.Length - 1;
                    continue;
                }
                if (text[i] == '"')
                    quoted = !quoted;
                part.Append(text[i]);
            }
            parts.Add(part.ToString());

            return parts.ToArray();
        }
    }
}
