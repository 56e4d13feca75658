/*
 * Turns a CSV file into an array of DynamicData rows, one per line after the header, with each
 * member named by its header column. GetFileContentAsObjects returns null until ReadFileAsObject
 * has run.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using BK.Project.Linq2CSV.Interface;

namespace BK.Project.Linq2CSV
{
    public class Linq2CSVInput : ILinq2CSVInput
    {
        private DynamicData[] rows;

        public void ReadFileAsObject(string filePath)
        {
            string[] lines = File.ReadAllLines(filePath);
            string[] columns = lines[0].Split(',');
            rows = lines.Skip(1).Select(line =>
            {
                string[] fields = line.Split(',');
                DynamicData row = new DynamicData();
                // The loop follows the header, so a line with fewer fields throws and extra fields
                // are dropped.
                for (int i = 0; i < columns.Length; i++)
                {
                    // Numbers are held as decimals, so that the queries can do arithmetic on them.
                    decimal number;
                    bool isNumber = decimal.TryParse(fields[i], NumberStyles.Number, CultureInfo.InvariantCulture, out number);
                    // For example "12.5" becomes 12.5m, while "UK" stays a string.
                    row.AddProperty(columns[i], isNumber ? (object)number : fields[i]);
                }
                return row;
            }).ToArray();
        }

        public DynamicData[] GetFileContentAsObjects()
        {
            return rows;
        }
    }
}
