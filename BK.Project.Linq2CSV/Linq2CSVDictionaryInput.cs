/*
 * Loads a two-column CSV file into a typed lookup table and answers single-key lookups from it;
 * until ReadFileAsDictionary has run the table is empty and every lookup throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BK.Project.Linq2CSV.Interface;

namespace BK.Project.Linq2CSV
{
    public class Linq2CSVDictionaryInput<TKey, TValue> : ILinq2CSVDictionaryInput<TKey, TValue>
    {
        private Dictionary<TKey, TValue> values = new Dictionary<TKey, TValue>();

        public void ReadFileAsDictionary(string filePath)
        {
            // A line "A,1.5" read as string and decimal gives key "A" and 1.5m; a repeated key
            // throws, and on any failure the previous table stays in place.
            values = File.ReadLines(filePath).Skip(1).Select(line => line.Split(',')).ToDictionary(
                fields => (TKey)Convert.ChangeType(fields[0], typeof(TKey), CultureInfo.InvariantCulture),
                fields => (TValue)Convert.ChangeType(fields[1], typeof(TValue), CultureInfo.InvariantCulture));
        }

        // Throws KeyNotFoundException for a key that the file did not hold.
        public TValue GetValue(TKey key)
        {
            return values[key];
        }
    }
}
