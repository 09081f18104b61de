using System.Collections.Generic;

namespace LocaleData
{
    public static class LocaleData
    {
        private static Dictionary<string, string> m_Texts = new Dictionary<string, string>()
        {
            { "ArgsHelpFormTitle", "Launch options" },
            { "RunWithNewArgs", "Run" },
            { "!conf descr", "Show this dialog to configure the options" },
            { "!debug descr", "Run in debug mode" },
            { "!lib_m descr", "Run as a library" },
            { "!supr descr", "Suppress console input and output" },
        };

        /// <summary>
        /// The text for a key; a key with no text is returned as it is.
        /// </summary>
        public static string Translate(string key)
        {
            string text;
            return m_Texts.TryGetValue(key, out text) ? text : key;
        }
    }
}
