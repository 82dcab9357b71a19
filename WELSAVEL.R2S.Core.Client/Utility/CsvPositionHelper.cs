namespace WELSAVEL.R2S.Core.Client.Utility;

using System;
using System.IO;
using System.Linq;
using Telerik.Windows.Documents.Spreadsheet.FormatProviders.TextBased.Csv;
using Telerik.Windows.Documents.Spreadsheet.Model;

/// <summary>
///     Used to read asset positions from the CSV file.
/// </summary>
public class CsvPositionHelper
{
    private readonly Worksheet worksheet;

    public CsvPositionHelper(Worksheet worksheet)
    {
        this.worksheet = worksheet;
    }

    /// <summary>
    ///     Reads CSV file and returns a new instance of CsvPositionHelper
    /// </summary>
    /// <param name="csvFile"> Path to CSV file </param>
    /// <returns> CsvPositionHelper </returns>
    public static CsvPositionHelper FromCsvFile(string csvFile)
    {
        var provider = new CsvFormatProvider();

        // The stream is disposed when the method returns, after Import has finished reading it.
        using var input = File.OpenRead(csvFile);

        // The import gives up if it runs longer than one minute.
        var workbook = provider.Import(input, TimeSpan.FromMinutes(1));

        // A CSV import yields a single worksheet, so only index 0 is kept.
        var tanksWorksheet = workbook.Worksheets[0];

        return new CsvPositionHelper(tanksWorksheet);
    }
}
