/*
 * Stand-in for the host's KernFileIO: the page file, one string a line.
 */
using System.IO;

namespace KernFileIO
{
    public class KernFileIO
    {
        private TextReader m_reader;
        private TextWriter m_writer;

        public KernFileIO(TextReader reader) { m_reader = reader; }

        public KernFileIO(TextWriter writer) { m_writer = writer; }

        public void LoadStringW(ref string value) { value = m_reader.ReadLine(); }

        public void WriteString(string value) { m_writer.WriteLine(value); }
    }
}
