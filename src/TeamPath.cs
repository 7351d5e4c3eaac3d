/*
 * Models one search state: each agent's route, the set of still-free tasks, and the summed cost.
 * Neighbours builds each successor by letting one agent take one free task, through Agent.MoveTo
 * and the private constructor. That constructor copies the agent array and bit set, so states
 * never share mutable parts. The public constructor sets the distance table shared by Agent,
 * TeamEstimator and TeamPath, so a new search overwrites it for all of them. Equals and
 * GetHashCode compare routes, letting the search's set and queue spot repeated states.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace AStarSolver {
	/// <summary>
	/// Represents one path of many, along with the cost of the path, such as distance
	/// </summary>
	/// <typeparam name="loc">Location type</typeparam>
	public class TeamPath<loc> : IHasNeighbours<TeamPath<loc>> {

		/// <summary>
		/// Cost of the current path, such as distance
		/// </summary>
		public double TotalCost { get; private set; }

        public Agent[] Agents { get; private set; }
        public BitArray AvailableTask { get; private set; }

        public static double[,] DistanceTable { get; private set; }
        public static List<Tuple<int, int>> Egdes { get; private set; }
        /// <summary>
        /// Counts generated neighbours. FindPath increments it, and the public constructor resets
        /// it.
        /// </summary>
        public static long seenStates;

        public int AvailableTasks { get; private set; }
        public int nTasks { get { return AvailableTask.Length; } }

        /// <summary>
        /// The cost adds each task's arrival time. For example, an agent moving a distance of 5
        /// reaches time 5, adding 5. A further move of 2 reaches time 7, adding 7, for a total of
        /// 12. A backwards step subtracts the arrival time of the task being removed.
        /// </summary>
        private TeamPath(Agent movedAgent, int agentIndex, TeamPath<loc> orig, bool backwards = false)
        {
            Agents = new Agent[orig.Agents.Length];
            AvailableTask = new BitArray(orig.AvailableTask);
            Array.Copy(orig.Agents, this.Agents, this.Agents.Length);
            double addedCost;
            if (backwards)
            {
                // The array still holds the original agent here, so this frees the task it is
                // leaving. Assigning movedAgent comes only after this.
                AvailableTask[Agents[agentIndex].Position] = true;
                AvailableTasks = orig.AvailableTasks + 1;
                addedCost = -Agents[agentIndex].TravelTime;
            }
            else
            {
                AvailableTask[movedAgent.Position] = false;
                AvailableTasks = orig.AvailableTasks - 1;
                addedCost = movedAgent.TravelTime;
            }
            Agents[agentIndex] = movedAgent;
            TotalCost = orig.TotalCost + addedCost;
        }
        public TeamPath(List<loc> start, List<loc> tasks, double[,] distanceTable)
        {
            TotalCost = 0;
            AvailableTask = new BitArray(tasks.Count, true);
            AvailableTasks = tasks.Count;
            TeamPath<loc>.DistanceTable = distanceTable;
            Agent.DistanceTable = distanceTable;
            TeamEstimator<loc>.DistanceTable = distanceTable;
            Egdes = new List<Tuple<int, int>>();
            int i = 0;
            // Adds each task pair once with the larger index first. The agent start rows follow,
            // and i continues from tasks.Count so it matches those rows.
            for (; i < tasks.Count; i++)
			{
				for(int j = 0; j < tasks.Count; j++)
				{
					if(j < i)
					{
						Egdes.Add(new Tuple<int, int>(i, j));
					}
				}
			}
			for(int j = 0; j < start.Count; j++)
			{
				for(int k = 0; k < tasks.Count; k++)
				{
					Egdes.Add(new Tuple<int, int> (i, k));
				}
				i++;
			}
			EdgeSorter sorter = new EdgeSorter(TeamPath<loc>.DistanceTable);
			Egdes.Sort(sorter);
            Agents = new Agent[start.Count];
            for (int j = 0; j < start.Count; j++)
            {
                // Each agent starts at its own row of the table, after the task rows.
                Agents[j] = new Agent(tasks.Count + j);
            }
            seenStates = 0;
		}
		
		/// <summary>
		/// Override the equals operator so that it would properly Distinct the list of paths
		/// </summary>
		/// <param name="obj">Object to compare</param>
		public override bool Equals(object obj) {
			// Compares agents in order and walks each route from its last step back to the start.
			// States are equal only when agent counts and every step match.
			TeamPath<loc> tp = obj as TeamPath<loc>;

            IEnumerator thisA = this.Agents.GetEnumerator();
            IEnumerator otherA = tp.Agents.GetEnumerator();
            while (thisA.MoveNext())
            {
                if (otherA.MoveNext())
                {
                    IEnumerator seen = (thisA.Current as Agent).Path.GetEnumerator();
                    IEnumerator other = (otherA.Current as Agent).Path.GetEnumerator();
                    while (seen.MoveNext())
                    {
                        if (!other.MoveNext())
                        {
                            return false;
                        }
                        if (!other.Current.Equals(seen.Current))
                        {
                            return false;
                        }
                    }
                    if (other.MoveNext())
                        return false;
                }
            }
            if (otherA.MoveNext())
                return false;
            return true;
        }

		/// <summary>
		/// Override the GetHashCode operator so that it would properly Distinct the list of paths
		/// </summary>
		public override int GetHashCode()
		{
				var seed = 37;
				foreach(Agent a in this.Agents)
				{
				    // Multiplication wraps on overflow. The hash is built only from route steps,
				    // so states that are equal by Equals get equal hashes.
				    seed *= 1369;
					
					foreach (int t in a.Path)
					{
						seed *= 397;
						seed += t.GetHashCode();
					}
				}
				return seed;
        }

        /// <summary>
        /// Generate the neighbour in which the given agent moves to the given task
        /// </summary>
        public TeamPath<loc> GenerateNeighbour(int task, int agentIndex)
        {
            Agent newAgent = this.Agents[agentIndex].MoveTo(task);
            if (newAgent == null)
                return null;
            return new TeamPath<loc>(newAgent, agentIndex, this);
        }
        public IEnumerable<TeamPath<loc>> Neighbours
        {
            get
            {
                // Yields one state per free task per agent. For example, 3 free tasks and 2 agents
                // give 6 neighbours.
                for (int index = 0; index < AvailableTask.Length; index++)
                {
                    if (AvailableTask[index])
                    {
                        for (int agentIndex = 0; agentIndex < Agents.Length; agentIndex++)
                        {
                            TeamPath<loc> sib = GenerateNeighbour(index, agentIndex);
                            if (sib != null)
                                yield return sib;
                        }
                    }

                }
            }
        }

        public TeamPath<loc> StepBack(int agentIndex)
        {
            // Returns null when the agent is still at its start.
            Agent prevAgent = Agents[agentIndex].StepBack();
            if (prevAgent != null)
                return new TeamPath<loc>(prevAgent, agentIndex, this, true);
            return null;
        }

        // Display the list of all points in the current path
        public override string ToString()
        {
            string output = "[";
            foreach(Agent a in Agents)
            {
                output += a.ToString() + ", ";
                
            }
            // The start is left out of each route. An agent that went from its start to 3 and then
            // 1 prints as [3, 1], and the whole state prints like "[[3, 1], [0]];".
            output= output.Trim(new[] { ' ', ',' });
            return output + "];";
        }
    }
    class EdgeSorter : IComparer<Tuple<int, int>>
    {
        double[,] ValueTable;
        public EdgeSorter(double[,] valueTable)
        {
            ValueTable = valueTable;
        }
        public int Compare(Tuple<int, int> x, Tuple<int, int> y)
        {
            // Math.Sign reduces the difference to -1, 0 or 1, so edges sort by ascending table
            // value.
            var xx =ValueTable[x.Item1, x.Item2] - ValueTable[y.Item1, y.Item2];
            return Math.Sign(xx);
        }
    }
}
