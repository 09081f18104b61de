/*
 * Reads a whole text file and, when Start is called, writes its contents as one string to the
 * StreamString given at construction.
 */
using System.IO;

namespace SACService
{
    public class ReadFileToStream
    {
        private string fn;
        private StreamString ss;

        public ReadFileToStream(StreamString str, string filename)
        {
            fn = filename;
            ss = str;
        }

        public void Start()
        {
            string contents = File.ReadAllText(fn);
            ss.WriteString(contents);
        }
    }
}
