/*
 * Holds one agent's route and its total travel time. Each move or step back builds a new Agent and
 * leaves the old one unchanged, so search states can share agents.
 */
using System;

namespace AStarSolver
{
    public class Agent
    {
        /// <summary>
        /// Shared by every agent. TeamPath's public constructor assigns it, so that constructor
        /// must run before MoveTo or StepBack is called.
        /// </summary>
        public static double[,] DistanceTable;
        public Path<int> Path { get; private set; }
        public double TravelTime { get; private set; }

        public int Position { get { return Path.LastStep; } }

        private Agent(Path<int> path, double travelTime)
        {
            Path = path;
            this.TravelTime = travelTime;
        }

        public Agent(int start)
        {
            this.Path = new Path<int>(start);
            this.TravelTime = 0;

        }
        public Agent MoveTo(int task)
        {
            return new Agent(this.Path.AddStep(task), this.TravelTime + DistanceTable[Path.LastStep, task]);
        }
        public Agent StepBack()
        {
            Path<int> p = this.Path.StepBack();
            if (p != null)
            {
                // Subtracts the leg from the previous stop to the current one, which undoes
                // exactly what MoveTo added for that step.
                return new Agent(p, TravelTime - DistanceTable[this.Path.PreviousSteps.LastStep, this.Position]);
            }
            return null;
        }
        public override string ToString()
        {
            return "[" + Path.ToString().Trim(new[] { ' ', ',' }) + "]";
        }
    }

}
