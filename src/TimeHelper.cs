using System;
using System.Globalization;

public static class TimeHelper
{
    /// <summary>
    /// The round-trip ("o") format, e.g. 2024-05-01T13:45:00.0000000+02:00, which DateTime.Parse
    /// reads back to the same moment.
    /// </summary>
    public static string ParseableFormatDateTime(DateTime dateTime)
    {
        return dateTime.ToString("o", CultureInfo.InvariantCulture);
    }
}
