/*
 * Gives the search a cost estimate for the remaining tasks of a TeamPath. It reads the shared
 * DistanceTable, which TeamPath's constructor sets.
 */
using System;
using System.Linq;

namespace AStarSolver
{
    public class TeamEstimator<loc>
    {
        public static double[,] DistanceTable;
        

        private static double DumbUnderestimate(TeamPath<loc> tp)
        {
            double minTravelTime = tp.Agents.Min((agent) => agent.TravelTime);
            double minTravelTimes = minTravelTime * tp.AvailableTasks;
            return minTravelTimes;
        }
        /// <summary>
        /// Each agent's earliest arrival is its travel time plus the distance to its nearest free
        /// task. The smallest arrival is multiplied by the free-task count. For example, arrivals
        /// of 3+2 and 4+0 give 4, and with 3 tasks left the estimate is 12.
        /// </summary>
        private static double LessDumbUnderestimate(TeamPath<loc> tp)
        {
            double[] travelTimes = new double[tp.Agents.Length];
            for (int a = 0; a < travelTimes.Length; a++)
            {
                int agentLoc = tp.Agents[a].Position;
                double minDist = double.PositiveInfinity;
                for (int i = 0; i < tp.nTasks; i++)
                {
                    if (tp.AvailableTask[i] && DistanceTable[agentLoc, i] < minDist)
                    {
                        minDist = DistanceTable[agentLoc, i];
                    }
                }
                travelTimes[a] = minDist + tp.Agents[a].TravelTime;
            }
            double min = travelTimes.Min();
            // With no free task every minimum stays infinite, so the estimate is 0.
            if (double.IsPositiveInfinity(min))
                return 0;
            double minTravelTimes = min * tp.AvailableTasks;
            return minTravelTimes;
        }
        private static Func<Agent,double> h;
        public static readonly Func<TeamPath<loc>, double> BestEstimate = LessDumbUnderestimate;
    }
}
