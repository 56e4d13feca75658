/*
 * Codes that tell a reader failure from a query failure.
 */
namespace BK.Project.Linq2CSV
{
    public enum ErrorCode
    {
        ExcepReadingDictionary,
        ExcepQueryingMap
    }
}
