/*
 * Keeps the parsed rows of the BRAINSIZE worksheet. Reload makes a holder object and passes
 * DB_load.Load the coroutine from SheetFeed.Load, which downloads the feed, parses it and stores
 * the rows through the lambda in CoroutineLoad before onCallLoaded runs. Until then _rows is null,
 * so Length and the indexer throw.
 */
namespace DBTypes {
	public class SheetBRAINSIZE:System.Collections.IEnumerable {
		private BRAINSIZE[] _rows;

		public System.Collections.IEnumerator GetEnumerator()
		{
			return new SheetEnumerator(this);
		}

		public int Length {
			get {
				  return _rows.Length;
			}
		}

		public BRAINSIZE this[int idx] {
			get {
				return _rows[idx];
			}
		}

		public BRAINSIZE[] ToArray() {
			// Hands out the stored array itself, not a copy, so writes to it change the sheet.
			return _rows;
		}

		public void Reload(System.Action onCallLoaded)
		{
			UnityEngine.Debug.Log("Load Sheet \"BRAINSIZE\"");
			var holder = new UnityEngine.GameObject("UnityReload");
			DB_load.Load(holder, 1, "BRAINSIZE", CoroutineLoad(holder,(System.Environment.GetEnvironmentVariable("SHEET_PROXY_URL") ?? "http://www.sheetproxy.example")+"/proxy.php?url=https%3a%2f%2fspreadsheets.google.com%2ffeeds%2fcells%2fSPREADSHEET_ID%2fod7%2fpublic%2fbasic%3falt%3djson-in-script",onCallLoaded));
		}

		System.Collections.IEnumerator CoroutineLoad(UnityEngine.GameObject holder, string url, System.Action onCallLoaded)
		{
			return SheetFeed.Load<BRAINSIZE>(holder, url, rows => _rows = rows, onCallLoaded);
		}
	}

	/// <summary>
	/// One brain size, reached at that many stars; the sheet lists them in ascending stars.
	/// </summary>
	public class BRAINSIZE
	{
		public int ID;
		public int stars;
		public string Copy;
	}
}
