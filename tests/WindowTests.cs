/*
 * Drives a real Form1 the way a user would: each test opens the window on a fresh thread through
 * InWindow. It clicks controls found by their designer names and reads the system's state back by
 * parsing label text with regular expressions. The form field is set only while a job runs, and
 * every helper goes through it, so helpers must be called inside a job. The Woods tests check step
 * counts against the system time, the multiplexer tests check accuracy counts, and the rule-list
 * tests check columns, sorting and the genetic algorithm report. A timer answers the file dialog
 * by filling it in and clicking open.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Classifier_System;
using LCSWin;
using Xunit;

namespace LCSTests
{
    /// <summary>
    /// One test a job of the window, driving the real Form1 as a user does, from the window's
    /// output folder.
    /// </summary>
    public class WindowTests
    {
        /// <summary>
        /// Set on the window thread by InWindow and disposed when its job ends; helpers read it
        /// only during the job.
        /// </summary>
        Form1 form;

        /// <summary>
        /// Opens the window on a thread of its own and runs the job there; a job that does not
        /// end fails instead of stopping the test run.
        /// </summary>
        void InWindow(Action job)
        {
            // The exception is caught on the window thread and rethrown on the test thread, so the
            // failure is reported by the test that ran the job.
            Exception failure = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    // Runs from the window's output folder, where the program itself starts.
                    Directory.SetCurrentDirectory(ProgramRunner.OutputFolder("LCSWin"));
                    // Other tests change the shared parameter classes; the window starts, as the
                    // program does, on their first values.
                    typeof(ZCSParameters).TypeInitializer.Invoke(null, null);
                    typeof(XCSParameters).TypeInitializer.Invoke(null, null);
                    // The using block disposes the form after the job, even when an assertion
                    // throws.
                    using (form = new Form1())
                    {
                        form.Show();
                        job();
                    }
                }
                catch (Exception e)
                {
                    failure = e;
                }
            });
            // A background thread does not keep the process alive, so a window still stuck after
            // the two-minute wait cannot block exit.
            thread.IsBackground = true;
            thread.Start();
            Assert.True(thread.Join(120000), "the window's job did not end");
            if (failure != null)
                throw new Exception("the window's job failed", failure);
        }

        /// <summary>
        /// Searches nested controls too, so radio buttons inside the group boxes are found; Single
        /// throws when the name matches none or several.
        /// </summary>
        T Find<T>(string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Control itself has no PerformClick, so the cast picks the radio button or button
        /// version; any other control type throws InvalidCastException.
        /// </summary>
        void Click(string name)
        {
            Control control = Find<Control>(name);
            if (control is RadioButton)
                ((RadioButton)control).PerformClick();
            else
                ((Button)control).PerformClick();
        }

        string Text(string name)
        {
            return Find<Control>(name).Text;
        }

        void Run(int count)
        {
            Find<TextBox>("txtCount").Text = count.ToString();
            Click("btnRun");
        }

        /// <summary>
        /// Reads the counter from "Vrijeme sustava: N"; a label in any other form leaves the group
        /// empty, and int.Parse throws.
        /// </summary>
        int Time()
        {
            return int.Parse(Regex.Match(Text("lblTime"), @"^Vrijeme sustava: (\d+)$").Groups[1].Value);
        }

        ListView Rules()
        {
            return Find<ListView>("lvRules");
        }

        /// <summary>
        /// Cells of one column in the current display order, which the sort test compares with a
        /// sorted copy.
        /// </summary>
        string[] Column(int column)
        {
            return Rules().Items.Cast<ListViewItem>().Select(i => i.SubItems[column].Text).ToArray();
        }

        [Fact]
        public void WoodsStepsFindsFoodAndRunsWithZcsAndXcs()
        {
            InWindow(() =>
            {
                // Before any step the grid holds only '.', 'o', 'H', the agent '+' and line
                // breaks.
                Assert.Matches(@"^[.oH+\n]+$", Text("lblGrid"));
                foreach (string system in new[] { "rbZCS", "rbXCS" })
                {
                    Click(system);
                    Assert.Equal(0, Time());
                    Click("btnStep");
                    Assert.Equal(1, Time());
                    // After one step the time is 1 and exactly one agent is drawn.
                    Assert.Single(Text("lblGrid"), '+');

                    // A step after the food is found first puts the food back and the agent on a
                    // new cell, from where it may find the food again at once.
                    for (int i = 0; i < 1000 && Text("lblResult") != "Hrana pronadjena!"; i++)
                        Click("btnStep");
                    Assert.DoesNotContain("H", Text("lblGrid"));
                    Click("btnStep");
                    Assert.True(Text("lblGrid").Contains("H") || Text("lblResult") == "Hrana pronadjena!", Text("lblGrid"));

                    int time = Time();
                    Click("btnFindFood");
                    // FindFood steps until the food is found; the steps it reports must equal how
                    // far the time moved, so time 40 with 12 steps must leave 52.
                    int steps = int.Parse(Regex.Match(Text("lblResult"), @"^Broj koraka do hrane = (\d+)$").Groups[1].Value);
                    Assert.Equal(time + steps, Time());

                    Run(50);
                    double average = double.Parse(Regex.Match(Text("lblResult"), @"^Prosjek koraka do hrane na 50 uzoraka = (.+)$").Groups[1].Value, CultureInfo.CurrentCulture);
                    // Run(50) averages the steps of 50 food searches, so average * 50 must equal
                    // the steps taken since FindFood: an average of 7.5 means 375 steps, compared
                    // to six decimals.
                    Assert.Equal(average * 50, Time() - time - steps, 6);
                }
            });
        }

        [Fact]
        public void NewSystemStartsLearningOver()
        {
            InWindow(() =>
            {
                // Run(30) on the default Woods with ZCS; a new system puts the time at 0 and every
                // strength back to "20".
                Run(30);
                Click("btnNewSystem");
                Assert.Equal(0, Time());
                Assert.All(Column(2), strength => Assert.Equal("20", strength));

                Click("rbMux6");
                Click("rbXCS");
                Run(300);
                Click("btnNewSystem");
                // For the multiplexer with XCS, a new system has no rules and an accuracy of 0 of
                // 0.
                Assert.Equal(0, Time());
                Assert.Equal("Tocnost: 0 od 0", Text("lblResult"));
                Assert.Empty(Rules().Items);
            });
        }

        [Fact]
        public void LoadedEnvironmentIsShown()
        {
            string file = Path.Combine(Path.GetTempPath(), "lcs-window-woods.txt");
            // A full row of trees has no cell to start on.
            File.WriteAllText(file, "....\n.oH.\n....\noooo\n");
            InWindow(() =>
            {
                // The timer ticks inside the file dialog's own loop: it types the path and opens.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                // Polls every 500 ms; the dialog is whichever open form is not the window.
                timer.Interval = 500;
                timer.Tick += (sender, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form);
                    if (dialog == null)
                        return;
                    // Stopped before typing so that a later tick cannot act on the dialog a second
                    // time.
                    timer.Stop();
                    // The file name box is the empty one of the dialog's two plain combo boxes.
                    AllControls(dialog).Single(c => c.GetType() == typeof(ComboBox) && c.Text == "").Text = file;
                    // '&' is removed because it marks the button's access key in its text.
                    AllControls(dialog).OfType<Button>().Single(b => b.Text.Replace("&", "") == "Open").PerformClick();
                };
                timer.Start();
                // Mono's dialog otherwise opens in the folder it last used, and hangs where that
                // folder is gone.
                ((OpenFileDialog)typeof(Form1).GetField("openFileDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).InitialDirectory = Path.GetTempPath();
                // Blocks until the dialog closes, which happens when the timer's tick opens the
                // file.
                Click("btnLoadEnvironment");
                // Four rows are shown; the agent '+' may stand on any free cell, so it is read
                // back as '.' before the first two rows are compared with the file.
                Assert.Equal(4, Text("lblGrid").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Length);
                Assert.Equal("....", Regex.Replace(Text("lblGrid").Split('\n')[0], "[+]", "."));
                Assert.Equal(".oH.", Regex.Replace(Text("lblGrid").Split('\n')[1], "[+]", "."));
                Run(30);
                Assert.Matches(@"^Prosjek koraka do hrane na 30 uzoraka = ", Text("lblResult"));
            });
        }

        [Fact]
        public void MultiplexerStepsAndRunsWithXcsAndZcs()
        {
            InWindow(() =>
            {
                foreach (string[] choice in new[] { new[] { "rbMux6", "rbXCS" }, new[] { "rbMux11", "rbZCS" } })
                {
                    Click(choice[0]);
                    Click(choice[1]);
                    // The state label must show as many bits as the problem has, 6 for rbMux6,
                    // followed by a one-bit action.
                    int bits = (choice[0] == "rbMux6" ? 6 : 11);
                    Click("btnStep");
                    Assert.Equal(1, Time());
                    Assert.Matches("^Stanje: [01]{" + bits + "}   Akcija: [01]$", Text("lblState"));

                    Run(3000);
                    // One step plus 3000 runs leaves the time at 3001.
                    Assert.Equal(3001, Time());
                    Match accuracy = Regex.Match(Text("lblResult"), @"^Tocnost: (\d+) od (\d+) \(");
                    int right = int.Parse(accuracy.Groups[1].Value), total = int.Parse(accuracy.Groups[2].Value);
                    // XCS scores only its exploit trials; ZCS scores all of them, and learns the
                    // 11-bit multiplexer slowly.
                    if (choice[1] == "rbXCS")
                    {
                        Assert.InRange(total, 1, 3000);
                        // XCS must be right on more than 60% of its scored trials; the ZCS total
                        // equals the time, 3001.
                        Assert.True(right > total * 0.6, Text("lblResult"));
                    }
                    else
                        Assert.Equal(3001, total);
                    Assert.InRange(right, 0, total);
                }
            });
        }

        [Fact]
        public void RuleListShowsThePopulationAndTheLastGeneticAlgorithm()
        {
            InWindow(() =>
            {
                // Default Woods with ZCS: five headers, 16-symbol conditions of 0, 1 and #, at
                // least one rule marked in the match set, and a genetic algorithm report.
                Run(20);
                Assert.Equal(new[] { "Uvjet", "Akcija", "Snaga", "U odgovarajucem skupu", "U skupu akcija" },
                    Rules().Columns.Cast<ColumnHeader>().Select(c => c.Text));
                Assert.All(Column(0), condition => Assert.Matches("^[01#]{16}$", condition));
                Assert.Contains("True", Column(3));
                Assert.StartsWith("Roditelj 1: ", Text("txtGAInfo"));

                Click("rbXCS");
                Run(50);
                // After the switch to XCS the list has eight columns, each a ColHeader, and the
                // report has a parent line, five more lines, then the child line marked for
                // subsumption.
                Assert.Equal(8, Rules().Columns.Count);
                Assert.All(Rules().Columns.Cast<ColumnHeader>(), c => Assert.IsType<ColHeader>(c));
                Assert.Matches("^Roditelj 1: .+\n(.+\n){5}Dijete 1 \\(subsumpcija\\): ", Text("txtGAInfo").Replace("\r", ""));
            });
        }

        void ClickColumn(int column)
        {
            // OnColumnClick is protected, so it is invoked by reflection to raise ColumnClick as a
            // header click does, which reaches the form's lvRules_ColumnClick handler.
            typeof(ListView).GetMethod("OnColumnClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Rules(), new object[] { new ColumnClickEventArgs(column) });
        }

        [Fact]
        public void ColumnClickSortsByValueOrByTextAndFlipsEachTime()
        {
            InWindow(() =>
            {
                Click("rbXCS");
                Run(100);
                // Predictions such as 1000 and 999.5 sort by value, not as text.
                ClickColumn(2);
                double[] predictions = Column(2).Select(p => double.Parse(p, CultureInfo.CurrentCulture)).ToArray();
                Assert.Equal(predictions.OrderBy(p => p), predictions);
                // A second click on the same column reverses the order.
                ClickColumn(2);
                predictions = Column(2).Select(p => double.Parse(p, CultureInfo.CurrentCulture)).ToArray();
                Assert.Equal(predictions.OrderByDescending(p => p), predictions);

                // Conditions sort as current-culture text, ascending on the first click and
                // descending on the next.
                ClickColumn(0);
                Assert.Equal(Column(0).OrderBy(c => c, StringComparer.CurrentCulture), Column(0));
                ClickColumn(0);
                Assert.Equal(Column(0).OrderByDescending(c => c, StringComparer.CurrentCulture), Column(0));
            });
        }

        [Fact]
        public void SwitchingBetweenWoodsAndMultiplexerXcsWorks()
        {
            InWindow(() =>
            {
                Click("rbXCS");
                Run(20);
                Click("rbMux6");
                Run(200);
                // Switching to rbMux6 restarts the time, so 200 runs leave exactly 200; back on
                // Woods the rule conditions are 16 symbols long again.
                Assert.Equal(200, Time());
                Click("rbWoods");
                Run(20);
                Assert.Matches(@"^Prosjek koraka do hrane na 20 uzoraka = ", Text("lblResult"));
                Assert.Equal(16, Column(0).First().Length);
            });
        }

        static Control[] AllControls(Control parent)
        {
            // Flattens the control tree depth first, each parent before its children, so controls
            // nested inside the dialog can be reached.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c))).ToArray();
        }
    }
}
