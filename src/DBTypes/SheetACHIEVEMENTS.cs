/*
 * Holds the ACHIEVEMENTS sheet's rows once loaded. Reload makes a holder GameObject and hands
 * DB_load a coroutine that fetches the sheet through the address in SHEET_PROXY_URL, or a built-in
 * default when that is unset; the rows come back through a callback that stores them in _rows.
 * Length, the indexer, ToArray and enumeration all read _rows, which stays null until a load has
 * delivered rows.
 */
namespace DBTypes {
	public class SheetACHIEVEMENTS:System.Collections.IEnumerable {
		private ACHIEVEMENTS[] _rows;

		public System.Collections.IEnumerator GetEnumerator()
		{
			return new SheetEnumerator(this);
		}

		public int Length {
			get {
				  return _rows.Length;
			}
		}

		public ACHIEVEMENTS this[int idx] {
			get {
				return _rows[idx];
			}
		}

		public ACHIEVEMENTS[] ToArray() {
			// ToArray hands out the stored array itself, so changing its entries changes the
			// sheet.
			return _rows;
		}

		public void Reload(System.Action onCallLoaded)
		{
			UnityEngine.Debug.Log("Load Sheet \"ACHIEVEMENTS\"");
			var holder = new UnityEngine.GameObject("UnityReload");
			DB_load.Load(holder, 3, "ACHIEVEMENTS", CoroutineLoad(holder,(System.Environment.GetEnvironmentVariable("SHEET_PROXY_URL") ?? "http://www.sheetproxy.example")+"/proxy.php?url=https%3a%2f%2fspreadsheets.google.com%2ffeeds%2fcells%2fSPREADSHEET_ID%2fod5%2fpublic%2fbasic%3falt%3djson-in-script",onCallLoaded));
		}

		System.Collections.IEnumerator CoroutineLoad(UnityEngine.GameObject holder, string url, System.Action onCallLoaded)
		{
			return SheetFeed.Load<ACHIEVEMENTS>(holder, url, rows => _rows = rows, onCallLoaded);
		}
	}

	/// <summary>
	/// One row per eID, in eID order: (int)eID is the row index.
	/// </summary>
	public class ACHIEVEMENTS
	{
		public enum eID { SneakyPeek, AHintADay, LuckyStars, YoureAStar, WellSchooled, Scholarly, ATrueWordsmith, ShakespeareInYourFace, LearningToPlay, Shhhhhh, DancesForJoy, WindowShopping, BigScoreHunter, GettingSocial, ScoreFiftyk, Score100k, HelloStranger, WelcomeBack }
		public eID ID;
		public string google_id;
	}
}
