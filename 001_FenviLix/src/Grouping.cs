/*
 * An observable collection with a read-only key, filled once from the given items in enumeration
 * order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FenviLix
{
	public class Grouping<K, T> : ObservableCollection<T>
	{
		public K Key { get; private set; }

		public Grouping(K key, IEnumerable<T> items)
		{
			Key = key;
			foreach (var item in items)
				this.Items.Add(item);
		}
	}
}
