/*
 * Enumerates any of the four sheet classes through the array its ToArray returns, with position
 * starting one before the first row.
 */
namespace DBTypes
{
	/// <summary>
	/// Walks a sheet's rows in sheet order, 0 to Length-1.
	/// </summary>
	public class SheetEnumerator : System.Collections.IEnumerator
	{
		private System.Array rows;
		private int position = -1;

		/// <summary>
		/// The array is taken here, so a later reload, which replaces the sheet's array, is not
		/// seen by this enumerator.
		/// </summary>
		public SheetEnumerator(SheetLEVELS sheet) { rows = sheet.ToArray(); }
		public SheetEnumerator(SheetBRAINSIZE sheet) { rows = sheet.ToArray(); }
		public SheetEnumerator(SheetGAMEDATA sheet) { rows = sheet.ToArray(); }
		public SheetEnumerator(SheetACHIEVEMENTS sheet) { rows = sheet.ToArray(); }

		public object Current
		{
			// Before the first MoveNext, or after it returns false, position is out of range and
			// GetValue throws.
			get { return rows.GetValue(position); }
		}

		public bool MoveNext()
		{
			position++;
			return position < rows.Length;
		}

		public void Reset()
		{
			position = -1;
		}
	}
}
