namespace BK.Project.Linq2CSV.Interface
{
    /// <summary>
    /// Reads a CSV file whose first line names the columns, one object a data line.
    /// </summary>
    public interface ILinq2CSVInput
    {
        void ReadFileAsObject(string filePath);
        DynamicData[] GetFileContentAsObjects();
    }
}
