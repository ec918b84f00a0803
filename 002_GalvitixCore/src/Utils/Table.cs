/*
 * Renders a text table with an optional name row, an optional header row and data rows, drawn with
 * configurable corner, vertical and horizontal characters. ToString first measures each column as
 * the longest ToString text among its header and cells. It widens the last column if the name
 * would not fit, then builds each line with the private helpers. All helpers take the same width
 * list, so borders line up. A row may have fewer cells than there are columns; the missing cells
 * are padded with spaces.
 */
using System.Collections.Generic;
using System.Text;

namespace Galvitix.Core.Utils
{
    class Table
    {
        private const char CORNER_CHAR = '+';
        private const char VERTICAL_CHAR = '|';
        private const char HORIZONTAL_CHAR = '-';

        private readonly char m_cornerChar;
        private readonly char m_verticalChar;
        private readonly char m_horizontalChar;

        #region Properties

        public string Name
        {
            get; set;
        }

        public List<object> ColumnHeaders
        {
            get; set;
        }

        public List<List<object>> Rows
        {
            get; set;
        }

        #endregion // Properties

        #region Constructors

        public Table() : this(CORNER_CHAR, VERTICAL_CHAR, HORIZONTAL_CHAR)
        {
        }

        /// <summary>
        /// Lists start empty so ToString works before anything is added.
        /// </summary>
        public Table(char cornerChar, char verticalChar, char horizontalChar)
        {
            // init props
            Name = null;
            ColumnHeaders = new List<object>();
            Rows = new List<List<object>>();

            // init fields
            m_cornerChar = cornerChar;
            m_verticalChar = verticalChar;
            m_horizontalChar = horizontalChar;
        }

        #endregion // Constructors

        #region Methods

        public override string ToString()
        {
            // get column widths
            List<int> columnWidths = new List<int>();
            for (int i = 0; i < ColumnHeaders.Count; ++i)
            {
                if (columnWidths.Count < i + 1)
                {
                    columnWidths.Add(ColumnHeaders[i].ToString().Length);
                }
                else if (columnWidths[i] < ColumnHeaders[i].ToString().Length)
                {
                    columnWidths[i] = ColumnHeaders[i].ToString().Length;
                }
            }
            // A row longer than the headers adds columns. Header lengths 4 and 2 with a row of
            // "abcdef", "x", "yz" give widths 6, 2, 2.
            foreach (List<object> row in Rows)
            {
                for (int i = 0; i < row.Count; ++i)
                {
                    if (columnWidths.Count < i + 1)
                    {
                        columnWidths.Add(row[i].ToString().Length);
                    }
                    else if (columnWidths[i] < row[i].ToString().Length)
                    {
                        columnWidths[i] = row[i].ToString().Length;
                    }
                }
            }

            // widen the last column so the name row fits inside the border
            if (Name != null)
            {
                // With a name but no columns, a zero-width column is added so there is a column to
                // widen.
                if (columnWidths.Count == 0)
                {
                    columnWidths.Add(0);
                }
                // Starts at count minus one to include the inner borders the name spans. For
                // widths 2 and 4 the span is 7, so the 9-character name "Quarterly" adds 2 to the
                // last column, making it 6.
                int spannedWidth = columnWidths.Count - 1;
                foreach (int columnWidth in columnWidths)
                {
                    spannedWidth += columnWidth;
                }
                if (spannedWidth < Name.Length)
                {
                    columnWidths[columnWidths.Count - 1] += Name.Length - spannedWidth;
                }
            }

            // print table
            StringBuilder table = new StringBuilder();
            string separatorString = GetSeparatorString(columnWidths);
            // table name
            if (Name != null)
            {
                // The top border has corners only at its ends, so the name row reads as one cell
                // across all columns.
                table.Append(GetBlankSeparatorString(columnWidths));
                table.AppendLine();
                int tableNameLength = 0;
                foreach (int columnWidth in columnWidths)
                {
                    tableNameLength += columnWidth;
                }
                // Add one for each inner border the name row spans. For widths 3 and 5 the name
                // field is 3 + 5 + 1 = 9 characters wide. The last column was widened above so the
                // name always fits.
                tableNameLength += columnWidths.Count - 1;
                table.Append(GetCenteredRowString(new List<object>() { Name }, new List<int>() { tableNameLength }));
                table.AppendLine();
                table.Append(separatorString);
                table.AppendLine();
            }
            // column headers
            if (ColumnHeaders.Count > 0)
            {
                // Headers are centered, while data rows use GetRowString and are left-aligned.
                table.Append(GetCenteredRowString(ColumnHeaders, columnWidths));
                table.AppendLine();
            }
            // Each row is preceded by a separator, and one final separator closes the table
            // without a trailing newline.
            foreach (List<object> row in Rows)
            {
                table.Append(separatorString);
                table.AppendLine();
                table.Append(GetRowString(row, columnWidths));
                table.AppendLine();
            }
            table.Append(separatorString);
            // return
            return table.ToString();
        }

        /// <summary>
        /// Same length as GetSeparatorString, but inner corner positions get the horizontal
        /// character. Widths 2 and 3 give +------+ rather than +--+---+.
        /// </summary>
        private string GetBlankSeparatorString(IList<int> columnWidths)
        {
            StringBuilder separatorString = new StringBuilder();
            for (int i = 0; i < columnWidths.Count; ++i)
            {
                if (i == 0)
                {
                    separatorString.Append(m_cornerChar);
                }
                else
                {
                    separatorString.Append(m_horizontalChar);
                }
                separatorString.Append(StringUtil.ConvertToChar(columnWidths[i], m_horizontalChar));
            }
            separatorString.Append(m_cornerChar);
            return separatorString.ToString();
        }

        private string GetSeparatorString(IList<int> columnWidths)
        {
            StringBuilder separatorString = new StringBuilder();
            for (int i = 0; i < columnWidths.Count; ++i)
            {
                separatorString.Append(m_cornerChar);
                separatorString.Append(StringUtil.ConvertToChar(columnWidths[i], m_horizontalChar));
            }
            separatorString.Append(m_cornerChar);
            return separatorString.ToString();
        }

        /// <summary>
        /// Splits the spare width in half and puts the odd extra space on the right. For width 7
        /// and text abcd, the output is one space, the text, then two spaces.
        /// </summary>
        private string GetCenteredRowString(IList<object> row, IList<int> columnWidths)
        {
            StringBuilder rowString = new StringBuilder();
            for (int i = 0; i < columnWidths.Count; ++i)
            {
                rowString.Append(m_verticalChar);
                if (row.Count < i + 1)
                {
                    rowString.Append(StringUtil.ConvertToSpaces(columnWidths[i]));
                }
                else
                {
                    // divide diff remainder by 2 to find the number of spaces
                    // to put on each side to straighten out numbers
                    int remainder;
                    // This is negative only if the text is wider than the width, which the width
                    // pass in ToString prevents for headers and the name row.
                    int diffRemainder = System.Math.DivRem(columnWidths[i] - row[i].ToString().Length, 2, out remainder);
                    rowString.Append(StringUtil.ConvertToSpaces(diffRemainder));
                    rowString.Append(row[i]);
                    // The remainder goes to the right side, so the row keeps the full column
                    // width.
                    if (remainder > 0)
                    {
                        ++diffRemainder;
                    }
                    rowString.Append(StringUtil.ConvertToSpaces(diffRemainder));
                }
            }
            rowString.Append(m_verticalChar);
            return rowString.ToString();
        }

        /// <summary>
        /// Left-aligns each cell and pads on the right. A cell wider than its column cannot occur,
        /// because ToString sizes every column to its longest cell.
        /// </summary>
        private string GetRowString(IList<object> row, IList<int> columnWidths)
        {
            StringBuilder rowString = new StringBuilder();
            for (int i = 0; i < columnWidths.Count; ++i)
            {
                rowString.Append(m_verticalChar);
                if (row.Count < i + 1)
                {
                    rowString.Append(StringUtil.ConvertToSpaces(columnWidths[i]));
                }
                else
                {
                    rowString.Append(row[i]);
                    rowString.Append(StringUtil.ConvertToSpaces(columnWidths[i] - row[i].ToString().Length));
                }
            }
            rowString.Append(m_verticalChar);
            return rowString.ToString();
        }

        #endregion // Methods
    }
}
