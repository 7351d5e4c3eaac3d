/*
 * Reads a key=value input file into a travel-time table and task numbers, then runs a best-first
 * search over TeamPath states. The search assigns every task to some agent and prints the elapsed
 * milliseconds and the resulting routes. FindPath orders states by cost so far plus the estimate.
 * It uses TeamPath's Equals and GetHashCode to skip states it has already expanded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Globalization;

namespace AStarSolver
{
    public class Program
    {
        /// <summary>
        /// Query for a path from start to tasks
        /// </summary>
        /// <typeparam name="loc">Type of a location</typeparam>
        /// <param name="start">Starting location</param>
        /// <param name="tasks">Task space - where should we go?</param>
        /// <param name="distanceTable">Travel times between locations</param>
        /// <param name="estimate">How far are we in our search - specify your own for different tasks</param>
        /// <returns>Path with the minimal cost - minimal based on the distance table</returns>
        public static TeamPath<loc> FindPath<loc>(List<loc> start, List<loc> tasks, double[,] distanceTable, Func<TeamPath<loc>, double> estimate)
        {
            // Membership here depends on TeamPath.Equals, so two states count as the same only
            // when every agent has the same route.
            HashSet<TeamPath<loc>> closedSet = new HashSet<TeamPath<loc>>();
            var queue = new PriorityQueue<TeamPath<loc>>();

            queue.Enqueue(0, new TeamPath<loc>(start, tasks, distanceTable));

            while (!queue.IsEmpty)
            {
                // Takes the lowest cost-plus-estimate state. The queue drops an entry only when an
                // equal state with equal priority is already queued.
                TeamPath<loc> p = queue.Dequeue();
                closedSet.Add(p);
                bool atleastOne = false;
                foreach (TeamPath<loc > sibling in p.Neighbours)
                {
                    TeamPath<loc>.seenStates++;
                    if (!closedSet.Contains(sibling))
                    {
                        atleastOne = true;
                        queue.Enqueue(sibling.TotalCost + estimate(sibling), sibling);
                    }
                }
                // When every task is taken, Neighbours yields nothing, and this returns the state.
                // The same happens if every neighbour was already expanded.
                if (!atleastOne)
                    return p;
            }
            return null;
        }

        static void Main(string[] args)
        {
            var data = new Dictionary<string, string>();

            // Only lines with exactly one '=' are kept, with spaces and a trailing ';' removed. A
            // repeated name keeps its last value.
            using (StreamReader sr = File.OpenText(args[0]))
            {
                while (sr.Peek() >= 0)
                {
                    string line = sr.ReadLine();
                    string[] splitLine = line.Split('=');
                    if (splitLine.Length == 2)
                    {
                        string name = splitLine[0].Trim();
                        string value = splitLine[1].Trim().Trim(';').Trim();
                        data[name] = value;
                    }
                }
            }

            int[] agents;
            int[] tasks;
            double[,] dtable;
            parseInputData(data, out agents, out tasks, out dtable);
            TeamEstimator<int> estimator = new TeamEstimator<int>();
            System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
            watch.Start();
            TeamPath<int> p = FindPath<int>(new List<int>(agents),
                                            new List<int>(tasks), dtable,
                                            TeamEstimator<int>.BestEstimate);
            watch.Stop();
            Console.WriteLine(watch.ElapsedMilliseconds);
            Console.WriteLine(p);
        }

        private static void parseInputData(Dictionary<string,string> data,out int[] agents, out int[] tasks, out double[,] dtable)
        {
            if (data.ContainsKey("timeLimit") && data.ContainsKey("nofAgents") && data.ContainsKey("nofTasks") && data.ContainsKey("travelAT") && data.ContainsKey("travelTT"))
            {
                int nofAgents = int.Parse(data["nofAgents"]);
                agents = new int[nofAgents];
                for (int i = 0; i < nofAgents; i++)
                {
                    // Agents get the ids -1, -2 and so on. Their start rows in the table come from
                    // TeamPath, which uses tasks.Count + j.
                    agents[i] = -1 - i;
                }
                int nofTasks = int.Parse(data["nofTasks"]);
                tasks = new int[nofTasks];
                for (int i = 0; i < nofTasks; i++)
                {
                    tasks[i] = i;
                }
                // Rows 0..nofTasks-1 hold task-to-task times, and row nofTasks+a holds agent a's
                // start-to-task times. Every row has one column per task. With 2 agents and 3
                // tasks the table is 5×3, and agent 1 uses row 4.
                dtable = new double[nofTasks + nofAgents, nofTasks];

                List<List<double>> AT = Parse2DList(data["travelAT"]);
                List<List<double>> TT = Parse2DList(data["travelTT"]);
                for (int a = 0; a < nofTasks; a++)
                {
                    for (int b = 0; b < nofTasks; b++)
                    {
                        dtable[a, b] = TT[a][b];
                    }
                }
                for (int a = 0; a < nofAgents; a++)
                {
                    for (int b = 0; b < nofTasks; b++)
                    {
                        dtable[nofTasks + a, b] = AT[a][b];
                    }
                }
            }
            else
            {
                throw new Exception("Error parsing input file. Make sure you have the following variables defined = timeLimit, nofAgents, nofTasks, travelAT, travelTT");
            }
        }
        public static List<List<double>> Parse2DList(string input)
        {
            List<List<double>> output = new List<List<double>>();
            // Bracket depth. A '[' met at depth 1 opens a new inner row.
            int level = 0;
            char[] charsToTrimTaskSep = { ',' };
            char[] charsToTrim = { '[', ']', ' ' };

            string[] inputTokens = input.Split(charsToTrimTaskSep);
            string inputToken;
            foreach (string token in inputTokens)
            {
                inputToken = token.Trim();
                foreach (char t in inputToken)
                {
                    // Tracing "[[1, 2], [3]]" gives the tokens "[[1", "2]" and "[3]]". The first
                    // token opens row 0 and adds 1, the second adds 2, and the third opens row 1
                    // and adds 3. A number before any inner '[' has no row to go into, and Last on
                    // the empty list throws.
                    if (t == '[')
                    {
                        if (level == 1)
                        {
                            output.Add(new List<double>());
                        }
                        level++;
                    }
                    if (t == ']')
                        level--;
                }
                inputToken = inputToken.Trim(charsToTrim);
                if (inputToken == "")
                    continue;
                // Read with '.' as the decimal point in any culture; a token that does not parse throws.
                double parsed = double.Parse(inputToken, CultureInfo.InvariantCulture);
                output.Last().Add(parsed);
            }
            return output;
        }
    }
}
