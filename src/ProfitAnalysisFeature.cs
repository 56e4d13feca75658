/*
 * Loads exchange rates and a CSV of profit rows, then tags each row with the conversion factor for
 * its currency. It then answers grouped profit queries in USD. ProcessFile must run first, because
 * it fills the shared dataToOperate array that every query reads through dynamic property access
 * on column names. The query methods return deferred LINQ sequences, so rows are grouped and
 * summed when the caller enumerates them, except where Max forces enumeration inside the method.
 * The most-profitable-after-tax answer is built on the per-region net profit query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BK.Project.Linq2CSV;
using BK.Project.Linq2CSV.Interface;
using System.Reflection;
using log4net;

namespace SampleForLinq2CSV
{
    public class ProfitAnalysisFeature : IProfitAnalysisFeature
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private string exchangeRateFile;
        private ILinq2CSVInput Linq2CSVInput;
        private ILinq2CSVDictionaryInput<string, decimal> Linq2CSVDictionaryInput;
        /// <summary>
        /// Set by ProcessFile and read by every query; calling ProcessFile again replaces it.
        /// </summary>
        private DynamicData[] dataToOperate;
        private const string EXCHANGE_RATE_FILE = "ExchangeRate.csv";
        private const string CONV_FACTOR = "conversion_factor";
        private const string CURRENCY = "currency";

        public ProfitAnalysisFeature()
        {
            exchangeRateFile = EXCHANGE_RATE_FILE;
            log.InfoFormat("Exchange Rate File Used: {0}", exchangeRateFile);
            Linq2CSVDictionaryInput = new Linq2CSVDictionaryInput<string, decimal>();
            Linq2CSVInput = new Linq2CSVInput();
        }

        public void ProcessFile(string filePath)
        {
            log.Debug("Process File started");
            try
            {   
                // Rates are loaded before the rows so that the loop below can give each row its
                // factor.
                Linq2CSVDictionaryInput.ReadFileAsDictionary(exchangeRateFile);
                Linq2CSVInput.ReadFileAsObject(filePath);
                dataToOperate = Linq2CSVInput.GetFileContentAsObjects();

                //This is to add conversion factor to the Dynamic object
                foreach(DynamicData data in dataToOperate)
                {
                    // Stores the rate under the name conversion_factor, which the queries read
                    // back as a dynamic member, so CONV_FACTOR and those member names must stay
                    // equal.
                    data.AddProperty(CONV_FACTOR, Linq2CSVDictionaryInput.GetValue(data.GetPropertyValue(CURRENCY) as string));
                }
                log.Debug("Process File complete");
            }
            catch(Exception e)
            {
                // Any failure in this block, including one while reading the input file, is
                // reported with the dictionary-reading error code.
                throw new Linq2CSVException("Exception processing Input file", ErrorCode.ExcepReadingDictionary, e);
            }
        }
 
        public IEnumerable<object> GetNetProfitByRegionUSD()
        {
            log.Debug("GetNetProfitByRegionUSD Begin");
            IEnumerable<object> result;
            try
            {
                // The try only covers building this deferred query; errors raised inside the
                // lambdas surface when the caller enumerates the result, outside this handler.
                result = dataToOperate.GroupBy(data => ((dynamic)data).region).
                Select(profitByRegion => new
                {
                    Region = profitByRegion.Key,
                    NetProfitUSD = profitByRegion.Sum(dataItem =>
                    {
                        decimal netProfit = 0.0m;
                        decimal taxAmount = 0.0m;
                        // Tax applies only to a positive gross profit; a loss is converted in
                        // full. Example: gross 1000, tax_rate 20 and factor 1.1 give tax 200, net
                        // 800 and 880 USD; gross -500 stays -500 before conversion.
                        if (((dynamic)dataItem).gross_profit > 0)
                        {
                            // tax_rate is a percentage, hence the division by 100.
                            taxAmount = (decimal)(((dynamic)dataItem).gross_profit * (((dynamic)dataItem).tax_rate / 100.0m));
                        }
                        netProfit = (decimal)(((dynamic)dataItem).gross_profit - taxAmount);
                        // The dynamic product is cast to decimal so that Sum picks its decimal
                        // overload.
                        return (decimal)(netProfit * ((dynamic)dataItem).conversion_factor);
                    })
                });
            }
            catch(Exception e)
            {
                throw new Linq2CSVException("Exception querying data", ErrorCode.ExcepQueryingMap, e);
            }
            
            log.Debug("GetNetProfitByRegionUSD Complete");
            return result;
        }

        public IEnumerable<object> GetGrossProfitByCountryUSD()
        {
            log.Debug("GetGrossProfitByCountryUSD Begin");
            IEnumerable<object> result;
            try
            {
                result = dataToOperate.GroupBy(data => ((dynamic)data).country).
                Select(profitByCountry => new
                {
                    Country = profitByCountry.Key,
                    GrossProfitUSD = profitByCountry.Sum(item => (decimal)(((dynamic)item).gross_profit * ((dynamic)item).conversion_factor))
                });
            }
            catch(Exception e)
            {
                throw new Linq2CSVException("Exception querying data", ErrorCode.ExcepQueryingMap, e);
            }
            log.Debug("GetGrossProfitByCountryUSD Complete");
            return result;
        }

        public IEnumerable<object> GetMostProfitableRegionBeforeTaxUSD()
        {
            log.Debug("GetMostProfitableRegionBeforeTaxUSD Begin");
            IEnumerable<object> result;
            try
            {
                var groupByRegion = dataToOperate.GroupBy(data => ((dynamic)data).region).
                    Select(profitByRegion => new
                    {
                        Region = profitByRegion.Key,
                        MaxGrossProfit = profitByRegion.Sum(item => (decimal)(((dynamic)item).gross_profit * ((dynamic)item).conversion_factor))
                    });
                // Max enumerates the groups here, inside the try; with no rows it throws
                // InvalidOperationException, which is wrapped below.
                var topGrossProfit = groupByRegion.Max(rowPerRegion => rowPerRegion.MaxGrossProfit);
                // Using >= keeps every region tied for the top, so more than one row can come
                // back; the groups are recomputed when the caller enumerates.
                result = groupByRegion.Where(grossProfit => grossProfit.MaxGrossProfit >= topGrossProfit);
            }
            catch(Exception e)
            {
                throw new Linq2CSVException("Exception querying data", ErrorCode.ExcepQueryingMap, e);
            }
            log.Debug("GetMostProfitableRegionBeforeTaxUSD Complete");
            return result;
        }

        public IEnumerable<object> GetMostProfitableRegionAfterTaxUSD()
        {
            log.Debug("GetMostProfitableRegionAfterTaxUSD Begin");
            IEnumerable<object> result;
            try
            {
                var groupByRegion = GetNetProfitByRegionUSD();
                // Results are anonymous objects behind IEnumerable<object>, so NetProfitUSD can
                // only be reached through dynamic.
                var topNetProfit = groupByRegion.Max(rowPerRegion => ((dynamic)rowPerRegion).NetProfitUSD);
                result = groupByRegion.Where(netProfit => ((dynamic)netProfit).NetProfitUSD >= topNetProfit);
            }
            catch(Exception e)
            {
                throw new Linq2CSVException("Exception querying data", ErrorCode.ExcepQueryingMap, e);
            }
            log.Debug("GetMostProfitableRegionAfterTaxUSD Complete");
            return result;
        }
    }
}
