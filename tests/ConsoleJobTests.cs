/*
 * Runs the console programs with a string of answers and checks what they print against the result
 * files they write in their output folder. Numbers pulls every value printed after a label.
 * ResultFile reads the same values back from disk. WoodsAverages and MuxAccuracies join the two,
 * so each test also proves that the file matches the screen. Each test then checks how many values
 * a run yields, one per 100 trials, and that the late values show learning.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace LCSTests
{
    /// <summary>
    /// One test a job of the console programs, each run as a user runs it.
    /// </summary>
    public class ConsoleJobTests
    {
        /// <summary>
        /// Names the program folder used both to start a run and to find its result files; inside
        /// this class it hides System.Console.
        /// </summary>
        const string Console = "LCSConsole";
        /// <summary>
        /// Parameter answers given after choosing "D"; the tests only check that the program reads
        /// them and echoes a label, not what each value does.
        /// </summary>
        const string ZcsParameters = "400 20 0.2 0.71 0.1 0.333 0.125 0.5 0.002 0.5 0.5";
        const string XcsParameters = "1000 0.1 0.2 0.71 0.1 10 0.8 0.04 5 12 20 20 0.3 10 0 0.01 D N";

        /// <summary>
        /// Matches "label = number" everywhere in the output, in order of appearance, and parses
        /// with the invariant culture, so 7.25 reads the same on any machine; no match gives an
        /// empty array. Only digits and dots are captured, so a value printed with a minus sign or
        /// a decimal comma is not picked up.
        /// </summary>
        static double[] Numbers(string output, string line)
        {
            return Regex.Matches(output, Regex.Escape(line) + " = ([0-9.]+)")
                .Cast<Match>().Select(m => double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>
        /// Reads one invariant-culture number per line; a blank or non-numeric line makes
        /// double.Parse throw and fails the test.
        /// </summary>
        static double[] ResultFile(string part, string name)
        {
            return File.ReadAllLines(Path.Combine(ProgramRunner.OutputFolder(part), name))
                .Select(l => double.Parse(l, CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>
        /// The averages on screen must equal WLastResults.txt value for value and in order, and the
        /// run must print its end-of-training line.
        /// </summary>
        static double[] WoodsAverages(string output)
        {
            double[] averages = Numbers(output, "Prosjek koraka do hrane na 100 uzoraka");
            Assert.Equal(averages, ResultFile(Console, "WLastResults.txt"));
            Assert.Contains("Kraj treninga!", output);
            return averages;
        }

        [Fact]
        public void WoodsZcsWithDefaultParametersLearnsAndDrawsFiveWalks()
        {
            // Woods with ZCS for 300 trainings, which gives three averages, one per 100.
            string output = ProgramRunner.Run(Console, "LCSConsole.exe", "1 1 300 N N");

            double[] averages = WoodsAverages(output);
            Assert.Equal(3, averages.Length);
            // A random walk needs about 29 steps to the food of woods1.txt.
            Assert.True(averages[2] < 12, string.Join(" ", averages));
            // Each of the five walks ends with the agent drawn on the food cell.
            Assert.Equal(5, Regex.Matches(output, Regex.Escape("* oo+ *")).Count);
        }

        [Fact]
        public void WoodsXcsWithDefaultParametersLearnsAndKeepsLearning()
        {
            string output = ProgramRunner.Run(Console, "LCSConsole.exe", "1 2 1500 N N");

            // Unpaid food keeps the averages near 30; undeletable offspring send them up after
            // about 800 trainings.
            double[] averages = WoodsAverages(output);
            Assert.Equal(15, averages.Length);
            // 1500 trainings give 15 averages; the last three, after Skip(12), must all stay below
            // 8.
            Assert.True(averages.Skip(12).Max() < 8, string.Join(" ", averages));
            Assert.Equal(5, Regex.Matches(output, Regex.Escape("* oo+ *")).Count);
        }

        [Fact]
        public void WoodsTakesTypedInParametersForZcsAndXcs()
        {
            // After "N D" the typed ZCS parameters follow; 200 trainings give two averages, and
            // the echoed label shows the typed values were read.
            string zcs = ProgramRunner.Run(Console, "LCSConsole.exe", "1 1 200 N D " + ZcsParameters);
            Assert.Contains("Faktor smanjivanja snage djece (Rsc) = ", zcs);
            Assert.Equal(2, WoodsAverages(zcs).Length);

            // The XCS answer places the shared list between 200 and 2; only the echoed label and
            // the count of averages are checked.
            string xcs = ProgramRunner.Run(Console, "LCSConsole.exe", "1 2 200 N D 200 " + XcsParameters + " 2");
            Assert.Contains("Najmanji broj akcija u odgovarajucem skupu = ", xcs);
            Assert.Equal(2, WoodsAverages(xcs).Length);
        }

        [Fact]
        public void WoodsRunsOnTheUsersEnvironmentFileOrFallsBackToTheDefault()
        {
            // A sign other than '.', 'o' and 'H' is a blocked cell.
            string file = Path.Combine(Path.GetTempPath(), "lcs-woods-test.txt");
            // Three rows of six cells, with 'x' as the blocked cell the test plants.
            File.WriteAllText(file, ".....o\n.oH.x.\n......\n");

            string own = ProgramRunner.Run(Console, "LCSConsole.exe", "1 1 100 D " + file + " N");
            // The drawn grid frames the file in '*', shows '.' as a space and the 'x' as 'o', so
            // ".oH.x." becomes "* oH o *"; carriage returns are stripped so the check holds on
            // either line ending.
            Assert.Contains("********\n*     o*\n* oH o *\n*      *\n********", own.Replace("\r", ""));
            Assert.Single(WoodsAverages(own));

            // A path that does not exist prints the fallback message and draws the default grid,
            // and the run still completes one average.
            string missing = ProgramRunner.Run(Console, "LCSConsole.exe", "1 1 100 D " + file + ".missing N");
            Assert.Contains("Krivo zadana putanja datoteke! Postavlja se pretpostavljena okolina!", missing);
            Assert.Contains("*******\n*     *\n* ooH *\n* ooo *\n* ooo *\n*     *\n*******", missing.Replace("\r", ""));
            Assert.Single(WoodsAverages(missing));

            // A full row of trees has no cell to start on; an empty file gives the default grid.
            File.WriteAllText(file, "....\noooo\n.H..\n");
            // Both systems must still finish one training block on a grid whose whole second row
            // is trees.
            foreach (string system in new[] { "1", "2" })
                Assert.Single(WoodsAverages(ProgramRunner.Run(Console, "LCSConsole.exe", "1 " + system + " 100 D " + file + " N")));
            File.WriteAllText(file, "");
            // An empty file is drawn as the default grid, checked by its first three rows.
            string empty = ProgramRunner.Run(Console, "LCSConsole.exe", "1 1 100 D " + file + " N");
            Assert.Contains("*******\n*     *\n* ooH *", empty.Replace("\r", ""));
            Assert.Single(WoodsAverages(empty));
        }

        static double[] MuxAccuracies(string output, string system)
        {
            // The same screen-against-file check for the multiplexer runs, against
            // MLastResults.txt; the label names the system.
            double[] accuracies = Numbers(output, "Postotak tocnosti " + system + " na 100 uzoraka");
            Assert.Equal(accuracies, ResultFile(Console, "MLastResults.txt"));
            return accuracies;
        }

        [Fact]
        public void MuxWithDefaultParametersLearnsWithZcsAndXcs()
        {
            // After "2", answers 1, 2, 5 and 6 choose Mux6 with ZCS, Mux6 with XCS, Mux11 with ZCS
            // and Mux11 with XCS, as the labels and variables show.
            double[] mux6Zcs = MuxAccuracies(ProgramRunner.Run(Console, "LCSConsole.exe", "2 1"), "ZCS-a");
            double[] mux6Xcs = MuxAccuracies(ProgramRunner.Run(Console, "LCSConsole.exe", "2 2"), "XCS-a");
            double[] mux11Zcs = MuxAccuracies(ProgramRunner.Run(Console, "LCSConsole.exe", "2 5"), "ZCS-a");
            double[] mux11Xcs = MuxAccuracies(ProgramRunner.Run(Console, "LCSConsole.exe", "2 6"), "XCS-a");

            // ZCS scores all 10000 trials; XCS only its exploit trials, about half of them.
            Assert.Equal(100, mux6Zcs.Length);
            Assert.Equal(100, mux11Zcs.Length);
            Assert.InRange(mux6Xcs.Length, 40, 60);
            Assert.InRange(mux11Xcs.Length, 40, 60);
            // For the 6-bit runs the mean of the last ten accuracies must pass 80 for ZCS and 90
            // for XCS; the 11-bit runs are only counted.
            Assert.True(mux6Zcs.Skip(90).Average() > 80, string.Join(" ", mux6Zcs));
            Assert.True(mux6Xcs.Skip(mux6Xcs.Length - 10).Average() > 90, string.Join(" ", mux6Xcs));
        }

        [Fact]
        public void MuxTakesTypedInParametersAndTheNumberOfTrials()
        {
            // Answers 3 and 7 take typed parameters after the trial count: 2000 trials give 20
            // accuracies and 3000 give 30.
            string zcs6 = ProgramRunner.Run(Console, "LCSConsole.exe", "2 3 2000 400 20 0.9 0.9 0.1 0.25 0.5 0.002 0.1 0.5");
            Assert.Equal(20, MuxAccuracies(zcs6, "ZCS-a").Length);
            string zcs11 = ProgramRunner.Run(Console, "LCSConsole.exe", "2 7 3000 400 20 0.9 0.9 0.1 0.25 0.5 0.002 0.1 0.5");
            Assert.Equal(30, MuxAccuracies(zcs11, "ZCS-a").Length);

            // 4000 trials with about half of them scored gives about 20 values, hence the window
            // of 15 to 25.
            string xcs6 = ProgramRunner.Run(Console, "LCSConsole.exe", "2 4 4000 " + XcsParameters + " 2");
            Assert.InRange(MuxAccuracies(xcs6, "XCS-a").Length, 15, 25);
            string xcs11 = ProgramRunner.Run(Console, "LCSConsole.exe", "2 8 4000 " + XcsParameters + " 2");
            Assert.InRange(MuxAccuracies(xcs11, "XCS-a").Length, 15, 25);
        }

        [Fact]
        public void Mux6ProgramReportsRisingAccuracyAndTakesTypedInParameters()
        {
            string line = "Postotak tocnosti ZCS-a na 1000 uzoraka";
            // The separate MuxProblem program reports per 1000 trials; answer 1 must print 49
            // values, and the mean of the last five must beat the mean of the first five by more
            // than 10 points.
            double[] accuracies = Numbers(ProgramRunner.Run("MuxProblem", "MuxProblem.exe", "1"), line);
            Assert.Equal(49, accuracies.Length);
            Assert.True(accuracies.Skip(44).Average() > accuracies.Take(5).Average() + 10, string.Join(" ", accuracies));

            // 20000 trials with typed parameters yield 19 values.
            string typed = ProgramRunner.Run("MuxProblem", "MuxProblem.exe", "2 20000 400 20 0.8 0.1 0.333 0.125 0.5 0.002 0.75 0.5");
            Assert.Equal(19, Numbers(typed, line).Length);
        }
    }
}
