/*
 * Content formats: Json is 0 and Csv is 1.
 */
namespace Eclipse.Logbook.Enumerations
{
    public enum LogbookContentTypes
    {
        Json
        ,Csv
    }
}
