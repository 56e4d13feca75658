/*
 * Writes each report row to standard output on its own line, using the row's ToString form.
 */
using System;
using System.Collections.Generic;
using BK.Project.Linq2CSV.Interface;

namespace BK.Project.Linq2CSV
{
    public class ConsoleOutput : IOutput
    {
        public void DumpOutput(IEnumerable<object> rows)
        {
            foreach (object row in rows)
            {
                Console.WriteLine(row);
            }
        }
    }
}
