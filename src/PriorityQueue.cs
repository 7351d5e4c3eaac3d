using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace AStarSolver {
	/// <summary>
	/// Classic priority queue
	/// </summary>
    /// <typeparam name="V">Type of element</typeparam>
	internal class PriorityQueue<V> {
		/// <summary>
		/// Orders entries by priority. Equal priorities are ordered by the key's hash code.
		/// </summary>
		protected class ByValueType : IComparer<KeyValuePair<V, double>> {
			public int Compare(KeyValuePair<V, double> x, KeyValuePair<V, double> y) {
				// Sort by TotalCost estimation
				double dx = x.Value, dy = y.Value;
				if (dx == dy) {
					return x.Key.GetHashCode().CompareTo(y.Key.GetHashCode());
				}
				return dx.CompareTo(dy);
			}
		}
		private List<KeyValuePair<V, double>> list = new List<KeyValuePair<V, double>>();
		private static ByValueType byUtil = new ByValueType();

        /// <summary>
        /// Initialization
        /// </summary>
        public PriorityQueue()
        {
        }

        /// <summary>
        /// Adds an element to the queue
        /// </summary>
        /// <param name="item">Element to be added to the queue</param>
        /// <returns>True if the element was added, false if an equal element is already queued</returns>
        private bool _add(KeyValuePair<V, double> item) {
			int location;
			// An entry equal to one already queued is dropped without being queued.
			if (findLocation(item, out location))
				return false; // item already exists in queue
			list.Insert(location, item);
			return true;
		}

		private bool findLocation(KeyValuePair<V, double> item, out int location) {
			// The list is kept sorted ascending, so index 0 always holds the smallest priority.
			location = list.BinarySearch(item, byUtil);

			bool alreadyPresent = false;
			if (location >= 0) {
				// Equal priority and hash can still be two different states; only an equal one is a copy.
				// Equal states have equal priority, and index location keeps the order for a new one.
				alreadyPresent = list[location].Key.Equals(item.Key)
					|| list.Any(e => e.Value == item.Value && e.Key.Equals(item.Key));
			} else {
				// For an entry that is not found, BinarySearch returns the bitwise complement of the
				// insertion point, and -location-1 recovers it. For example, -3 becomes index 2.
				location = (-location) - 1;
			}

			return alreadyPresent;
		}

        /// <summary>
        /// Adds an element to the priority queue based on its priority 
        /// </summary>
        /// <param name="priority">Priority of the element, where a smaller number means higher priority</param>
        /// <param name="value">Element to be added</param>
        public void Enqueue(double priority, V value) {
            _add(new KeyValuePair<V, double>(value, priority));
        }

        /// <summary>
        /// Removes the element with the highest priority and returns it
        /// </summary>
        /// <returns>Element with the highest priority</returns>
        public V Dequeue() {
            // First() throws on an empty list, so callers check IsEmpty before calling this.
            KeyValuePair<V, double> p = list.First();
            list.RemoveAt(0);
            return p.Key;
        }

        /// <summary>
        /// Is the queue empty
        /// </summary>
        public bool IsEmpty {
            get { return !list.Any(); }
        }
	}
}
