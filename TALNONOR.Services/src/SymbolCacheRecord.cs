/*
 * Pairs a symbol string with a date; both are set only in the constructor and exposed read-only.
 */
using System;

namespace TALNONOR.Services
{
	public class SymbolCacheRecord
	{
		#region private fields
		private DateTime _date;
		private String _symbol;
		#endregion

		#region public properties
		public DateTime Date
		{
			get { return _date; }
		}

		public String Symbol
		{
			get { return _symbol; }
		}
		#endregion

		#region constructor
		/// <summary>
		/// Arguments are stored as given, without validation, so a null symbol is kept.
		/// </summary>
		public SymbolCacheRecord(String symbol, DateTime date)
		{
			_symbol = symbol;
			_date = date;
		}
		#endregion
	}
}
