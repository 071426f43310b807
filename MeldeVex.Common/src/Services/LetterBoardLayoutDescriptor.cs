/*
 * Holds a computed board layout made of one Row per board line, each with its letters and the
 * number of empty tiles before them. LeadingWidth counts the tiles up to the end of the letters,
 * or 0 for a row without letters.
 */
using MeldeVex.Common.Extensions;

namespace MeldeVex.Common.Services
{
    public class LetterBoardLayoutDescriptor
    {
        public LetterBoardLayoutDescriptor(int rows)
        {
            Rows = new Row[rows];
            for (int i = 0; i < rows; i++)
            {
                Rows[i] = new Row();
            }
        }

        public readonly Row[] Rows;

        public class Row
        {
            public Row()
            {
                Letters = string.Empty;
                EmptyTilePrefix = 0;
            }

            public string Letters { get; set; }
            
            public int EmptyTilePrefix { get; set; }

            public int LeadingWidth
            {
                get
                {
                    return Letters.NullOrEmpty() ? 0 : Letters.Length + EmptyTilePrefix;
                }
            }
        }
    }
}
