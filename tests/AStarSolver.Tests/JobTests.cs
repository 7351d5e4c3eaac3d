/*
 * Tests the solver both through its entry point and through its static methods, on one instance of
 * two agents and three tasks. RunMain writes the input to a temporary file, runs Main on it and
 * captures Console output. Solve calls FindPath directly with the caller's estimate. The remaining
 * tests check the printed assignment, how StepBack undoes a step, and the number parsing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Xunit;

namespace AStarSolver.Tests
{
    // One class, so the tests run one at a time: the distance tables are static and Main writes to Console.
    public class JobTests
    {
        const string Agents = "travelAT = [[1,5,9],[10,6,2]];\n";
        const string Tasks = "travelTT = [[0,4,8],[4,0,4],[8,4,0]];\n";
        const string Header = "timeLimit = 100;\nnofAgents = 2;\nnofTasks = 3;\n";

        // Task rows first, then one row per agent start, as Main lays the table out.
        static readonly double[,] Table = { { 0, 4, 8 }, { 4, 0, 4 }, { 8, 4, 0 }, { 1, 5, 9 }, { 10, 6, 2 } };

        static string RunMain(string data)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, data);
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // The string array is wrapped in an object array so that Invoke passes it as
                // Main's single args parameter.
                typeof(Program).Assembly.EntryPoint.Invoke(null, new object[] { new[] { file } });
                return output.ToString();
            }
            finally
            {
                // Restoring Console.Out here keeps later tests from writing into a discarded
                // StringWriter, even when Main throws.
                Console.SetOut(console);
                File.Delete(file);
            }
        }

        static TeamPath<int> Solve(Func<TeamPath<int>, double> estimate)
        {
            return Program.FindPath(new List<int> { -1, -2 }, new List<int> { 0, 1, 2 }, Table, estimate);
        }

        [Fact]
        public void MainPrintsTheTimeAndTheOptimalAssignment()
        {
            string[] lines = RunMain(Header + Agents + Tasks).Split(Environment.NewLine);
            Assert.True(long.TryParse(lines[0], out _));
            Assert.Equal("[[0, 1], [2]];", lines[1]);
        }

        [Fact]
        public void MainStopsWhenANameIsMissing()
        {
            // A failure inside Main reaches the test wrapped by Invoke, so the message is read
            // from InnerException.
            var e = Assert.Throws<TargetInvocationException>(() => RunMain(Header + Agents));
            Assert.StartsWith("Error parsing input file", e.InnerException.Message);
        }

        [Fact]
        public void FindPathWithTheCallersEstimateReachesTheLeastCost()
        {
            TeamPath<int> own = Solve(tp => 0);
            // The total adds up arrival times: agent one reaches task 0 at 1 and task 1 at 1+4=5,
            // and agent two reaches task 2 at 2, so 1+5+2=8.
            Assert.Equal(8, own.TotalCost);
            Assert.Equal(Solve(TeamEstimator<int>.BestEstimate).TotalCost, own.TotalCost);
        }

        [Fact]
        public void StepBackReopensTheLastTaskAndTakesItsArrivalTimeOff()
        {
            TeamPath<int> solved = Solve(TeamEstimator<int>.BestEstimate);
            TeamPath<int> back = solved.StepBack(0);
            Assert.True(back.AvailableTask[1]);
            Assert.Equal(1, back.AvailableTasks);
            // Undoing task 1 removes its arrival time of 5 from the total, which leaves 3.
            Assert.Equal(solved.TotalCost - 5, back.TotalCost);
            Assert.Equal("[[0], [2]];", back.ToString());
            // After task 0 is also undone, agent one has no task left, so a further StepBack
            // yields null.
            Assert.Null(back.StepBack(0).StepBack(0));
        }

        [Fact]
        public void Parse2DListStartsARowAtEachInnerBracket()
        {
            List<List<double>> rows = Program.Parse2DList("[[1,2],[3,4]]");
            Assert.Equal(new[] { 1.0, 2.0 }, rows[0]);
            Assert.Equal(new[] { 3.0, 4.0 }, rows[1]);
            Assert.Equal(2, rows.Count);
            Assert.Throws<FormatException>(() => Program.Parse2DList("[[1,x]]"));
            CultureInfo culture = CultureInfo.CurrentCulture;
            // German culture writes decimals with a comma, so 1.5 parsing correctly here shows the
            // parser does not depend on the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(1.5, Program.Parse2DList("[[1.5]]")[0][0]);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
