/*
 * Builds a crossword-style grid from a word list by random trial. The constructor sizes a grid
 * with a one-cell empty border and calls Generate, which runs 1000 attempts. Each attempt shuffles
 * the words, puts the first in the middle, then PlaceWords tries the remaining words at shuffled
 * cells. PlaceWord accepts a word only if it crosses an existing letter and each perpendicular run
 * it forms appears inside another unplaced word. _doGeneratePuzzle keeps the best validated
 * attempt within the word-count limits, then crops to the letters' bounding box and makes word
 * coordinates relative to it for PopulateLevelData.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WDGenerator
{
    public class WDPuzzleGenerator
	{
		/// <summary>
		/// Pixel size of each cell drawn by Draw.
		/// </summary>
		const	int		SQUARE_SIZE	= 26;

		/// <summary>
		/// m_Puzzle is the attempt being built; m_BestPuzzle refers to the grid of the best
		/// accepted attempt.
		/// </summary>
		PuzzleSquare[,]		m_Puzzle;
		PuzzleSquare[,]		m_BestPuzzle;

		public CSize StartPoint;
		public CSize GridSize;

		int					m_BestLeftOver;
		/// <summary>
		/// Candidate cells, sized to every cell including the border; PlaceWords refills and
		/// shuffles them each attempt.
		/// </summary>
		CSize[]				m_TestPoints;

		public List<string>	m_WordList;

		private	List<string>	m_RandomWordList;

        /// <summary>
        /// Words placed in the current attempt with their start cells and direction, appended by
        /// SimplePlaceWord.
        /// </summary>
        private List<Word> m_TempUsedWordsList;
        private List<Word> m_UsedWordsList;

		public int m_Width;
		public int m_Height;

        public int m_min_words;
        public int m_max_words;
        
        int			m_BestScore;
		int			m_CurrentScore;
		int			m_LastRow;
		int			m_LastCol;
		int			m_UsedWords;

		/// <summary>
		/// Each letter a new word shares with the grid adds 75, and a validated attempt adds 50
		/// once: two crossings give 200.
		/// </summary>
		int			m_WordScore		= 50;
		int			m_OverlapScore	= 75;

		public WDPuzzleGenerator( List<string> words, int width=12, int height=30, int min_words=0, int max_words=0 )
		{
			m_WordList	= words;
			// min_words is capped at one less than the list size; a value below 1 falls back to
			// Constants.min_words.
			if( min_words >= m_WordList.Count ) 
			{
				min_words = m_WordList.Count - 1;
			}
            m_min_words = (min_words < 1) ? Constants.min_words : min_words;
            m_max_words = max_words;
			// Two extra cells per axis form the empty border: width 12 gives m_Width 14, with
			// usable columns 1..12.
			m_Width		= width + 2;
            m_Height	= height + 2;
            Generate();
        }

		public void Generate()
		{
			// A max_words below 1 means no upper limit, and a limit below the minimum is raised to
			// it.
			m_max_words = (m_max_words < 1) ? 0 : m_max_words;
            if (m_max_words > 0 && m_max_words < m_min_words)
            {
                m_max_words = m_min_words;
            }
			m_BestScore 		= 0;
			m_BestLeftOver 		= 0;
			m_LastRow			= m_Height - 2;
			m_LastCol			= m_Width - 2;
			m_BestLeftOver		= 0;			
			m_BestScore			= 0;
		
			m_BestPuzzle		= new PuzzleSquare[m_Height,m_Width];
		
			m_TestPoints = new CSize[ m_Height * m_Width ];
	
			Initialize( ref m_Puzzle);
			Initialize( ref m_BestPuzzle);

			for (int i = 0; i < m_TestPoints.Length; i++ )
				m_TestPoints[i] = new CSize(0, 0);

			_doGeneratePuzzle();
        }
		
		public PuzzleSquare[,] PopulateLevelData( ref List<Word> words_used )
		{
			words_used = new List<Word>();
			foreach( Word word in m_UsedWordsList )
			{
				words_used.Add( word );
			}
			// The grid uses full bordered coordinates, while the returned words are relative to
			// StartPoint.
			return m_BestPuzzle;
		}

		void	Initialize( ref PuzzleSquare[,] puzzle )
		{
			puzzle = new PuzzleSquare[m_Height,m_Width];
			for (int i = 0; i < m_Height; i++)
			{
				for (int j = 0; j < m_Width; j++)
				{
					puzzle[i,j] = new PuzzleSquare();
				}
			}
		}
		
		int		Random( int Range)
		{
			// The float factor stays below 1, so this gives 0..Range-1: Random(2) yields 0 or 1.
			return (int)(UnityEngine.Random.Range( 0, 0.9999999f)*Range);
		}

		/// <summary>
		/// Bounding box of letters in m_BestPuzzle's usable area: letters in rows 5..9 and columns
		/// 3..10 give start (3,5) and size 8 by 5; an empty grid gives size 0 at (0,0).
		/// </summary>
		CSize GetRequiredGridSize( ref CSize pStartCell )
		{
			int Top = m_Height, Bottom = 0, Left = m_Width, Right = 0;
			int row,col;

			for (row = 1; row <= m_LastRow; row++)
			{
				for (col = 1; col <= m_LastCol; col++)
				{
				if( m_BestPuzzle[row,col].m_Letter != 0 )
					{
					Top = Mathf.Min( Top, row );
					Bottom = Mathf.Max( Bottom, row );
					Left = Mathf.Min( Left, col );
					Right = Mathf.Max( Right, col );
				}
				}
			}
		
			CSize size = new CSize(0, 0);

			// nothing found..
			if (Top == m_Height || Left == m_Width)
			{
				size.SetSize( 0, 0 );
				pStartCell.SetPoint( 0, 0 );
			}
			else
			{
				size.SetSize((Right - Left) + 1, (Bottom - Top) + 1);
				pStartCell.SetPoint( Left, Top );
			}
			return size;
		}


		public void Draw()
		{
			// Unity immediate-mode GUI calls, so Draw must run inside an OnGUI callback; each cell
			// box is one pixel smaller than its slot, leaving a gap.
			GUI.Label(new Rect( 120, 5, 500, 50 ), string.Format("Unused Words: {0}", m_BestLeftOver ));

			if ((GridSize.cx == 0) || (GridSize.cy == 0))
				return;
		
			int X = 10;
			int Y = 30;

			int GridYCount = 0, GridXCount;
			for (long row = StartPoint.cy; row < StartPoint.cy+GridSize.cy; row++, GridYCount++)
			{
				GridXCount = 0;
				for (long col = StartPoint.cx; col < StartPoint.cx+GridSize.cx; col++, GridXCount++)
				{
					Rect Square = new Rect(X+GridXCount*SQUARE_SIZE, Y+GridYCount*SQUARE_SIZE, SQUARE_SIZE, SQUARE_SIZE );
					Square.xMax -= 1;
					Square.yMax -= 1;
					GUI.Box( Square, m_BestPuzzle[row,col].m_Letter.ToString());
				}
			}
		}

		void	Shuffle( int[] pNumbers, int Count )
		{
			// Six passes, each swapping every entry with a randomly chosen one.
			for (int Pass = 0; Pass < 6; Pass++ )
			{
				for (int i = 0; i < Count; i++ )
				{
					int	dest = Random(Count);

					int tmp 		= pNumbers[i];
					pNumbers[i]		= pNumbers[dest];
					pNumbers[dest] 	= tmp;
				}
			}
		}
		void	Shuffle( CSize[] pPoints, int Count )
		{
			for (int Pass = 0; Pass < 6; Pass++ )
			{
				for (int i = 0; i < Count; i++ )
				{
					int dest = Random(Count);

					CSize tmp 		= pPoints[i];
					pPoints[i]		= pPoints[dest];
					pPoints[dest]	= tmp;
				}
			}
		}

		void	ShuffleWords()
		{
			int WordCount = m_WordList.Count;
			if( WordCount == 0 ) 
			{
				return;
			}
			
			int[] Numbers	= new int[ WordCount ];
			
			for( int i = 0; i < WordCount; i++ ) Numbers[i] = i;
			Shuffle( Numbers, WordCount );
			
			if( m_RandomWordList == null ) 
			{
				m_RandomWordList = new List<string>();
			}
			else 
			{
				m_RandomWordList.Clear();
			}
			
			for( int i = 0; i < WordCount; i++ )
			{
				m_RandomWordList.Add( m_WordList[Numbers[i]] );
			}		
        }

		bool	PlaceWords()
		{
			bool Result = false;
			int POINT_COUNT = m_Width * m_Height; 
			// fill the coordinates-array...
			int X, i = 0;
			// Only interior cells are written; the rest keep (0,0) from Generate and are shuffled
			// in too, but PlaceWord rejects them because the cell before a word at x 0 or y 0 lies
			// outside the grid.
			for( int Y = 1; Y <= m_LastRow; Y++ )
			{
				for( X = 1; X <= m_LastCol; X++, i++ )
				{
					m_TestPoints[i].cx = (long)X;
					m_TestPoints[i].cy = (long)Y;
				}
			}
			
			Shuffle( m_TestPoints, POINT_COUNT );
			// Up to 15 sweeps over all candidate cells; a sweep that places nothing ends the loop,
			// since the next one would see the same grid and word list.
			for( int  t = 0; (t < 15) && (m_RandomWordList.Count > 0) ; t++ )
			{
				int OldWordsCount = m_RandomWordList.Count;
				for( i = 0; (i < POINT_COUNT) && (m_RandomWordList.Count > 0); i++ )
				{
					// At each cell the remaining words are tried from the end, vertical first,
					// then horizontal; the first fit is placed and the search moves to the next
					// cell.
					for( int k = (m_RandomWordList.Count-1); k >= 0; k-- )
					{
						_Direction dir = _Direction.VERTICAL;
						if( i >= m_TestPoints.Length ) 
						{
							Debug.LogWarning( m_TestPoints.Length + " " + i );
						}
						string Word = m_RandomWordList[k];
						bool PlacedIt = PlaceWord((int)m_TestPoints[i].cx, (int)m_TestPoints[i].cy, dir, Word, k);
						if (!PlacedIt)
						{
							dir = _Direction.HORIZONTAL;
							PlacedIt = PlaceWord((int)m_TestPoints[i].cx, (int)m_TestPoints[i].cy, dir, Word, k);
						}
						
						if (PlacedIt)
						{
							m_UsedWords++;
							Result = true;
							m_RandomWordList.RemoveAt(k);
							break;
						}
					}
				}
				if (m_RandomWordList.Count == OldWordsCount)
				{
					break ;
				}
			}
			
			return Result;
		}	
        
		/// <summary>
		/// Writes the word with no crossing checks and marks the cells just before and after it
		/// keep-clear, so no other word can extend it.
		/// </summary>
		bool	SimplePlaceWord(byte col, byte row, _Direction Direction, string Word)
		{
			int stepX = ((Direction == _Direction.HORIZONTAL) ? 1 : 0);
			int stepY = ((Direction == _Direction.VERTICAL) ? 1 : 0);
			
			// The word must end on the last usable row or column at the latest, so the cell after it
			// still lies inside the border.
			if ((col + (stepX * (Word.Length - 1)) > m_LastCol) || (row + (stepY * (Word.Length - 1)) > m_LastRow))
				return false;
			
			m_Puzzle[row - stepY, col - stepX].m_bKeepClear = true;
			
			foreach( char letter in Word )
			{
				m_Puzzle[row, col].SetLetter(letter, Direction);
				
				col += (byte)stepX;
				row += (byte)stepY;
				
				if( (col > m_LastCol) || (row > m_LastRow) ) 
				{
					break;
				}
			}
		
			m_Puzzle[row, col].m_bKeepClear = true;
            // After the loop col or row is one past the last letter, so subtracting the length
            // gives the start: a 4-letter horizontal word ending with col 9 starts at 5. Placement
            // is 1 for horizontal, 0 for vertical.
            m_TempUsedWordsList.Add(new Word( Word, col - ((Direction == _Direction.HORIZONTAL) ? Word.Length : 0 ), row - ((Direction == _Direction.VERTICAL) ? Word.Length : 0 ), (Word.Placement)((Direction == _Direction.HORIZONTAL) ? 1 : 0)));
			return true;
		}
		
		bool	PlaceWord(int x, int y, _Direction Direction, string Word, int PositionInList)
		{
			int stepX = (Direction == _Direction.HORIZONTAL) ? 1 : 0;
			int stepY = (Direction == _Direction.HORIZONTAL) ? 0 : 1;

			// The cells just before and just after the word must be empty, and the word must end
			// inside the usable area.
			if (((y - stepY) < 0) || ((x - stepX) < 0))
				return false;

			if (m_Puzzle[y - stepY, x - stepX].m_Letter != 0)
			{
				return false;
			}
		
			int XEnd = x + (stepX*(Word.Length-1)), 
				YEnd = y + (stepY*(Word.Length-1));

			if ((XEnd > m_LastCol) || (YEnd > m_LastRow))
				return false;

			if (m_Puzzle[YEnd + stepY, XEnd + stepX].m_Letter != 0)
			{
				return false;
			}
		
			int		OverlapScore = 0;

			bool	Link = false;
			int		X = x, 
					Y = y;
			foreach( char ch in Word)
			{
				// Keep-clear cells end existing words, so no letter may be written into one.
				if (m_Puzzle[Y, X].m_bKeepClear)
					return false;

				if (m_Puzzle[Y, X].m_Letter != 0)
				{
					if (m_Puzzle[Y, X].m_Letter != ch)	
					{
						return false;
					}
					else	
					{
						Link = true;
						OverlapScore += m_OverlapScore;
					}
				}
				X += stepX;
				Y += stepY;
			}
			
			// Every word after the first must cross at least one existing letter, which keeps the
			// grid connected.
			if (Link == false)
				return false ; 
		
			X = x; 
			Y = y;
			// check words that would be created to make this one valid
			foreach( char ch in Word )
			{
				// Only newly written letters are checked for the perpendicular run they create;
				// existing letters already sit in formed runs.
				if ((m_Puzzle[Y, X].m_Letter == 0) && 
					(CheckCrossingString(X, Y, Direction, ch, PositionInList) == false))
					return false;

				X += stepX;
				Y += stepY;
			}

			// place it
			SimplePlaceWord((byte)x, (byte)y, Direction, Word);
			m_CurrentScore += OverlapScore;
			return true;
		}

		bool	ValidatePuzzle()
		{
			for (int Y = 1; Y <= m_LastRow; Y++)
			{
				for (int X = 1; X <= m_LastCol; X++)
				{
					if (m_Puzzle[Y,X].m_Letter == 0)
						continue;

					if ((((m_Puzzle[Y, X - 1].m_Letter != 0) || (m_Puzzle[Y, X + 1].m_Letter != 0)) && (m_Puzzle[Y, X].m_bGoodHorizontal == false)))
						return false;

					if ((((m_Puzzle[Y - 1, X].m_Letter != 0) || (m_Puzzle[Y + 1, X].m_Letter != 0)) && (m_Puzzle[Y, X].m_bGoodVertical == false)))
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// A cross run passes when it is one letter or a substring of another unplaced word,
		/// skipping the word being placed: a run AT passes while CATS remains.
		/// </summary>
		bool	CheckCrossingString(int x, int y, _Direction Direction, char Letter, int PositionInList)
		{
			// reverse direction ...
			Direction = (Direction == _Direction.HORIZONTAL) ? _Direction.VERTICAL : _Direction.HORIZONTAL;
			
			int stepX = (Direction == _Direction.HORIZONTAL) ? 1 : 0;
			int stepY = (Direction == _Direction.HORIZONTAL) ? 0 : 1;

			if ((m_Puzzle[y - stepY, x - stepX].m_Letter == 0) && (m_Puzzle[y + stepY, x + stepX].m_Letter == 0))
				return true;
		
			int XBegin = x, YBegin = y;
			// Walks back to the run's first letter, then forward collecting letters, with the new
			// letter at (x, y), until an empty cell.
			while ( m_Puzzle[YBegin - stepY, XBegin - stepX].m_Letter != 0) 
			{
				XBegin -= stepX;
				YBegin -= stepY;
			}

			string str = string.Empty;
			while (XBegin <= m_LastCol && YBegin <= m_LastRow)
			{
				if (XBegin == x && YBegin == y)
				{	
					str+=Letter;
				} 
				else 
				{
					if (m_Puzzle[YBegin, XBegin].m_Letter == 0)
						break;
					
					str+=m_Puzzle[YBegin, XBegin].m_Letter;
				}
				XBegin += stepX;
				YBegin += stepY;
			}
		
			if( str.Length <= 1 ) 
			{
				return true;
			}

			int i = 0;
			while (i < m_RandomWordList.Count)
			{
				if( i == PositionInList ) 
				{
					i++;
					continue;
				}
				string line = m_RandomWordList[i++];
				if ( line.IndexOf( str ) >= 0 )
				{
					return true;
				}
			}
			return false;
		}

		int		GeneratePuzzle()
		{ 
			ShuffleWords();
			Initialize( ref m_Puzzle );
			
			//zero the puzzle
			m_CurrentScore		= 0;
			m_UsedWords			= 0;
		
			// The first word is centred: in a 14-wide grid a 6-letter horizontal word starts at
			// column 7 - 3 = 4; a start on the border scores the attempt 0.
			_Direction Direction = (Random(2) == 0) ? _Direction.VERTICAL : _Direction.HORIZONTAL;
		
			int X, Y;
			
			string Word = m_RandomWordList[0];
			X = m_Width/2;
			Y = m_Height/2;
		
			X -= (Direction == _Direction.VERTICAL)   ? 0 : (Word.Length/2);
			Y -= (Direction == _Direction.HORIZONTAL) ? 0 : (Word.Length/2);
		
			if( (X <= 0) || (Y <= 0) ) 
			{
				return 0;
			}

			if (SimplePlaceWord( (byte)X, (byte)Y, Direction, Word))
			{
				m_UsedWords++;
				m_RandomWordList.RemoveAt(0);
			}

			PlaceWords();
			if (ValidatePuzzle() == false)
				return 0;
			m_CurrentScore += m_WordScore;
		
			// Cleared at the end; ShuffleWords rebuilds the list for the next attempt.
			m_RandomWordList.Clear();
			
			return m_CurrentScore;
		}
	
		void	_doGeneratePuzzle()
		{
			int BestLeft = int.MaxValue;
			for( int nRuns = 0; nRuns < 1000; nRuns++ )
			{
                // Fresh list per attempt; a kept attempt's entries are copied into
                // m_UsedWordsList.
                m_TempUsedWordsList = new List<Word>();
                int generatedScore = GeneratePuzzle();
				int NewLeft = (m_Width * m_Height);
				
				// Attempts with too few words, or more than a positive m_max_words, are skipped
				// whatever their score.
				if( m_TempUsedWordsList.Count < m_min_words )
				{
					continue;
				}
				if( m_max_words > 0 && m_TempUsedWordsList.Count > m_max_words )
				{
					continue;
				}
				// NewLeft is always the full cell count, so any positive score at least equal to
				// the best replaces it, and later ties win.
				if ((((generatedScore > 0) && (generatedScore >= m_BestScore) && (NewLeft <= BestLeft))) || 
					((generatedScore > 0) && (generatedScore == m_BestScore) && (NewLeft < BestLeft))) 
				{
					// Number of unplaced words, shown by Draw.
					m_BestLeftOver 	= Mathf.Max( 0, m_WordList.Count - m_UsedWords); 
					// Keeps the reference; the next attempt's Initialize allocates a new m_Puzzle,
					// so the kept grid is not overwritten.
					m_BestPuzzle 	= m_Puzzle;
					m_BestScore 	= generatedScore;
					BestLeft 		= NewLeft;
					
					m_UsedWordsList = new List<Word>();
					foreach( Word w in m_TempUsedWordsList )
					{
						m_UsedWordsList.Add( w );
					}

                    m_TempUsedWordsList.Clear();
                }
			}

            // When no attempt met the word-count limits, limits are widened to 1..Count and the
            // whole search runs again; when no valid layout met even those, no word is used.
            if(m_UsedWordsList == null && (m_min_words != 1 || m_max_words != m_WordList.Count))
            {
				m_min_words = 1;
				m_max_words = m_WordList.Count;
				_doGeneratePuzzle();
				return;
			}
			if(m_UsedWordsList == null )
			{
				m_UsedWordsList = new List<Word>();
			}

			StartPoint = new CSize(0, 0);
			GridSize = GetRequiredGridSize( ref StartPoint );
			int Last = 0;
			for (int i = 0; i < m_UsedWordsList.Count; i++)
			{
				Last = i;
				// Shifts word coordinates into the bounding box: a word at x 5 with StartPoint.cx
				// 3 gets x 2.
				m_UsedWordsList[Last].x -= (byte)this.StartPoint.cx;
				m_UsedWordsList[Last].y -= (byte)this.StartPoint.cy;
			}
		}
    }
}
