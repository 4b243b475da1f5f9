/*
 * Holds four static sheet objects with a combined Reload that runs one callback after all four
 * report completion. DB_load is a component that runs a supplied coroutine on a GameObject and
 * draws a yellow "Loading" label for it, with each label on its own row by index. LEVELS is a
 * plain data record of per-level fields, filled either field by field or through its full
 * constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class DB_load : MonoBehaviour
{
    public string label;
    public int idx;

    /// <summary>
    /// Each call adds a new component, so repeated calls on one GameObject give separate labels and
    /// coroutines. The coroutine belongs to that component, so Unity stops it if the component or
    /// its GameObject is destroyed.
    /// </summary>
    public static void Load(GameObject go, int idx, string label, IEnumerator ieNumerator)
    {
        DB_load c = go.AddComponent<DB_load>();
        c.label = label;
        c.idx = idx;
        c.StartCoroutine(ieNumerator);
    }

    /// <summary>
    /// Runs on every GUI event while the component is enabled, so the style is rebuilt each time.
    /// Rows are spaced by the 42-pixel font size: idx 2 draws at y = 84. GUI.color is left yellow
    /// after this call.
    /// </summary>
    public void OnGUI()
    {
        GUIStyle labelerStyle = new GUIStyle("label");
        labelerStyle.fontSize = 42;
        GUI.color = Color.yellow;
        GUI.Label(new Rect(0, (idx) * 42, Screen.width, Screen.height), "Loading " + label, labelerStyle);
    }
}
public class DB
{

    public static DBTypes.SheetLEVELS LEVELS = new DBTypes.SheetLEVELS();
    public static DBTypes.SheetBRAINSIZE BRAINSIZE = new DBTypes.SheetBRAINSIZE();
    public static DBTypes.SheetGAMEDATA GAMEDATA = new DBTypes.SheetGAMEDATA();
    public static DBTypes.SheetACHIEVEMENTS ACHIEVEMENTS = new DBTypes.SheetACHIEVEMENTS();
    /// <summary>
    /// The four callbacks share the captured countLoaded, so completion order does not matter.
    /// onCallLoaded runs only on the call that makes the count exactly 4, and never if any sheet
    /// fails to call back. A null onCallLoaded is allowed.
    /// </summary>
    public static void Reload(Action onCallLoaded)
    {
        int countLoaded = 0;
        DB.LEVELS.Reload(() =>
        {
            countLoaded++;
            if (countLoaded == 4 && onCallLoaded != null)
                onCallLoaded();
        });
    DB.BRAINSIZE.Reload(() =>
        {
            countLoaded++;
            if (countLoaded == 4 && onCallLoaded != null)
                onCallLoaded();
        });
    DB.GAMEDATA.Reload(() =>
        {
            countLoaded++;
            if (countLoaded == 4 && onCallLoaded != null)
                onCallLoaded();
        });
    DB.ACHIEVEMENTS.Reload(() =>
        {
            countLoaded++;
            if (countLoaded == 4 && onCallLoaded != null)
                onCallLoaded();
        });
    }
}



//// LEVELS

namespace DBTypes
{
    public class LEVELS
    {
            public string ID;
            public string Clue;
            public string[] Words;
            public int PairCount;
            public int MinWords;
            public int MaxWords;
            public int Layout;
            public int LetterCount;
            /// <summary>
            /// Values take default underlying numbers in declared order, so Science_and_Tech is 0
            /// and Food_and_Drink is 7. Reordering the values changes what stored numbers mean.
            /// </summary>
            public enum eCategory { Science_and_Tech, History_and_Geography, Randomness, Sport_and_Games, Music, People_and_Characters, TV_and_Movies, Food_and_Drink }
            public int[] stars;
            public int[] BonusValues;
            public int MaxReversed;
            public int RedHerrings;
            public int GenereW;
            public int GenereH;
            public string[] Layouts;
            public string[] LevelWords;
            public string[] LayoutWords;
            public int[] MaxMovesStars;
            public int MaxMoves;
            public string leaderboardID;
            public float angle;
            public string Color_Top;
            public string Color_Mid;
            public string Color_Bot;
            public string Music;
            public eCategory Category;
            public LEVELS()
            {
            }
            /// <summary>
            /// Copies each argument straight into its field. The arrays are stored by reference, so
            /// later changes to the caller's arrays show up in this record.
            /// </summary>
            public LEVELS(string ID, string Clue, string[] Words, int PairCount, int MinWords, int MaxWords, int Layout, int LetterCount, int[] stars, int[] BonusValues, int MaxReversed, int RedHerrings, int GenereW, int GenereH, string[] Layouts, string[] LevelWords, string[] LayoutWords, int[] MaxMovesStars, int MaxMoves, string leaderboardID, float angle, string Color_Top, string Color_Mid, string Color_Bot, string Music, eCategory Category)
            {
            this.ID = ID;
            this.Clue = Clue;
            this.Words = Words;
            this.PairCount = PairCount;
            this.MinWords = MinWords;
            this.MaxWords = MaxWords;
            this.Layout = Layout;
            this.LetterCount = LetterCount;
            this.stars = stars;
            this.BonusValues = BonusValues;
            this.MaxReversed = MaxReversed;
            this.RedHerrings = RedHerrings;
            this.GenereW = GenereW;
            this.GenereH = GenereH;
            this.Layouts = Layouts;
            this.LevelWords = LevelWords;
            this.LayoutWords = LayoutWords;
            this.MaxMovesStars = MaxMovesStars;
            this.MaxMoves = MaxMoves;
            this.leaderboardID = leaderboardID;
            this.angle = angle;
            this.Color_Top = Color_Top;
            this.Color_Mid = Color_Mid;
            this.Color_Bot = Color_Bot;
            this.Music = Music;
            this.Category = Category;
            }
    }
}
