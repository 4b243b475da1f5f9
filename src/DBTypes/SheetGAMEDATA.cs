/*
 * Holds the GAMEDATA worksheet's rows. Reload passes DB_load.Load a holder object and SheetFeed's
 * coroutine for the proxied feed URL, and the parsed rows replace _rows before onCallLoaded is
 * called. The proxy base comes from SHEET_PROXY_URL when that environment variable is set.
 */
namespace DBTypes {
	public class SheetGAMEDATA:System.Collections.IEnumerable {
		private GAMEDATA[] _rows;

		public System.Collections.IEnumerator GetEnumerator()
		{
			return new SheetEnumerator(this);
		}

		public int Length {
			get {
				  return _rows.Length;
			}
		}

		public GAMEDATA this[int idx] {
			get {
				return _rows[idx];
			}
		}

		/// <summary>
		/// Returns the stored array, not a copy; SheetEnumerator walks this same array.
		/// </summary>
		public GAMEDATA[] ToArray() {
			return _rows;
		}

		public void Reload(System.Action onCallLoaded)
		{
			UnityEngine.Debug.Log("Load Sheet \"GAMEDATA\"");
			var holder = new UnityEngine.GameObject("UnityReload");
			DB_load.Load(holder, 2, "GAMEDATA", CoroutineLoad(holder,(System.Environment.GetEnvironmentVariable("SHEET_PROXY_URL") ?? "http://www.sheetproxy.example")+"/proxy.php?url=https%3a%2f%2fspreadsheets.google.com%2ffeeds%2fcells%2fSPREADSHEET_ID%2fod4%2fpublic%2fbasic%3falt%3djson-in-script",onCallLoaded));
		}

		System.Collections.IEnumerator CoroutineLoad(UnityEngine.GameObject holder, string url, System.Action onCallLoaded)
		{
			return SheetFeed.Load<GAMEDATA>(holder, url, rows => _rows = rows, onCallLoaded);
		}
	}

	/// <summary>
	/// Game-wide settings; the sheet has one row.
	/// </summary>
	public class GAMEDATA
	{
		public int skipLevelCost;
		public int letterScore;
		public int comboScore;
		public string MusicLvlSlct;
	}
}
