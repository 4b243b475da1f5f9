using System.Collections.Generic;
using UnityEngine;

public class BoardData : MonoBehaviour
{
    //What words will change depending on current level
    public List<Word> words;
    protected DBTypes.LEVELS level_data;  //Filled with Word data from database

    protected string[] m_grid;
    protected string[] m_gridBlanks;
    protected List<GameObject> allTiles = new List<GameObject>();

    public static int level = 0;
    //layout sets which level data we use from the database.
    public static int layout = 0; 
    //Multiplier Mode overrides the default multiplier settings
    public eMultiplierType multiplier_mode;
    public bool show_online_panels = false;


    //Once words [] is filled with DB data, generate a grid from word.word and its x,y coordinates and word.placement type
    public string[] GridFromWords(Word[] words, int grid_width, int grid_height)
    {
        // Each row is grid_width dashes, and a dash marks a cell with no letter.
        string blank = string.Empty;
        for (int i = 0; i < grid_width; i++)
        {
            blank = blank + "-";
        }

        string[] grid = new string[grid_height];
        for (int i = 0; i < grid.Length; i++)
        {
            grid[i] = blank;
        }

        foreach (Word w in words)
        {
            // A non-horizontal word runs downward one row per letter.
            int col_step = w.placement == Word.Placement.horizontal ? 1 : 0;
            int row_step = w.placement == Word.Placement.horizontal ? 0 : 1;
            int col = w.x;
            int row = w.y;
            for (int i = 0; i < w.word.Length; i++) //Writes word onto grid starting at word.row, etc. 
            {
                // Overlapping words overwrite shared cells, so the word listed later wins; a word
                // running past the grid edge throws.
                grid[row] = grid[row].ReplaceCharacter(col, w.word[i]);
                col = col + col_step;
                row = row + row_step;
            }
        }
        return grid;
    }

    public char GetBlank(int col, int row)
    {
        // Grid lookup is row first, then column; letters come back in upper case.
        return m_gridBlanks[row][col].ToString().ToUpper()[0];
    }

    public char GetLetter(int col, int row)
    {
        return m_grid[row][col].ToString().ToUpper()[0];
    }
}
