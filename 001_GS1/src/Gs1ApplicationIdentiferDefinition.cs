/*
 * Turns a format string such as "N2+X..20" into two numbers: the identifier's digit count and the
 * field's total length. A format containing ".." is marked variable-length. The extractor uses
 * these values to cut fields out of a barcode.
 */
using System.Data;

namespace GS1
{
    using System.Text.RegularExpressions;

    internal class Gs1ApplicationIdentiferDefinition
    {
        public string ApplicationIdentifier { get; }

        public string StrippedApplicationIdentifier
        {
            get
            {
                // Removing letters lets "310y" match barcodes on its digits "310".
                return Regex.Replace(ApplicationIdentifier, "[A-Za-z]", "");
            }
        }

        public int ApplicationIdentifierLength { get; }

        public string Description { get; }

        public string Format { get; }

        public int Length
        {
            get { return MaxLength; }
        }

        public bool IsVariableLength { get; } = false;

        public int MaxLength { get; } = 0;

        public Gs1ApplicationIdentiferDefinition(string ai, string description, string format)
        {
            ApplicationIdentifier = ai;
            Description = description;
            Format = format;

            if (Format.Contains(".."))
            {
                IsVariableLength = true;
            }

            var formatNumericPart = format.ToLower();

            // The text before the first "+" gives the identifier length, so "n4" gives 4. A format
            // without "+" makes IndexOf return -1, and Substring then throws.
            var fieldText = formatNumericPart.Substring(0, formatNumericPart.IndexOf("+")).Replace("n", "");
            ApplicationIdentifierLength = System.Convert.ToInt32(fieldText);

            formatNumericPart = formatNumericPart.Replace("an", "");
            formatNumericPart = formatNumericPart.Replace("n", "");
            formatNumericPart = formatNumericPart.Replace("x", "");
            formatNumericPart = formatNumericPart.Replace("..", "");
            formatNumericPart = formatNumericPart.Replace("y", "");

            // What remains is a sum of numbers, so "n4+n3+n..15" becomes "4+3+15" and evaluates to
            // 22.
            MaxLength = Evaluate(formatNumericPart);
        }

        private int Evaluate(string expression)
        {
            DataTable table = new DataTable();
            // A computed DataTable column does the arithmetic, and its string result is parsed
            // back to int.
            table.Columns.Add("expression", typeof(string), expression);
            DataRow row = table.NewRow();
            table.Rows.Add(row);
            return int.Parse((string) row["expression"]);
        }
    }
}
