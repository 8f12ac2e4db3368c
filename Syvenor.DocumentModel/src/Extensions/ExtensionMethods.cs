using System;
using System.Collections.Generic;

namespace Syvenor.DocumentModel.Extensions
{
	/// <summary>
	/// Apply runs the action on each item in order and returns nothing, so it cannot be chained.
	/// </summary>
	public static class ExtensionMethods
	{
		// conserv le systme "return-void". Simplifie le codage et dcommente.
		public static void Apply<T>(this IEnumerable<T> enumerable, Action<T> action)
		{
			foreach (var item in enumerable)
			{
				action(item);
			}
		}
	}
}
