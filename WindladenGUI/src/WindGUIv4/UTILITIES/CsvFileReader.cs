using System.Collections.Generic;
using System.IO;

namespace WindGUIv4.UTILITIES
{
    /// <summary>
    /// One line of a CSV file, one string per comma-separated field.
    /// </summary>
    public class CsvRow : List<string>
    {
    }

    /// <summary>
    /// Reads a CSV file line by line from a stream.
    /// </summary>
    public class CsvFileReader : StreamReader
    {
        public CsvFileReader(Stream stream)
            : base(stream)
        {
        }

        /// <summary>
        /// Fills row with the fields of the next line and returns false at the end of the file. An
        /// empty line gives one empty field.
        /// </summary>
        public bool ReadRow(CsvRow row)
        {
            string line = ReadLine();
            if (line == null)
                return false;
            row.Clear();
            row.AddRange(line.Split(','));
            return true;
        }
    }
}
