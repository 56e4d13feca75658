using System;
using System.Collections.Generic;
using System.Linq;

namespace BK.Project.Linq2CSV
{
    public static class Linq2CSVExtensions
    {
        public static decimal SumOfDecimals<TSource>(this IEnumerable<TSource> source, Func<TSource, decimal> selector)
        {
            return source.Sum(selector);
        }
    }
}
