/*
 * Checks the profit reports end to end, on the shipped CSV files and on small temporary files.
 * Load processes a file before any report is asked for. WriteData writes the expected header
 * followed by the given rows. Figures reads two properties of each result row by reflection into a
 * dictionary, so that a whole report can be compared with one Assert.Equal. Expected figures are
 * in USD after conversion by the shipped rates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BK.Project.Linq2CSV;
using log4net;
using log4net.Appender;
using log4net.Config;
using Xunit;

namespace SampleForLinq2CSV.Tests
{
    /// <summary>
    /// The reports on the shipped TestData.csv and ExchangeRate.csv, whose figures are worked out
    /// by hand, then the rules and errors that they rest on.
    /// </summary>
    public class ProfitAnalysisFeatureTests
    {
        private static ProfitAnalysisFeature Load(string filePath)
        {
            ProfitAnalysisFeature feature = new ProfitAnalysisFeature();
            feature.ProcessFile(filePath);
            return feature;
        }

        // A data file of the given rows; their currencies are looked up in the shipped rates.
        private static string WriteData(params string[] rows)
        {
            // Each call creates a new empty file, so tests never share data.
            string path = Path.GetTempFileName();
            // With no rows the file holds only the header.
            File.WriteAllLines(path, new[] { "region,country,currency,gross_profit,tax_rate" }.Concat(rows));
            return path;
        }

        private static Dictionary<object, decimal> Figures(IEnumerable<object> rows, string key, string figure)
        {
            // ToDictionary throws on a duplicate key, so each report must hold one row per key,
            // and the cast needs the figure to be a boxed decimal.
            return rows.ToDictionary(row => row.GetType().GetProperty(key).GetValue(row),
                row => (decimal)row.GetType().GetProperty(figure).GetValue(row));
        }

        [Fact]
        public void MainPrintsTheFourReports()
        {
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            // The newline lets any console read by the program return instead of blocking.
            Console.SetIn(new StringReader(Environment.NewLine));

            // Invoking with no arguments fits an entry point that takes no parameters.
            typeof(ProfitAnalysisFeature).Assembly.EntryPoint.Invoke(null, null);

            string printed = output.ToString();
            Assert.Contains("### Total Net Profit (Tax deducted) by Region in USD ###", printed);
            Assert.Contains("### Gross Profit Total by Country in USD ###", printed);
            Assert.Contains("### Most profitable Region before Tax in USD ###", printed);
            Assert.Contains("### Most profitable Region after Tax in USD ###", printed);
            // Germany's 500 at rate 1.1 gives the decimal 550.0, which keeps the rate's scale when
            // printed.
            Assert.Contains("{ Country = Germany, GrossProfitUSD = 550.0 }", printed);
            Assert.DoesNotContain("Exception", printed);
        }

        /// <summary>
        /// 800 × 0.8 × 1.25 = 800, 500 × 0.75 × 1.1 = 412.5, and -200 × 1.1 = -220, summing to
        /// 992.5.
        /// </summary>
        [Fact]
        public void NetProfitByRegionTaxesOnlyPositiveGrossProfit()
        {
            // EMEA: (800 - 20%) * 1.25 + (500 - 25%) * 1.1 + the untaxed loss -200 * 1.1.
            Assert.Equal(new Dictionary<object, decimal> { ["EMEA"] = 992.5m, ["APAC"] = 924m, ["AMER"] = 855m },
                Figures(Load("TestData.csv").GetNetProfitByRegionUSD(), "Region", "NetProfitUSD"));
        }

        [Fact]
        public void GrossProfitByCountry()
        {
            // UK's 800 at 1.25 gives 1000, and France's loss of -200 at 1.1 stays negative as
            // -220.
            Assert.Equal(new Dictionary<object, decimal>
                {
                    ["UK"] = 1000m, ["Germany"] = 550m, ["France"] = -220m, ["Japan"] = 840m,
                    ["India"] = 600m, ["USA"] = 800m, ["Canada"] = 300m
                },
                Figures(Load("TestData.csv").GetGrossProfitByCountryUSD(), "Country", "GrossProfitUSD"));
        }

        [Fact]
        public void MostProfitableRegionBeforeTax()
        {
            // APAC has 840 + 600 = 1440, ahead of EMEA's 1000 + 550 - 220 = 1330 and AMER's 800 +
            // 300 = 1100.
            Assert.Equal(new Dictionary<object, decimal> { ["APAC"] = 1440m },
                Figures(Load("TestData.csv").GetMostProfitableRegionBeforeTaxUSD(), "Region", "MaxGrossProfit"));
        }

        [Fact]
        public void MostProfitableRegionAfterTax()
        {
            // After tax EMEA's 992.5 beats APAC's 924, so the winner differs from the before-tax
            // report.
            Assert.Equal(new Dictionary<object, decimal> { ["EMEA"] = 992.5m },
                Figures(Load("TestData.csv").GetMostProfitableRegionAfterTaxUSD(), "Region", "NetProfitUSD"));
        }

        [Fact]
        public void TiesKeepEveryTopRegion()
        {
            // EMEA and APAC both have 100, or 90 after the 10% tax, while AMER has 50, so both top
            // regions must come back.
            ProfitAnalysisFeature feature = Load(WriteData("EMEA,UK,USD,100,10", "APAC,Japan,USD,100,10", "AMER,USA,USD,50,10"));

            Assert.Equal(new Dictionary<object, decimal> { ["EMEA"] = 100m, ["APAC"] = 100m },
                Figures(feature.GetMostProfitableRegionBeforeTaxUSD(), "Region", "MaxGrossProfit"));
            Assert.Equal(new Dictionary<object, decimal> { ["EMEA"] = 90m, ["APAC"] = 90m },
                Figures(feature.GetMostProfitableRegionAfterTaxUSD(), "Region", "NetProfitUSD"));
        }

        [Fact]
        public void UnknownCurrencyFailsProcessFileAndIsLogged()
        {
            MemoryAppender appender = new MemoryAppender();
            // This captures the log events that Linq2CSVException writes when it is constructed.
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(Linq2CSVException).Assembly), appender);

            // An unknown currency code is expected to fail during ProcessFile, with the
            // KeyNotFoundException from the rate lookup logged as the inner error.
            Linq2CSVException error = Assert.Throws<Linq2CSVException>(() => Load(WriteData("EMEA,UK,XXX,100,10")));

            Assert.Equal(ErrorCode.ExcepReadingDictionary, error.ErrorCode);
            Assert.Contains(appender.GetEvents(), logged => logged.Level == log4net.Core.Level.Error && logged.ExceptionObject is KeyNotFoundException);
        }

        [Fact]
        public void NoDataRowsFailsTheBeforeTaxReport()
        {
            // A header-only file loads without error; the failure is expected only when the
            // before-tax report is asked for.
            ProfitAnalysisFeature feature = Load(WriteData());

            Linq2CSVException error = Assert.Throws<Linq2CSVException>(() => feature.GetMostProfitableRegionBeforeTaxUSD());
            Assert.Equal(ErrorCode.ExcepQueryingMap, error.ErrorCode);
        }
    }
}
