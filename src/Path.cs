using System;
using System.Collections;
using System.Collections.Generic;

namespace AStarSolver {
	
	/// <summary>
	/// A linked list that represents the path travelled by an object
	/// </summary>
	/// <typeparam name="loc">Type of location</typeparam>
	public class Path<loc> : IEnumerable<loc> {
		
        /// <summary>
        /// Last location visited
        /// </summary>
        public loc LastStep { get; private set; }
        /// <summary>
        /// Path until last location visited
        /// </summary>
        public Path<loc> PreviousSteps { get; private set; }


        /// <summary>
        /// Nodes are never changed after construction, so paths that branch from a common prefix
        /// share its nodes.
        /// </summary>
        private Path(loc lastStep, Path<loc> previousSteps)
        {
            LastStep = lastStep;
            PreviousSteps = previousSteps;
        }

        /// <summary>
        /// Create a new path with only a start specified
        /// </summary>
        /// <param name="start">Starting location</param>
        public Path(loc start) : this(start, null)
		{}

        /// <summary>
        /// Generates a new path with an extra step appended
        /// </summary>
        /// <param name="step">Step to append to the path</param>
        /// <returns>A new Path containing step after the current path</returns>
		public Path<loc> AddStep( loc step )
		{
			return new Path<loc>( step, this );
		}

        /// <summary>
        /// Generates a new path with the last step removed
        /// </summary>
        /// <returns>The path until the not yet last step</returns>
        public Path<loc> StepBack() {
			// A path holding only its start cannot step back, so it gives null.
			if (PreviousSteps == null) return null;
			return new Path<loc>(PreviousSteps.LastStep, PreviousSteps.PreviousSteps);
		}

        /// <summary>
        /// Yields locations from the newest back to the start, which is the reverse of the order
        /// travelled.
        /// </summary>
        public IEnumerator<loc> GetEnumerator() {
            Path<loc> p = this;
            while (p != null) {
                yield return p.LastStep;
                p = p.PreviousSteps;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }

        /// <summary>
        /// The start node prints as empty, so the text lists only the steps taken, oldest first,
        /// each followed by ", ".
        /// </summary>
        public override string ToString() {
            if (PreviousSteps == null) return "";
            return PreviousSteps.ToString() + LastStep.ToString() + ", ";
            
        }

		
    }
}
