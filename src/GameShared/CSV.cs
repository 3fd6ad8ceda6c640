/*
 * Turns CSV text into rows in one pass. A flag tracks whether the scanner is inside quotes, and
 * commas and line breaks end cells or rows only outside quotes.
 */
using System.Collections.Generic;
using System.Text;

namespace BT.GameShared
{
    public static class CSV
    {
        /// <summary>
        /// Splits CSV text into rows of cells. Quoted cells may hold commas, line breaks and doubled
        /// quotes; empty lines are skipped.
        /// </summary>
        public static List<List<string>> Parse(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var cell = new StringBuilder();
            bool quoted = false;

            // Running one step past the end with a '\n' flushes the last row when the text has no
            // final line break.
            for (int i = 0; i <= text.Length; i++)
            {
                char c = i < text.Length ? text[i] : '\n';
                if (quoted)
                {
                    if (c != '"')
                    {
                        cell.Append(c);
                    }
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        // A doubled quote inside quotes stands for one quote, so one is kept and
                        // the second skipped: "a""b" gives a"b.
                        cell.Append(c);
                        i++;
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else if (c == '"')
                {
                    // A quote outside quotes starts quoted mode and is not kept, even in the
                    // middle of a cell.
                    quoted = true;
                }
                else if (c == ',')
                {
                    row.Add(cell.ToString());
                    cell.Clear();
                }
                else if (c == '\r' || c == '\n')
                {
                    // "\r\n" counts as one break, so Windows line endings add no empty rows.
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }
                    row.Add(cell.ToString());
                    cell.Clear();
                    // A row of one empty cell is an empty line and is dropped; a line holding just
                    // "," gives two empty cells and is kept.
                    if (row.Count > 1 || row[0].Length > 0)
                    {
                        rows.Add(row);
                    }
                    row = new List<string>();
                }
                else
                {
                    cell.Append(c);
                }
            }
            return rows;
        }
    }
}
