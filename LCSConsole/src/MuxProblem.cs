/*
 * Runs the 6-bit and 11-bit multiplexer problems against either a ZCS or an XCS classifier system.
 * Run sets the shared static move to 4 or 8, fills the chosen system's static parameters with
 * defaults or console input, and calls RunMux. RunMux builds one system and repeatedly calls
 * StepInto, which draws random input bits with State, works out the right answer with Corect, and
 * rewards the system 100 or 0. Accuracy over each block of 100 counted samples is printed and
 * written to MLastResults.txt.
 */
using System;
using Classifier_System;
using System.IO;

namespace LCSConsole
{
    public class MuxProblem
    {
        /// <summary>
        /// Number of data bits, which is also the shift that reaches the address bits: 4 for the
        /// 6-bit problem (2 address bits), 8 for the 11-bit one (3 address bits). State, Corect and
        /// the parameter setups all read it.
        /// </summary>
        static int move = 4;

        /// <summary>
        /// The getter returns the shift (4 or 8), not the problem size, while the setter takes a
        /// size: 11 selects 8 and any other value, including 6, selects 4.
        /// </summary>
        public static int Mux
        {
            get { return move; }
            set
            {
                if (value == 11)
                    move = 8;
                else
                    move = 4;
            }
        }

        /// <summary>
        /// Builds a random input of 6 or 11 bits, each set with probability 0.5, so the value lies
        /// in 0..63 or 0..2047.
        /// </summary>
        private static int State()
        {
            int S = 0;
            int b = (move == 4 ? 6 : 11);
            // i walks the single-bit masks 1, 2, 4, ... and stops on reaching 1 << b, so exactly b
            // bits are visited; for b = 6 the masks run from 1 to 32.
            for (int i = 1; (i ^ (1 << b)) != 0; i <<= 1)
                if (ZCSParameters.rand.NextDouble() < 0.5)
                    S |= i;
            return S;
        }

        /// <summary>
        /// Returns the multiplexer output: the bits above move form an address that picks one of
        /// the low data bits.
        /// </summary>
        private static int Corect(int state)
        {
            int corect = 0;
            // Since State sets nothing above bit b-1, shifting out the data bits leaves only the
            // address: 0 to 3 in the 6-bit case, 0 to 7 in the 11-bit case.
            corect = state >> move;
            // Example: state 36 (100100) gives address 36 >> 4 = 2, and bit 2 of 36 is 1, so the
            // right action is 1.
            corect = (state >> corect) & 1;
            return corect;
        }

        /// <summary>
        /// Default ZCS settings; the condition length follows move so it equals the bit count from
        /// State, and one action bit fits the 0 or 1 answer from Corect.
        /// </summary>
        private static void DefParamZCS()
        {
            ZCSParameters.CondSize = (move == 4 ? 6 : 11);
            ZCSParameters.ActSize = 1;
            ZCSParameters.P = 400;
            ZCSParameters.S0 = 20;
            ZCSParameters.Beta = 0.9;
            ZCSParameters.Tau = 0.9;
            ZCSParameters.Pwld = 0.1;
            ZCSParameters.Pga = 0.25;
            ZCSParameters.Pc = 0.5;
            ZCSParameters.Pm = 0.002;
            ZCSParameters.Rsc = 0.1;
            ZCSParameters.Phi = 0.5;
        }

        /// <summary>
        /// Default XCS settings, with condition and action sizes chosen the same way as for ZCS.
        /// </summary>
        private static void DefParamXCS()
        {
            XCSParameters.ConditionSize = (move == 4 ? 6 : 11);
            XCSParameters.ActionSize = 1;
            XCSParameters.N = 1000;
            XCSParameters.Alfa = 0.1;
            XCSParameters.Beta = 0.2;
            XCSParameters.Gamma = 0.71;
            XCSParameters.Delta = 0.1;
            XCSParameters.Eps0 = 10;
            XCSParameters.Kappa = 0.8;
            XCSParameters.Mi = 0.04;
            XCSParameters.Ni = 5;
            XCSParameters.TauGa = 12;
            XCSParameters.TauDel = 20;
            XCSParameters.TauSub = 20;
            XCSParameters.WildCardProb = 0.3;
            XCSParameters.pInit = 10;
            XCSParameters.epsInit = 0;
            XCSParameters.FInit = 0.01;
            XCSParameters.GASubsumption = true;
            XCSParameters.ActionSetSubsumption = false;
            XCSParameters.TauMinMatchSetActions = 2;
        }

        /// <summary>
        /// Reads the iteration count and each ZCS parameter from the console, then runs; sizes are
        /// not asked because they follow from move.
        /// </summary>
        private static void SetParamZCS()
        {
            ZCSParameters.CondSize = (move == 4 ? 6 : 11);
            ZCSParameters.ActSize = 1;

            Console.WriteLine();
            Console.WriteLine("Podesi parametre ZCS-a:");

            Console.Write("Broj iteracija izvodjenja = ");
            // Convert throws FormatException on non-numeric text and nothing here catches it;
            // counts under 1000 are later replaced by 10000 in RunMux.
            int num = System.Convert.ToInt32(Console.ReadLine());

            Console.Write("Velicina populacije (P) = ");
            ZCSParameters.P = System.Convert.ToInt32(Console.ReadLine());

            Console.Write("Pocetna vrijednost snage (S0) = ");
            ZCSParameters.S0 = System.Convert.ToDouble(Console.ReadLine());

            Console.Write("Parametar Beta = ");
            ZCSParameters.Beta = System.Convert.ToDouble(Console.ReadLine());

            Console.Write("Parametar Tau = ");
            ZCSParameters.Tau = System.Convert.ToDouble(Console.ReadLine());

            Console.Write("Vjerojatnost odabira wildcard simbola pri stvaranju pravila (Pwld) = ");
            ZCSParameters.Pwld = System.Convert.ToDouble(Console.ReadLine());

            Console.Write("Vjerojatnost pokretanja GA-a u u pojedinoj iteraciji (Pga)= ");
            ZCSParameters.Pga = System.Convert.ToDouble(Console.ReadLine());

            Console.Write("Vjerojatnost krizanja (Pc) = ");
            ZCSParameters.Pc = System.Convert.ToDouble(Console.ReadLine());

            Console.Write("Vjerojatnost mutacije (Pm) = ");
            ZCSParameters.Pm = System.Convert.ToDouble(Console.ReadLine());

            Console.Write("Koeficijent smanjivanja snage djece (Rsc) = ");
            ZCSParameters.Rsc = System.Convert.ToDouble(Console.ReadLine());

            Console.Write("Parametar koji odredjuje pokretanje cover algoritma (Phi) = ");
            ZCSParameters.Phi = System.Convert.ToDouble(Console.ReadLine());
            RunMux(num, CFS.ZCS);
        }

        /// <summary>
        /// Same flow as SetParamZCS, for the XCS parameter set.
        /// </summary>
        private static void SetParamXCS()
        {
            XCSParameters.ConditionSize = (move == 4 ? 6 : 11);
            XCSParameters.ActionSize = 1;

            Console.WriteLine();
            Console.WriteLine("Podesi parametre XCS-a:");

            Console.Write("Broj iteracija izvodjenja = ");
            int num = System.Convert.ToInt32(Console.ReadLine());

            Console.Write("Velicina populacije = ");
            XCSParameters.N = System.Convert.ToInt32(Console.ReadLine());

            Console.Write("Parametar alfa = ");
            XCSParameters.Alfa = System.Convert.ToDouble(Console.ReadLine());

            Console.Write("Parametar beta = ");
            XCSParameters.Beta = System.Convert.ToDouble(Console.ReadLine());

            Console.Write("Parametar gama = ");
            XCSParameters.Gamma = System.Convert.ToDouble(Console.ReadLine());

            Console.Write("Parametar delta = ");
            XCSParameters.Delta = System.Convert.ToDouble(Console.ReadLine());

            Console.Write("Parametar epsilon = ");
            XCSParameters.Eps0 = System.Convert.ToDouble(Console.ReadLine());

            Console.Write("Parametar kapa = ");
            XCSParameters.Kappa = System.Convert.ToDouble(Console.ReadLine());

            Console.Write("Parametar mi = ");
            XCSParameters.Mi = System.Convert.ToDouble(Console.ReadLine());

            Console.Write("Parametar ni = ");
            XCSParameters.Ni = System.Convert.ToDouble(Console.ReadLine());

            Console.Write("Parametar tauGA = ");
            XCSParameters.TauGa = System.Convert.ToDouble(Console.ReadLine());

            Console.Write("Parametar tauDelta = ");
            XCSParameters.TauDel = System.Convert.ToInt32(Console.ReadLine());

            Console.Write("Parametar tauSub = ");
            XCSParameters.TauSub = System.Convert.ToInt32(Console.ReadLine());

            Console.Write("Vjerojatnost pojave wild card znakova = ");
            XCSParameters.WildCardProb = System.Convert.ToDouble(Console.ReadLine());

            Console.Write("Pocetna vrijednost od p = ");
            XCSParameters.pInit = System.Convert.ToDouble(Console.ReadLine());

            Console.Write("Pocetna vrijednost od epsilon = ");
            XCSParameters.epsInit = System.Convert.ToDouble(Console.ReadLine());

            Console.Write("Pocetna vrijednost od F = ");
            XCSParameters.FInit = System.Convert.ToDouble(Console.ReadLine());

            Console.Write("Koristiti postupak GA subsamtion (D - da,(Ostalo) - ne)? ");
            // Only an exact uppercase "D" turns the option on; anything else, including "d", turns
            // it off.
            XCSParameters.GASubsumption = (Console.ReadLine().Equals("D") ? true : false);

            Console.Write("Koristiti postupak Action Set Subsamtion (D - da,(Ostalo) - ne)? ");
            XCSParameters.ActionSetSubsumption = (Console.ReadLine().Equals("D") ? true : false);

            Console.Write("Najmanji broj akcija u odgovarajucem skupu = ");
            XCSParameters.TauMinMatchSetActions = System.Convert.ToInt32(Console.ReadLine());

            RunMux(num, CFS.XCS);
        }

        // Korak u istraživanje problema
        // ulaz: objekt Sustava klasifikatora
        public static bool StepInto(ZCSClassifierSystem zcs)
        {
            if (zcs == null)
                throw new ArgumentNullException();

            // exploit only records whether the chosen action matched Corect, which is what the
            // caller counts as a correct answer.
            bool exploit = false;
            int state = State();
            int corect = Corect(state);
            int action = (int)zcs.DetermineAction(Convert.ToUInt64(state));

            if (action == corect)
            {
                // The reward is 100 for the right output and 0 otherwise, and Reset follows every
                // reward before the next input is drawn.
                zcs.ReceiveReward(100.0, 1);
                exploit = true;
            }
            else
            {
                zcs.ReceiveReward(0.0, 1);
            }
            zcs.Reset(1);
            return exploit;
        }

        /// <summary>
        /// XCS version of the same single sample: it passes true to DetermineAction and
        /// RecieveReward and calls no Reset; RunMux reads Explored afterwards to decide whether the
        /// sample counts.
        /// </summary>
        public static bool StepInto(XCSClassifierSystem xcs)
        {
            if (xcs == null)
                throw new ArgumentNullException();

            bool exploit = false;
            int state = State();
            int corect = Corect(state);
            int action = (int)xcs.DetermineAction(Convert.ToUInt64(state), true);

            if (action == corect)
            {
                xcs.RecieveReward(100.0, 1, true);
                exploit = true;
            }
            else
            {
                xcs.RecieveReward(0.0, 1, true);
            }
            return exploit;
        }

        /// <summary>
        /// Runs iter samples on a new system and reports accuracy over blocks of 100 counted
        /// samples.
        /// </summary>
        private static void RunMux(int iter, CFS cs)
        {
            ZCSClassifierSystem zcs = null;
            XCSClassifierSystem xcs = null;

            if (cs == CFS.ZCS)
                zcs = new ZCSClassifierSystem();
            else
                xcs = new XCSClassifierSystem();


            int correct = 0, woCorrect = 0;
            // File.Delete does nothing when the file is missing, so each run starts a fresh
            // results file.
            File.Delete("MLastResults.txt");
            StreamWriter file = File.CreateText("MLastResults.txt");
            // Run always passes 0, so the default menu options draw 10000 samples; any count under
            // 1000 is replaced the same way.
            if (iter < 1000)
                iter = 10000;

            Console.WriteLine();
            for (int i = 0; i < iter; i++)
            {
                // Short-circuit evaluation calls only the StepInto that matches cs, and for XCS
                // Explored is read after the step it describes.
                if (cs == CFS.ZCS && StepInto(zcs))
                    correct++;

                if (cs == CFS.XCS && StepInto(xcs) && !xcs.Explored)
                    correct++;

                // ZCS counts every sample; XCS counts only samples where Explored is false, the
                // same condition that guards correct, so both counters cover the same samples.
                if (cs == CFS.ZCS || (cs == CFS.XCS && !xcs.Explored))
                    woCorrect++;

                // With exactly 100 counted samples per block, correct equals the percentage: 87
                // right answers print as 87% and write "87". A final block under 100 is neither
                // printed nor written.
                if (woCorrect % 100 == 0 && woCorrect > 0)
                {
                    Console.Write("Postotak tocnosti ");
                    if (cs == CFS.ZCS)
                        Console.Write("ZCS-a");
                    else
                        Console.Write("XCS-a");
                    Console.WriteLine(" na 100 uzoraka = " + correct + "%");
                    file.WriteLine(correct);
                    correct = 0;
                    woCorrect = 0;
                }
            }
            // Closing flushes the writer so each block value reaches the file.
            file.Close();
        }

        /// <summary>
        /// Options 1 to 4 use the 6-bit problem and 5 to 8 the 11-bit one; odd options pick ZCS,
        /// even ones XCS, and 3, 4, 7 and 8 read parameters from the console instead of using
        /// defaults.
        /// </summary>
        internal static void Run()
        {
            Console.Clear();
            Console.WriteLine(">>>>>>>>>>>>>>>>>>>> MUX <<<<<<<<<<<<<<<<<<<<");
            Console.WriteLine();
            Console.WriteLine("Opcije (broj):");
            Console.WriteLine("1.........Pokreni Mux6-ZCS s pretpostavljenim parametrima");
            Console.WriteLine("2.........Pokreni Mux6-XCS s pretpostavljenim parametrima");
            Console.WriteLine("3.........Postavi parametre i pokreni Mux6-ZCS");
            Console.WriteLine("4.........Postavi parametre i pokreni Mux6-XCS");
            Console.WriteLine("5.........Pokreni Mux11-ZCS s pretpostavljenim parametrima");
            Console.WriteLine("6.........Pokreni Mux11-XCS s pretpostavljenim parametrima");
            Console.WriteLine("7.........Postavi parametre i pokreni Mux11-ZCS");
            Console.WriteLine("8.........Postavi parametre i pokreni Mux11-XCS");
            Console.WriteLine("(Ostalo)..Izlaz");
            Console.WriteLine();
            Console.Write("Izbor: ");
            string s = Console.ReadLine();

            if (s.Equals("1"))
            {
                // move is assigned directly, so 4 here is the shift itself, not a size passed
                // through Mux.
                move = 4;
                DefParamZCS();
                RunMux(0, CFS.ZCS);
                Console.WriteLine();
                Console.WriteLine("Pritisni tipku za izlaz.");
                Console.ReadKey();
            }
            else if (s.Equals("2"))
            {
                move = 4;
                DefParamXCS();
                RunMux(0, CFS.XCS);
                Console.WriteLine();
                Console.WriteLine("Pritisni tipku za izlaz.");
                Console.ReadKey();
            }
            else if (s.Equals("3"))
            {
                move = 4;
                SetParamZCS();
                Console.WriteLine();
                Console.WriteLine("Pritisni tipku za izlaz.");
                Console.ReadKey();
            }
            else if (s.Equals("4"))
            {
                move = 4;
                SetParamXCS();
                Console.WriteLine();
                Console.WriteLine("Pritisni tipku za izlaz.");
                Console.ReadKey();
            }
            // A second chain of tests starts here; since s equals at most one option, at most one
            // branch runs, and input outside 1 to 8 just returns.
            if (s.Equals("5"))
            {
                move = 8;
                DefParamZCS();
                RunMux(0, CFS.ZCS);
                Console.WriteLine();
                Console.WriteLine("Pritisni tipku za izlaz.");
                Console.ReadKey();
            }
            else if (s.Equals("6"))
            {
                move = 8;
                DefParamXCS();
                RunMux(0, CFS.XCS);
                Console.WriteLine();
                Console.WriteLine("Pritisni tipku za izlaz.");
                Console.ReadKey();
            }
            else if (s.Equals("7"))
            {
                move = 8;
                SetParamZCS();
                Console.WriteLine();
                Console.WriteLine("Pritisni tipku za izlaz.");
                Console.ReadKey();
            }
            else if (s.Equals("8"))
            {
                move = 8;
                SetParamXCS();
                Console.WriteLine();
                Console.WriteLine("Pritisni tipku za izlaz.");
                Console.ReadKey();
            }
        }
    }
}
