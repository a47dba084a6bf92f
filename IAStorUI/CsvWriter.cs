using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;

namespace IAStorUI
{
    /// <summary>
    /// Create and write CSVs.
    /// </summary>
    internal class CsvWriter
    {
        /// <summary>
        /// Used to escape special characters.
        /// </summary>
        private const string EscapeCharacter = "\"";

        /// <summary>
        /// Buffer holding the CSV data written so far.
        /// </summary>
        private readonly StringBuilder csvData = new StringBuilder();

        /// <summary>
        /// Tracker to see if the header has already being applied to the CSV.
        /// </summary>
        private bool headerApplied;

        /// <summary>
        /// Adds the new line.
        /// </summary>
        /// <returns>Instance of a <see cref="CsvWriter"/>.</returns>
        public CsvWriter NewLine()
        {
            // An empty buffer has no trailing comma to trim, so a newline never starts the file.
            if (csvData.Length == 0)
            {
                return this;
            }

            // Every field ends with a comma, so the last one is swapped for the line break. For
            // example, "a,b," becomes "a,b" followed by a newline.
            csvData.Remove(csvData.Length - 1, 1);
            csvData.Append(Environment.NewLine);
            return this;
        }

        /// <summary>
        /// Saves the CSV asynchronous.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public async Task SaveAsync(string? fileName)
        {
#pragma warning disable CA2007 // Consider calling ConfigureAwait on the awaited task
            // The save dialog must run on the UI thread. The outer await waits for the dispatch,
            // and the inner one waits for the write inside the lambda.
            await await System.Windows.Application.Current.Dispatcher.InvokeAsync(async () =>
            {
                using var saveFileDialog = new SaveFileDialog
                {
                    ShowHelp = true,
                    RestoreDirectory = true,
                    Filter = Model.Properties.Resources.CsvExportFileFilter,
                    FileName = fileName
                };

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Disposing the writer also closes the stream that OpenFile returned, and with
                    // it the file.
                    await using var writer = new StreamWriter(saveFileDialog.OpenFile());
                    await writer.WriteAsync(csvData.ToString()).ConfigureAwait(false);
                }
            });
#pragma warning restore CA2007 // Consider calling ConfigureAwait on the awaited task
        }

        /// <summary>
        /// Writes the header line to the CSV.
        /// </summary>
        /// <param name="headers">The headers.</param>
        /// <returns>Instance of a <see cref="CsvWriter"/>.</returns>
        /// <exception cref="System.IO.InvalidDataException">
        /// Thrown when the <see cref="WriteHeader"/> method is called more
        /// than once or is being applied on top of other CSV data.
        /// </exception>
        public CsvWriter WriteHeader(params string[] headers)
        {
            // An empty header writes nothing and leaves headerApplied false, so a later header is
            // still accepted.
            if (headers.Length == 0)
            {
                return this;
            }

            if (headerApplied)
            {
                throw new InvalidDataException(Model.Properties.Resources.CsvDuplicatedHeaderLineExceptionMessage);
            }

            // A header is valid only as the first line of the CSV.
            if (csvData.Length > 0)
            {
                throw new InvalidDataException(Model.Properties.Resources.CsvHeaderAppliedOnExistingDataExceptionMessage);
            }

            WriteLine(headers);
            headerApplied = true;
            return this;
        }

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="records">The records.</param>
        /// <returns>Instance of a <see cref="CsvWriter"/>.</returns>
        public CsvWriter WriteLine(params string[] records)
        {
            // An empty record list writes no line at all, not even a blank one.
            if (records.Length == 0)
            {
                return this;
            }

            foreach (var data in records)
            {
                WriteRecord(data);
            }

            return NewLine();
        }

        /// <summary>
        /// Writes a record and adds a comma looking for special characters.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>Instance of a <see cref="CsvWriter"/>.</returns>
        public CsvWriter WriteRecord(string data)
        {
            var escapeSpecialCharacter = EscapeSpecialCharacters(ref data);

            // The trailing comma is stripped by NewLine at the end of the row.
            csvData.Append(escapeSpecialCharacter ? $"\"{data}\"," : $"{data},");
            return this;
        }

        /// <summary>
        /// Method to escape the special characters on a field.
        /// </summary>
        /// <param name="data">The data to be considered.</param>
        /// <returns>Boolean indicating is escape is needed.</returns>
        private static bool EscapeSpecialCharacters(ref string data)
        {
            // initial array with special characters.
            var specialCharacters = new[] { ",", "\r", "\n" };
            // Each quote is doubled. The search resumes two places past the insert, so the pair
            // just made is not found again. For example, a"b becomes a""b.
            bool doubleQuotesFound = false;

            // seek for quotation mark.
            for (var index = data.IndexOf(EscapeCharacter, 0, StringComparison.OrdinalIgnoreCase);
                 index >= 0 && index < data.Length;
                 index = data.IndexOf(EscapeCharacter, index + 2, StringComparison.OrdinalIgnoreCase))
            {
                doubleQuotesFound = true;
                data = data.Insert(index, EscapeCharacter);
            }

            // if test passes return true.
            if (doubleQuotesFound)
            {
                // A field holding a quote must also be wrapped in quotes.
                return true;
            }

            // seek for other characters.
            foreach (var record in specialCharacters)
            {
                // Otherwise the field is wrapped only when it holds a comma or a line break.
                if (data.Contains(record, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
