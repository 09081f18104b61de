using System;
using System.Collections.Generic;

namespace CompArgsData
{
    /// <summary>
    /// A launch option that is not known.
    /// </summary>
    public class _CompArgException : Exception
    {
        public _CompArgException(string arg) : base(string.Format("Unknown option: {0}", arg))
        {
        }
    }

    public static class CompArgsData
    {
        /// <summary>
        /// The options in args (each may be quoted); empty words are skipped, an unknown one throws
        /// _CompArgException.
        /// </summary>
        public static MiscData.ExecParams ParseArgs(IEnumerable<string> args)
        {
            MiscData.ExecParams ep = new MiscData.ExecParams();
            ep.ic();

            foreach (string arg in args)
            {
                string word = arg.Trim().Trim('"');
                switch (word)
                {
                    case "":
                        break;
                    case "!conf":
                        ep.help_conf = true;
                        break;
                    case "!debug":
                        ep.debug = true;
                        break;
                    case "!lib_m":
                        ep.lib_mode = true;
                        break;
                    case "!supr":
                        ep.SupprIO = true;
                        break;
                    default:
                        throw new _CompArgException(arg);
                }
            }

            return ep;
        }
    }
}
