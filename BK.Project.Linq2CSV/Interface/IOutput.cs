using System.Collections.Generic;

namespace BK.Project.Linq2CSV.Interface
{
    /// <summary>
    /// Writes the rows of a report.
    /// </summary>
    public interface IOutput
    {
        void DumpOutput(IEnumerable<object> rows);
    }
}
