/*
 * Loads a CSV file into a profit analysis object, then prints four profit reports in turn through
 * a console writer, each under its own heading. The file is processed once, before any report is
 * requested. Any exception, whether the library's own or another, ends the reporting, and its
 * message is printed. The program then waits for Enter.
 */
using BK.Project.Linq2CSV;
using BK.Project.Linq2CSV.Interface;
using log4net.Config;
using System;
using System.Collections.Generic;

namespace SampleForLinq2CSV
{
    /// <summary>
    /// The report methods return untyped rows, so any row shape can be passed to
    /// IOutput.DumpOutput.
    /// </summary>
    public interface IProfitAnalysisFeature
    {
        void ProcessFile(string filePath);
        IEnumerable<object> GetNetProfitByRegionUSD();
        IEnumerable<object> GetGrossProfitByCountryUSD();
        IEnumerable<object> GetMostProfitableRegionBeforeTaxUSD();
        IEnumerable<object> GetMostProfitableRegionAfterTaxUSD();
    }

    class SampleForLinq2CSV
    {
        static void Main()
        {
            // With no arguments, log4net reads its settings from the application's configuration
            // file, so logging is ready before the analysis runs.
            XmlConfigurator.Configure();

            try
            {
                IProfitAnalysisFeature profitAnalysis = new ProfitAnalysisFeature();
                IOutput output = new ConsoleOutput();

                // A relative path, resolved against the current working directory.
                profitAnalysis.ProcessFile("TestData.csv");

                Console.WriteLine("### Total Net Profit (Tax deducted) by Region in USD ###");
                var netProfitReport = profitAnalysis.GetNetProfitByRegionUSD();
                output.DumpOutput(netProfitReport);
         
                Console.WriteLine("### Gross Profit Total by Country in USD ###");
                var grossProfitReport = profitAnalysis.GetGrossProfitByCountryUSD();
                output.DumpOutput(grossProfitReport);

                Console.WriteLine("### Most profitable Region before Tax in USD ###");
                var profitBeforeTaxReport = profitAnalysis.GetMostProfitableRegionBeforeTaxUSD();
                output.DumpOutput(profitBeforeTaxReport);

                Console.WriteLine("### Most profitable Region after Tax in USD ###");
                var profitAfterTaxReport = profitAnalysis.GetMostProfitableRegionAfterTaxUSD();
                output.DumpOutput(profitAfterTaxReport);
            }
            catch (Linq2CSVException ex)
            {
                // This catch must come before the general catch below, because C# requires the
                // more specific catch first.
                Console.WriteLine("Exception: {0}", ex.Message);
                Console.WriteLine("Check log file for more technical details");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception: {0}", ex.Message);
                Console.WriteLine("Check log file for more technical details");
            }

            // Keeps the console window open after the reports or an error.
            Console.WriteLine("Press Enter key to exit..");
            Console.ReadLine();
        }
    }
}
