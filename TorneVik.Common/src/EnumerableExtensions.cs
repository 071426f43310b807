/*
 * Extension methods over sequences and lists for splitting, chunking, deduplicating, building
 * combinations and drawing random or weighted items. Many methods are lazy iterators, so work and
 * side effects such as TakeOut's removals happen only as the caller enumerates. Random draws use a
 * caller-supplied System.Random or fall back to the IRandom service from CommonServiceFactory.
 * Random and RandomOrDefault share the private single-pass draw in TryRandom. The double-weighted
 * PickRandomWeighted underlies both the int overload and PickRandomWeightedMultiple.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facet.Combinatorics;

namespace TorneVik.Common
{
	public static class EnumerableExtensions
	{
		/// <summary>
		/// This is a hack that accounts for a bug whereby deserialization occasionally decomposes a list of strings incorrectly.
		/// </summary>
		/// <remarks>
		/// This works given the context of current usages of string array params. This might not be appropriate for all use-cases.
		/// </remarks>
		public static string[] FixPotentialyPoorlyFormedArray(this string[] array)
		{
			// Only a lone non-null element holding a comma is split, and empty entries are
			// dropped, so {"a,b,,c"} becomes {"a","b","c"}; arrays with two or more elements come
			// back unchanged.
			if (array != null && array.Length == 1 && array[0] != null && array[0].Contains(","))
				return array[0].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

			return array;
		}

		/// <summary>
		/// Return a collection based on IEnumerable, where the thing you get back isn't enumerable, but it IS a Collection...
		/// </summary>
		public static ICollection<T> AsCollection<T>(this IEnumerable<T> list)
		{
			// A source that already implements ICollection<T> is returned as the same instance, so
			// changes through the result reach the source; any other sequence is enumerated once
			// into a new list.
			return list as ICollection<T> ?? list.ToList();
		}

		public static IEnumerable<T> DeDuplicate<T, TKey>(this IEnumerable<T> list, Func<T, TKey> keySelector, Predicate<T> eligabilitySelector)
		{
			var splitList = list.Split(eligabilitySelector);
			// Only the Item1 group is deduplicated by key, keeping the first element seen for each
			// key.
			var firstHalf = splitList.Item1.DistinctBy(keySelector);
			// Union also drops items equal under default equality across both groups, so repeated
			// Item2 entries collapse as well.
			var returnedList = firstHalf.Union(splitList.Item2);

			return returnedList;
		}

		public static T RemoveFirst<T>(this IList<T> list)
		{
			// Reads before removing; an empty list fails on the index access.
			var item = list[0];
			list.RemoveAt(0);
			return item;
		}

		/// <summary>
		/// Removes [count] number of items from list and returns them as an enumerable.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="list"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		public static IEnumerable<T> TakeOut<T>(this IList<T> list, int count)
		{
			// Nothing is removed until the result is enumerated; it stops after count items or
			// when the list empties, and a count of zero or less yields nothing.
			while (list.Any() && count-- > 0)
				yield return list.RemoveFirst();
		}

		/// <summary>
		/// Pick [count] random items from an enumerable
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="enumerable"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		public static IEnumerable<T> TakeRandom<T>(this IEnumerable<T> enumerable, int count)
		{
			var list = enumerable as IList<T> ?? enumerable.ToList();
			var roughCount = count;
			var remainingItemCount = list.Count;

			// Selection sampling: each item is taken with probability (still needed / still
			// unseen). When those are equal the ratio is 1, so exactly min(count, size) items come
			// back in source order; for 2 of 4, the first item is taken with probability 0.5.
			IRandom random = CommonServiceFactory.GetService<IRandom>();
			foreach (var item in list)
			{
				if (remainingItemCount == 0 || roughCount == 0)
					break;

				if (random.Random.NextDouble() <= (float)roughCount / (float)remainingItemCount)
				{
					yield return item;
					roughCount--;
				}
				remainingItemCount--;
			}
		}

		public static DateTime? SafeMax<T>(this ICollection<T> collection, Func<T, DateTime?> selector)
		{
			// An empty collection gives null instead of reaching Max.
			return collection.Any()
				? collection.Max(selector)
				: null;
		}

		public static IEnumerable<T> TakeAllButLast<T>(this IEnumerable<T> source)
		{
			// Each item is yielded only when a later one arrives, so the last is always held back:
			// 1,2,3 yields 1,2, and a one-item or empty source yields nothing.
			T prev = default(T);
			bool first = true;
			var enumerator = source.GetEnumerator();
			{
				while (enumerator.MoveNext())
				{
					if (!first)
						yield return prev;
					prev = enumerator.Current;
					first = false;
				}
			}
		}
		
		/// <summary>
		/// Partitions an enumerable using indices/enumeration to break it into equal chunks - and indices of the resulting list are guaranteed to contain the items that match the source enumerable's iteration order.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="source"></param>
		/// <param name="partitionSize"></param>
		/// <returns></returns>
		public static IList<IList<T>> Partition<T>(this IEnumerable<T> source, int partitionSize)
		{
			var returnList = new List<IList<T>>();

			int index = 0;
			foreach (T item in source)
			{
				// A new chunk starts at every multiple of partitionSize, so 5 items with size 2
				// give [a,b],[c,d],[e]; a size of zero throws DivideByZeroException on the first
				// item.
				if (index % partitionSize == 0)
				{
					returnList.Add(new List<T>());
				}
				returnList[returnList.Count - 1].Add(item);
				index++;
			}
			return returnList;
		}
		
		public static IEnumerable<IList<T>> PartitionEnum<T>(this IEnumerable<T> source, int partitionSize)
		{
			var returnList = new List<T>();
			
			foreach (T item in source)
			{
				// A full chunk is yielded only once the next item arrives, then replaced rather
				// than cleared, so lists already handed out are never changed afterwards.
				if (returnList.Count == partitionSize)
				{
					yield return returnList;
					returnList = new List<T>();
				}
				returnList.Add(item);
			}

			// Flushes the last chunk, which may be partly filled.
			if (returnList.Count > 0)
				yield return returnList;
		}

		public static T GetIfSingle<T>(this ICollection<T> source, Func<T, bool> condition = null) where T : class
		{
			condition = condition ?? (x => true);

			// Zero or several matches give null instead of throwing; with the default condition a
			// one-item collection returns its only element.
			return source.Count(condition) == 1
				? source.Single(condition)
				: null;
		}

		/// <summary>
		/// Yields every non-empty subset, grouped by size from 1 to n; 3 items give 3 + 3 + 1 = 7
		/// results.
		/// </summary>
		public static IEnumerable<IEnumerable<T>> Combinations<T>(this List<T> input)
		{
			for (int resultSize = 1; resultSize <= input.Count; resultSize++)
				foreach (var combination in input.Combinations(resultSize))
					yield return combination;
		}

		public static IEnumerable<IList<T>> Combinations<T>(this IEnumerable<T> source, int length)
		{
			// Copies the source once, then lets the Facet.Combinatorics Combinations type
			// enumerate the length-sized subsets.
			var list = source.ToList();
			var comb = new Combinations<T>(list, length);
			return comb.AsEnumerable();
		}

		public static IEnumerable<IEnumerable<T>> Combinations<T>(this List<T> characters, int length)
		{
			// Each element i is paired with the (length-1)-combinations of the elements after it,
			// so results keep source order and never repeat a set: [a,b,c] with length 2 gives ab,
			// ac, bc.
			if (length == 1)
				for (int i = 0; i < characters.Count; i++)
					yield return new T[] { characters[i] };
			else
				for (int i = 0; i < characters.Count; i++)
					foreach (var result in characters
						.GetRange(i + 1, characters.Count - (i + 1))
						.Combinations(length - 1))
						yield return new T[] { characters[i] }
							.Concat(result);
		}

		public static void ForEach<T>(this IEnumerable<T> items, Action<T, int> action)
		{
			int index = 0;

			foreach (T item in items)
			{
				action(item, index);
				index++;
			}
		}

		public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
		{
			foreach (T item in items)
			{
				action(item);
			}
		}

		public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
		{
			var knownKeys = new HashSet<TKey>();
			foreach (var element in source)
				if (knownKeys.Add(keySelector(element)))
					yield return element;
		}

		public static void Each<T>(this IEnumerable<T> ie, Action<T, int> action)
		{
			var i = 0;
			foreach (var e in ie) action(e, i++);
		}

		#region None();

		public static bool None<T>(this IEnumerable<T> items)
		{
			return !items.Any();
		}

		public static bool None<T>(this IEnumerable<T> items, Func<T, bool> predicate)
		{
			return !items.Any(predicate);
		}

		#endregion

		public static IEnumerable<T> Flatten<T>(this IEnumerable<IEnumerable<T>> collection)
		{
			return collection.SelectMany(x => x);
		}

		public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
		{
			return collection == null || collection.Count == 0;
		}

		/// <summary>
		/// The loop never ends; callers must bound the result, for example with Take.
		/// </summary>
		public static IEnumerable<T> Infinite<T>(Func<int, T> generator)
		{
			int i = 0;
			while (true)
				yield return generator(i++);
		}

		/// <summary>
		/// Draws one item with probability proportional to its weight in a single pass. Items with
		/// weight zero or less are filtered out, and a null weightFunc gives every item weight 1.
		/// </summary>
		private static bool TryRandom<T>(this IEnumerable<T> source, Func<T, int> weightFunc, System.Random random, out T value)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			if (weightFunc == null)
			{
				weightFunc = v => 1;
			}
			var enumerable =
				from v in source.Select(v => new { Value = v, Weight = weightFunc(v) })
				where v.Weight > 0
				select v;

			if (random == null)
			{
				var service = CommonServiceFactory.GetService<IRandom>();
				random = service.Random;
			}
			using (var enumerator = enumerable.GetEnumerator())
			{
				if (!enumerator.MoveNext())
				{
					value = default(T);
					return false;
				}
				var current = enumerator.Current;
				T item = current.Value;
				int totalWeight = current.Weight;
				while (enumerator.MoveNext())
				{
					current = enumerator.Current;
					// checked raises OverflowException once the running weight total passes
					// int.MaxValue.
					totalWeight = checked(totalWeight + current.Weight);
					// The newest item replaces the current pick with probability weight / total so
					// far; for weights 1 then 3, Next(4) < 3 picks the second item 3 times in 4.
					if (random.Next(totalWeight) < current.Weight)
					{
						item = enumerator.Current.Value;
					}
				}
				value = item;
				return true;
			}
		}

		#region RandomOrDefault

		/// <summary>
		/// I didn't dare try to figure how to change this source: http://blogs.msdn.com/b/pfxteam/archive/2009/02/19/9434171.aspx, so the naming convention
		/// continues to pretend it comes from someplace else.
		/// </summary>
		public static T RandomOrDefault<T>(this IEnumerable<T> source, Func<T, int> weightFunc = null, System.Random random = null)
		{
			T t;
			// The success flag is ignored, so an empty or all-zero-weight source yields
			// default(T).
			EnumerableExtensions.TryRandom<T>(source, weightFunc, random, out t);
			return t;
		}

		public static T Random<T>(this IEnumerable<T> source, Func<T, int> weightFunc = null, System.Random random = null)
		{
			T t;
			if (EnumerableExtensions.TryRandom<T>(source, weightFunc, random, out t))
			{
				return t;
			}
			throw new ArgumentException("source contains no elements having weight > 0.", "source");
		}

		#endregion

		public static T PickRandomWeighted<T>(this IEnumerable<Tuple<T, double>> enumerable, System.Random random)
		{
			var itemsWithWeightRanges = new List<ObjectExtensions.ItemWithWeightRange<T>>();
			var total = 0.0;
			var rangeStart = 0.0;

			foreach (var pair in enumerable)
			{
				total += pair.Item2;
				var itemWithWeightRange = new ObjectExtensions.ItemWithWeightRange<T>
				{
					Item = pair.Item1,
					Start = rangeStart,
					End = rangeStart + pair.Item2
				};
				itemsWithWeightRanges.Add(itemWithWeightRange);
				rangeStart = itemWithWeightRange.End;
			}
			// Empty input, or weights summing to zero or less, throw here.
			if (total <= 0.0)
			{
				throw new InvalidOperationException("Total weight must be greater than 0.0");
			}
			// NextDouble lies in [0,1), so the draw lies in [0,total); for weights 2.0 and 1.0 the
			// ranges are [0,2) and [2,3), and a draw of 2.4 picks the second item.
			var selectedWeight = random.NextDouble()*total;
			foreach (
				var weightedItem in itemsWithWeightRanges.Where(weightedItem => selectedWeight < weightedItem.End))
			{
				return weightedItem.Item;
			}
			// Returns the last item when no range end exceeds the draw.
			return itemsWithWeightRanges.Last().Item;
		}

		/// <summary>
		/// Whole-number weights, drawn as the double weights above: for weights 1 and 3 a draw below 1
		/// picks the first item and any other the second.
		/// </summary>
		public static T PickRandomWeighted<T>(this IEnumerable<Tuple<T, int>> enumerable, System.Random random)
		{
			return enumerable.Select(pair => new Tuple<T, double>(pair.Item1, pair.Item2)).PickRandomWeighted(random);
		}

		public static List<T> PickRandomWeightedMultiple<T>(this IEnumerable<Tuple<T, double>> enumerable, int count, System.Random random)
		{
			var selections = new List<T>();

			while (count-- > 0 && enumerable.Any())
			{
				var randomSelection = enumerable.PickRandomWeighted(random);
				selections.Add(randomSelection);
				// Drops every tuple whose item equals the one just picked, so items are not
				// repeated, and ToList keeps the filters from stacking lazily; the result holds at
				// most count items, fewer if the pool runs out.
				enumerable = enumerable.Where(e => !e.Item1.Equals(randomSelection)).ToList();
			}

			return selections;
		}
	}
}
