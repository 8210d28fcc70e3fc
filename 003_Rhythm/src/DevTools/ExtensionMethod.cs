using System.Collections.Generic;

namespace DevTools.ExtensionMethod
{
	/// <summary>
	/// 開発用の拡張メソッド。
	/// </summary>
	public static class IEnumerableExtensions
	{
		/// <summary>
		/// Splits the sequence into runs of at most size items, in order; the last run holds the
		/// rest. Example: 7 items with size 3 give 3, 3 and 1.
		/// </summary>
		public static IEnumerable<IEnumerable<T>> Chunks<T>(this IEnumerable<T> source, int size)
		{
			return Utility.Chunks(source, size);
		}
	}
}
