/*
 * Renders rows of strings as a fixed-width text table, with the title line first and rows[0]
 * treated as a header set off by separator lines. A first pass finds the widest cell in each
 * column. A second pass writes each cell after a pipe, padded with spaces to that width. A null
 * row becomes a separator line, and the table ends with a closing separator.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Galvitix.Core.Utils
{
    static class TableUtil
    {
        public static string CreateSimpleTable(string tableName, List<string[]> rows)
        {
            // Both a null list and an empty list return null, not an empty table.
            if (rows == null || rows.Count == 0)
            {
                return null;
            }

            // The first row sets the column count, so extra cells in longer rows are ignored. A
            // null first row throws here.
            int columnsCount = rows[0].Length;
            int[] columnsMaxWidth = new int[columnsCount];

            StringBuilder table = new StringBuilder(tableName);
            table.Append(Environment.NewLine);

            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i] == null)
                {
                    continue;
                }

                for (int j = 0; j < columnsCount && j < rows[i].Length; j++)
                {
                    if (rows[i][j].Length > columnsMaxWidth[j])
                    {
                        columnsMaxWidth[j] = rows[i][j].Length;
                    }
                }
            }

            for (int i = 0; i < rows.Count; i++)
            {
                // Puts the top border above the header row.
                if (i == 0)
                {
                    table.Append(GetSeparator(columnsCount, columnsMaxWidth));
                }

                if (rows[i] == null)
                {
                    table.Append(GetSeparator(columnsCount, columnsMaxWidth));
                    continue;
                }

                for (int j = 0; j < columnsCount; j++)
                {
                    // A row shorter than the header gets blank cells padded to the full column
                    // width.
                    if (j >= rows[i].Length)
                    {
                        table.Append("|");
                        table.Append(string.Empty);
                        table.Append(StringUtil.ConvertToSpaces(columnsMaxWidth[j]));
                        continue;
                    }

                    table.Append("|");
                    table.Append(rows[i][j]);
                    // The padding equals the column width minus the cell length, so a width of 5
                    // and the cell "ab" get padding of size 3.
                    table.Append(StringUtil.ConvertToSpaces(columnsMaxWidth[j] - rows[i][j].Length));
                }
                table.Append("|");
                table.Append(Environment.NewLine);

                // Puts the separator between the header and the body rows.
                if (i == 0)
                {
                    table.Append(GetSeparator(columnsCount, columnsMaxWidth));
                }
            }

            table.Append(GetSeparator(columnsCount, columnsMaxWidth));

            return table.ToString();
        }

        /// <summary>
        /// Builds a border line with a plus at every column boundary and the column's width of
        /// dashes from ConvertToChar between them, ending in a newline.
        /// </summary>
        private static string GetSeparator(int columnsCount, int[] columnsMaxWidth)
        {
            StringBuilder seperator = new StringBuilder();

            for (int i = 0; i < columnsCount; i++)
            {
                seperator.Append("+");
                seperator.Append(StringUtil.ConvertToChar(columnsMaxWidth[i], "-"));
            }
            seperator.Append("+");
            seperator.Append(Environment.NewLine);

            return seperator.ToString();
        }
    }
}
