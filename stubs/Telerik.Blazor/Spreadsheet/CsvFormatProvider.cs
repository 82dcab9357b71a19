// Stand-in for Telerik Document Processing (which the Telerik UI for Blazor package brings along): reading a CSV file into a workbook.
using System.Text;
using Telerik.Windows.Documents.Spreadsheet.Model;

namespace Telerik.Windows.Documents.Spreadsheet.Model
{
    public class Workbook
    {
        public List<Worksheet> Worksheets { get; } = new();
    }

    public class Worksheet
    {
        internal List<List<string>> Rows { get; } = new();
    }
}

namespace Telerik.Windows.Documents.Spreadsheet.FormatProviders.TextBased.Csv
{
    public class CsvFormatProvider
    {
        /// <summary>One worksheet holding the comma-separated cells of each line; quoted cells may hold commas, quotes ("") and line breaks.</summary>
        public Workbook Import(Stream input, TimeSpan? timeout)
        {
            // The timeout argument is ignored in this stub, whereas Telerik's import is cancelled
            // once it runs past the given timeout.
            var worksheet = new Worksheet();
            var text = new StreamReader(input, Encoding.UTF8).ReadToEnd();
            var row = new List<string>();
            var cell = new StringBuilder();
            var quoted = false;
            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (quoted)
                {
                    if (c != '"') cell.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') cell.Append(text[++i]);
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ',') EndCell();
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    EndRow();
                }
                else cell.Append(c);
            }
            if (cell.Length > 0 || row.Count > 0) EndRow();
            var workbook = new Workbook();
            workbook.Worksheets.Add(worksheet);
            return workbook;

            void EndCell()
            {
                row.Add(cell.ToString());
                cell.Clear();
            }

            void EndRow()
            {
                EndCell();
                worksheet.Rows.Add(row);
                row = new List<string>();
            }
        }
    }
}
