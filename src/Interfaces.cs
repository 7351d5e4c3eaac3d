using System;
using System.Collections;
using System.Collections.Generic;

namespace AStarSolver {
	/// <summary>
	/// An interface for utilities that return the distance between two points
	/// </summary>
	internal interface IDistanceMetric<Node> {
		/// <summary>
		/// Returns the distance between two points.
		/// </summary>
		double Distance(Node a, Node b);
	}

	/// <summary>
	/// An interface for objects that can query for their neighbours
	/// </summary>
	/// <typeparam name="N">Type of the object that has neighbours</typeparam>
	internal interface IHasNeighbours<N> {
		/// <summary>
		/// Every state one step away from this one.
		/// </summary>
		IEnumerable<N> Neighbours {
			get;
		}
	}


}
