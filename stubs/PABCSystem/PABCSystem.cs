// Stand-in for the few members of the PascalABC.NET runtime that 001_SAC's ArgsHelpForm and
// Script call (outside code that no package registry serves).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PABCSystem
{
    public static class PABCSystem
    {
        public static int Max(int a, int b)
        {
            return Math.Max(a, b);
        }

        /// <summary>
        /// The character repeated count times.
        /// </summary>
        public static string alm(char c, int count)
        {
            return new string(c, Math.Max(count, 0));
        }

        /// <summary>
        /// Ends the program.
        /// </summary>
        public static void Halt()
        {
            Environment.Exit(0);
        }

        public static void Writeln(object value)
        {
            Console.WriteLine(value);
        }

        public static string Readln()
        {
            return Console.ReadLine();
        }
    }
}

namespace PABCSystem_implementation______
{
    public static class PABCSystem_implementation______
    {
        /// <summary>
        /// Appends text to the builder.
        /// </summary>
        public static void alr(ref StringBuilder sb, string text)
        {
            sb.Append(text);
        }

        /// <summary>
        /// Appends an item to the list.
        /// </summary>
        public static void alr<T>(List<T> list, T item)
        {
            list.Add(item);
        }

        /// <summary>
        /// The text with every occurrence of each of the given parts removed.
        /// </summary>
        public static string Remove(string text, string[] parts)
        {
            return parts.Where(p => !string.IsNullOrEmpty(p)).Aggregate(text, (s, p) => s.Replace(p, ""));
        }
    }
}
