/*
 * Holds grid data for puzzle generation. PuzzleSquare stores a cell's letter and which word
 * directions have placed it, and CSize is a pair of long coordinates.
 */
namespace WDGenerator
{
    public class PuzzleSquare
    {
        public bool m_bKeepClear = false;
        public bool m_bGoodVertical = false;
        public bool m_bGoodHorizontal = false;
        public char m_Letter;

        public PuzzleSquare()
        {
        }

        /// <summary>
        /// Across sets the horizontal flag and every other direction sets the vertical one. Flags
        /// are never cleared, so a crossing cell ends up with both.
        /// </summary>
        public void SetLetter(char letter, _Direction direction)
        {
            m_Letter = letter;
            if (direction == _Direction.Direction_Across)
            {
                m_bGoodHorizontal = true;
            }
            else
            {
                m_bGoodVertical = true;
            }
        }

    }


    public class CSize
    {
        public long cx;
        public long cy;

        public CSize(long x = 0, long y = 0)
        {
            SetSize(x, y);
        }

        // Set the point
        public void SetPoint(long x, long y)
        {
            SetSize(x, y);
        }

        // Set the size
        public void SetSize(long x, long y)
        {
            cx = x;
            cy = y;
        }


    }
}
