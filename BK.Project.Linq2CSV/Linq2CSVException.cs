using System;
using System.Reflection;
using log4net;

namespace BK.Project.Linq2CSV
{
    /// <summary>
    /// A failure to read or query CSV data. The message and the inner exception go to the log when
    /// it is made, since the console shows only the message.
    /// </summary>
    public class Linq2CSVException : Exception
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public Linq2CSVException(string message, ErrorCode errorCode, Exception innerException)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
            log.Error(string.Format("{0} ({1})", message, errorCode), innerException);
        }

        public ErrorCode ErrorCode { get; private set; }
    }
}
