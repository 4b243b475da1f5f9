/*
 * Gives a TileMan a random celebration. Each OnEnable rolls three selections, each an even chance
 * of a random dance or a random cheer. Each OnIdleAnimationStart plays one of the three at random,
 * then clears the board when map_runner is set.
 */
using UnityEngine;

public class TileManWellDone : MonoBehaviour
{
	public TileMan tileman;
	public bool respond_to_idle_start;
	class tmSelections
	{
		public bool dancing = false;
		public TileMan.eTMMisc cheer;
		public TileMan.eTMDances dance;

		public void DoAction(TileMan tileman)
		{
			// Dances get an empty string, while cheers pass their own enum name as the second
			// argument.
			if (dancing) tileman.DoDance(dance, string.Empty);
			else tileman.DoMisc(cheer, cheer.ToString());
		}
	}

	tmSelections[] sub_selection;

	TileMan.eTMMisc[] cheers = new TileMan.eTMMisc[]
	{
		TileMan.eTMMisc.Cheer1, TileMan.eTMMisc.Cheer2, TileMan.eTMMisc.VictoryJump,
		TileMan.eTMMisc.FistPump, TileMan.eTMMisc.StarJump, TileMan.eTMMisc.Flex, TileMan.eTMMisc.PushUp
	};

	TileMan.eTMDances[] dances = new TileMan.eTMDances[]
	{
		TileMan.eTMDances.GagnamStyle, TileMan.eTMDances.HeavyMetal,
		TileMan.eTMDances.Elvis1, TileMan.eTMDances.Elvis2, TileMan.eTMDances.Elvis3, TileMan.eTMDances.Elvis4, TileMan.eTMDances.Elvis5,
		TileMan.eTMDances.Russian, TileMan.eTMDances.CanCan, TileMan.eTMDances.Chicken, TileMan.eTMDances.Bavarian,
		TileMan.eTMDances.BreakdanceFootwork, TileMan.eTMDances.BreakdanceHeadSpin, TileMan.eTMDances.BreakdanceFlair
	};

	public bool map_runner = true;

	void OnEnable()
	{
		sub_selection = new tmSelections[3];
		for (int i = 0; i < sub_selection.Length; ++i)
		{
			sub_selection[i] = new tmSelections();
			// Random.Range with ints excludes the upper bound, so the values 0 to 49 out of 100
			// mean dancing, a 50 percent chance.
			sub_selection[i].dancing = (Random.Range(0, 100) < 50);

			int index = 0;
			if (sub_selection[i].dancing)
			{
				// Picks an index from 0 to 13 among the 14 dances, or from 0 to 6 among the 7
				// cheers below.
				index = Random.Range(0, dances.Length);
				sub_selection[i].dance = dances[index];
			}
			else
			{
				index = Random.Range(0, cheers.Length);
				sub_selection[i].cheer = cheers[index];
			}

		}
	}

	public void OnIdleAnimationStart()
	{
		// Relies on OnEnable having filled sub_selection first.
		if (null != tileman && respond_to_idle_start)
		{
			sub_selection[Random.Range(0, sub_selection.Length)].DoAction(tileman);
			tileman.dancing = false;
		}

		if (null != tileman && map_runner)
		{
			tileman.ClearTheBoard();
		}
	}
}
