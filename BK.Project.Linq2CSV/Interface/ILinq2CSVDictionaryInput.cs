namespace BK.Project.Linq2CSV.Interface
{
    /// <summary>
    /// Reads a two-column CSV file, after its header line, as a map from the first field to the
    /// second.
    /// </summary>
    public interface ILinq2CSVDictionaryInput<TKey, TValue>
    {
        void ReadFileAsDictionary(string filePath);
        TValue GetValue(TKey key);
    }
}
