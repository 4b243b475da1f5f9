/*
 * Declares, in one part of the partial SheetLEVELS class, a private static array of column header
 * names in sheet order, created once and shared by all instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DBTypes
{
    public partial class SheetLEVELS : IEnumerable
    {
        /// <summary>
        /// Position n holds the header of column n, starting with Name and ending with TierList18.
        /// </summary>
        private static String[] columnNames = new String[] {"Name","Tellers","Weights","GenTypes","MinNumbers","TopTier","GenStyle","FrogGrader","SmoothStart","DiagonalGenProbability","GeneratePowerUps","BonusThreshold","QuestKC","MinTiles","TulipPropPonds","TulipPropZones","HasBonus","APrizeTickets","BPrizeTickets","CPrizeTickets","DPrizeTickets","SpecialDrop","BonusEggs","BonusGold","QuestLillys","QuestTrees","QuestLeaves","QuestStraws","RewardPrompt","TierList5","TierList6","TierList7","TierList8","TierList9","TierList10","TierList11","TierList12","TierList13","TierList14","TierList15","TierList16","TierList17","TierList18"};
    }
}
