/*
 * Runs a grid-world learning task in the console. A text map is read into an int grid where 0 is
 * blocked, 1 is empty, 3 is food and 2 marks the agent. Each step packs the agent's eight
 * neighbour cells into a 16-bit state. A ZCS or XCS classifier system picks one of eight moves
 * from that state. Reaching food pays 1000, and every other step pays 0. Run builds the grid and
 * hands it to WoodsZCS or WoodsXCS, which repeat FindFood; FindFood repeats StepInto, which calls
 * State. All of these share the one grid, changed in place, and the static parameter classes,
 * which are set before the classifier system is created.
 */
using System;
using System.IO;
using Classifier_System;

namespace LCSConsole
{
    /// <summary>
    /// Definicija mogućih tipova klasifikator sustava
    /// </summary>
    public enum CFS:int {ZCS=1, XCS};

    /// <summary>
    /// Klasa Woods implementira okolinu Woods s ilustrativnim primjerima 
    /// korištenja implementiranih klasifikator sustava ZCS i XCS
    /// </summary>
    public class Woods
    {
        /// <summary>
		/// Ispis trenutnog stanja u okolini tipa Woods
		/// </summary>
        /// <param name="env">Okolina</param>
        private static void Print(int[,] env)
        {
            // The frame is sizey + 2 stars wide: this loop writes sizey + 1 and the next line
            // writes one more. That matches each row's star, its sizey cells and its closing star,
            // so a 5-column grid gets 7 stars.
            for (int i = 0; i < env.GetLength(1) + 1; i++) Console.Write("*");
            Console.WriteLine("*");
            for (int i = 0; i < env.GetLength(0); i++)
            {
                Console.Write("*");
                for (int j = 0; j < env.GetLength(1); j++)
                {
                    // Cell codes map back to symbols: 0 (blocked) prints as 'o', 1 (empty) as a
                    // space, 2 (the agent) as '+', and anything else, in practice 3 for food, as
                    // 'H'.
                    if (env[i, j] == 0) Console.Write("o");
                    else if (env[i, j] == 1) Console.Write(" ");
                    else if (env[i, j] == 2) Console.Write("+");
                    else Console.Write("H");
                }
                Console.WriteLine("*");
            }
            for (int i = 0; i < env.GetLength(1) + 1; i++) Console.Write("*");
            Console.WriteLine("*");
        }

        /// <summary>
		/// Defaultni parametri klasifikator sustava ZCS prilagođeni okolini
		/// </summary>
        private static void DefParamZCS()
        {
            // The condition is 16 bits because State packs 8 neighbour cells at 2 bits each. The
            // action is 3 bits because StepInto understands the 8 moves 0 to 7.
            ZCSParameters.CondSize = 16;
            ZCSParameters.ActSize = 3;
            ZCSParameters.P = 400;
            ZCSParameters.S0 = 20.0;
            ZCSParameters.Beta = 0.2;
            ZCSParameters.Gamma = 0.71;
            ZCSParameters.Tau = 0.1;
            ZCSParameters.Pwld = 0.333;
            ZCSParameters.Pga = 0.125;
            ZCSParameters.Pc = 0.5;
            ZCSParameters.Pm = 0.002;
            ZCSParameters.Rsc = 0.5;
            ZCSParameters.Phi = 0.5;
        }

        /// <summary>
		/// Defaultni parametri klasifikator sustava XCS prilagođeni okolini
		/// </summary>
        private static void DefParamXCS()
        {
            // The condition and action sizes are the same as for ZCS, since they follow from the
            // State encoding and StepInto's eight moves rather than from tuning.
            XCSParameters.ConditionSize = 16;
            XCSParameters.ActionSize = 3;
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
		/// Postavljanje parametara korištenjem korisnički definiranih vrijednosti
		/// </summary>
        private static void SetParamZCS()
        {
            // The condition and action sizes are fixed before the prompts and are never asked for,
            // because they must match the State encoding and the move set.
            ZCSParameters.CondSize = 16;
            ZCSParameters.ActSize = 3;

            Console.WriteLine();
            Console.WriteLine("Podesi parametre:");
            Console.Write("Velicina populacije (P) = ");
            ZCSParameters.P = Convert.ToInt32(Console.ReadLine());
            Console.Write("Pocetna vrijednost snage (S0) = ");
            ZCSParameters.S0 = Convert.ToDouble(Console.ReadLine());
            Console.Write("Parametar Beta = ");
            ZCSParameters.Beta = Convert.ToDouble(Console.ReadLine());
            Console.Write("Parametar Gamma = ");
            ZCSParameters.Gamma = Convert.ToDouble(Console.ReadLine());
            Console.Write("Parametar Tau = ");
            ZCSParameters.Tau = Convert.ToDouble(Console.ReadLine());
            Console.Write("Vjerojatnost odabira wildcard simbola pri stvaranju pravila (Pwld) = ");
            ZCSParameters.Pwld = Convert.ToDouble(Console.ReadLine());
            Console.Write("Vjerojatnost pokretanja GA-a u u pojedinoj iteraciji (Pga)= ");
            ZCSParameters.Pga = Convert.ToDouble(Console.ReadLine());
            Console.Write("Vjerojatnost krizanja (Pc) = ");
            ZCSParameters.Pc = Convert.ToDouble(Console.ReadLine());
            Console.Write("Vjerojatnost mutacije (Pm) = ");
            ZCSParameters.Pm = Convert.ToDouble(Console.ReadLine());
            Console.Write("Faktor smanjivanja snage djece (Rsc) = ");
            ZCSParameters.Rsc = Convert.ToDouble(Console.ReadLine());
            Console.Write("Parametar koji odredjuje pokretanje cover algoritma (Phi) = ");
            ZCSParameters.Phi = Convert.ToDouble(Console.ReadLine());
        }

        /// <summary>
		/// Postavljanje parametara korištenjem korisnički definiranih vrijednosti
		/// </summary>
        private static void SetParamXCS()
        {
            // As for ZCS, these two sizes are fixed so that they match State and the eight moves.
            XCSParameters.ConditionSize = 16;
            XCSParameters.ActionSize = 3;

            Console.WriteLine();
            Console.WriteLine("Podesi parametre XCS-a:");
            Console.Write("Broj iteracija izvodjenja = ");
            int iter = Convert.ToInt32(Console.ReadLine());
            Console.Write("Velicina populacije = ");
            XCSParameters.N = Convert.ToInt32(Console.ReadLine());
            Console.Write("Parametar alfa = ");
            XCSParameters.Alfa = Convert.ToDouble(Console.ReadLine());
            Console.Write("Parametar beta = ");
            XCSParameters.Beta = Convert.ToDouble(Console.ReadLine());
            Console.Write("Parametar gama = ");
            XCSParameters.Gamma = Convert.ToDouble(Console.ReadLine());
            Console.Write("Parametar delta = ");
            XCSParameters.Delta = Convert.ToDouble(Console.ReadLine());
            Console.Write("Parametar epsilon = ");
            XCSParameters.Eps0 = Convert.ToDouble(Console.ReadLine());
            Console.Write("Parametar kapa = ");
            XCSParameters.Kappa = Convert.ToDouble(Console.ReadLine());
            Console.Write("Parametar mi = ");
            XCSParameters.Mi = Convert.ToDouble(Console.ReadLine());
            Console.Write("Parametar ni = ");
            XCSParameters.Ni = Convert.ToDouble(Console.ReadLine());
            Console.Write("Parametar tauGA = ");
            XCSParameters.TauGa = Convert.ToDouble(Console.ReadLine());
            Console.Write("Parametar tauDelta = ");
            XCSParameters.TauDel = Convert.ToInt32(Console.ReadLine());
            Console.Write("Parametar tauSub = ");
            XCSParameters.TauSub = Convert.ToInt32(Console.ReadLine());
            Console.Write("Vjerojatnost pojave wild card znakova = ");
            XCSParameters.WildCardProb = Convert.ToDouble(Console.ReadLine());
            Console.Write("Pocetna vrijednost od p = ");
            XCSParameters.pInit = Convert.ToDouble(Console.ReadLine());
            Console.Write("Pocetna vrijednost od epsilon = ");
            XCSParameters.epsInit = Convert.ToDouble(Console.ReadLine());
            Console.Write("Pocetna vrijednost od F = ");
            XCSParameters.FInit = Convert.ToDouble(Console.ReadLine());
            Console.Write("Koristiti postupak GA subsamtion (D - da,(Ostalo) - ne)? ");
            // Only the exact uppercase "D" turns the option on; "d" or an empty line leaves it
            // off.
            XCSParameters.GASubsumption = (Console.ReadLine().Equals("D") ? true : false);
            Console.Write("Koristiti postupak Action Set Subsamtion (D - da,(Ostalo) - ne)? ");
            XCSParameters.ActionSetSubsumption = (Console.ReadLine().Equals("D") ? true : false);
            Console.Write("Najmanji broj akcija u odgovarajucem skupu = ");
            XCSParameters.TauMinMatchSetActions = Convert.ToInt32(Console.ReadLine());
        }
       
        /// <summary>
		/// Vraća trenutno stanje zadanog agenta u okolini tipa Woods
		/// </summary>
        /// <param name="env">Okolina</param>
        /// <param name="posx">Prvi koordinat</param>
        /// <param name="posy">Drugi koordinat</param>
        private static ulong State(int[,] env, int posx, int posy)
        {
            // The eight neighbours are read clockwise, starting one row up (posx - 1), then
            // up-right, right, down-right, down, down-left, left and up-left. Each 2-bit code is
            // ORed in and shifted left by 2, so the first neighbour ends in bits 15 and 14. For
            // example, eight empty neighbours (1) give binary 0101010101010101, which is 21845.
            ulong state = 0;
            ulong posSt = 0;
            int sizex = env.GetLength(0);
            int sizey = env.GetLength(1);

            // Adding size - 1 before % wraps the grid at its edges: with sizex 5, row 0's upper
            // neighbour is (0 + 4) % 5 = 4, the last row. Subtracting 1 directly would give -1,
            // and % of a negative int in C# stays negative.
            posSt = (ulong)env[(posx + sizex - 1) % sizex, posy];
            state = (state | posSt) << 2;
            posSt = (ulong)env[(posx + sizex - 1) % sizex, (posy + 1) % sizey];
            state = (state | posSt) << 2;
            posSt = (ulong)env[posx, (posy + 1) % sizey];
            state = (state | posSt) << 2;
            posSt = (ulong)env[(posx + 1) % sizex, (posy + 1) % sizey];
            state = (state | posSt) << 2;
            posSt = (ulong)env[(posx + 1) % sizex, posy];
            state = (state | posSt) << 2;
            posSt = (ulong)env[(posx + 1) % sizex, (posy + sizey - 1) % sizey];
            state = (state | posSt) << 2;
            posSt = (ulong)env[posx, (posy + sizey - 1) % sizey];
            state = (state | posSt) << 2;
            posSt = (ulong)env[(posx + sizex - 1) % sizex, (posy + sizey - 1) % sizey];
            // The last neighbour is ORed in without a shift, so exactly seven 2-bit shifts fit
            // eight values into 16 bits.
            state = (state | posSt);
            
            return state;
        }

        /// <summary>
		/// Vraća novu okolinu zadanu građom čitanom iz datoteke
		/// </summary>
        /// <param name="sr">Izvor podataka</param>
        private static int[,] BuildEnvironment(StreamReader sr)
        {
            // There are two passes. The first reads the whole stream into one string with '\n'
            // after each line, counting lines as rows and taking the longest line as the column
            // count. The second maps that string into cells.
            int sizex = 0;
            int sizey = 0;
            string str = null;

            while (!sr.EndOfStream)
            {
                str = str + sr.ReadLine();
                str = str + '\n';
                sizex++;
                // Scanning back from the character before the newline just added, to the previous
                // '\n' or to -1, gives the line length str.Length - 2 - x. For example, after the
                // first line "..o", str is "..o\n", x walks from 2 to -1, and the length is 4 - 2
                // + 1 = 3.
                int x = str.Length - 2;
                while (x >= 0 && str[x] != '\n')
                    x--;
                // sizey only ever grows, so it ends as the longest line's length, and shorter
                // lines get trailing cells of 0.
                if (!((str.Length - 2 - x) <= sizey)) sizey = str.Length - 2 - x;
            }
            int[,] env = new int[sizex, sizey];
            env.Initialize();
            int i = 0;
            int j = 0;
            int row = 0;
            // Cells fill in row-major order from a running index j, so cell j sits at row j /
            // sizey and column j % sizey. For example, with sizey 4, j 9 is row 2, column 1. A
            // newline moves j to the start of the next row, so a short line leaves the rest of its
            // row at 0. Any other character advances j but leaves that cell at 0, so it blocks
            // movement. The loop does not run when sizex or sizey is zero, which covers an empty
            // file.
            for (i = 0; sizex != 0 && sizey != 0 && i < str.Length; i++, j++)
            {
                // The newline case sets j one below the next row's start because the loop's j++
                // runs after it. With sizey 4, the first newline makes row 1 and j 3, and j++ then
                // gives 4.
                if (str[i] == '.')
                    env[j / sizey, j % sizey] = 1;
                else if (str[i] == 'o')
                    env[j / sizey, j % sizey] = 0;
                else if (str[i] == 'H')
                    env[j / sizey, j % sizey] = 3;
                else if (str[i] == '\n') j = ++row * sizey - 1;
            }
            // Only '.' (1), 'o' (0) and 'H' (3) are turned into codes here. Code 2 is never
            // written, because FindFood places the agent later.
            return env;
        }

        /// <summary>
		/// Učitava podatke za okolinu iz datoteke
		/// </summary>
        /// <param name="file">Adresa datoteke</param>
        public static int[,] CreateNewEnvironment(string file)
        {
            // If the given file cannot be opened, any exception falls back to woods1.txt in the
            // current directory. An exception while opening that fallback is not caught.
            StreamReader sr;
            try
            {
                sr = new StreamReader(file);
            }
            catch (Exception)
            {
                sr = new StreamReader("woods1.txt");
            }
            int[,] env = BuildEnvironment(sr);
            // The reader is closed once the grid is built, so the returned array holds all the map
            // data.
            sr.Close();
            return env;
        }

        /// <summary>
        /// Izvršava ciklus učenja sustava ZCS za zadanu okolinu
        /// </summary>
        /// <param name="zcs">ZCS sustav</param>
        /// <param name="env">Okolina</param>
        public static bool StepInto(ZCSClassifierSystem zcs, int[,] env)
        {
            // StepInto keeps no position of its own, so the agent is found again on each call by
            // scanning for the cell that holds 2.
            int sizex = env.GetLength(0);
            int sizey = env.GetLength(1);
            int posx = 0;
            int posy = 0;

            for (posx = 0; posx < sizex; posx++)
            {
                // The inner loop stops before the last column, so without a break posy ends on
                // that column and the check after the loop tests it. With sizey 4, the loop tests
                // columns 0, 1 and 2, exits with posy 3, and the outer if tests column 3.
                for (posy = 0; posy < sizey - 1; posy++)
                    if (env[posx, posy] == 2) break;
                if (env[posx, posy] == 2) break;
            }

            // After a full scan with no match posx equals sizex, so this throws when the grid
            // holds no agent.
            if (posx == sizex || posy == sizey) throw new ArgumentException();
            // The state is taken before the move, so the classifier system decides from the cells
            // around the agent's current position.
            ulong inp = State(env, posx, posy);
            ulong action = zcs.DetermineAction(inp);
            // The old cell is cleared to empty before moving. If the move is refused, the marker is
            // put back on the same cell below.
            env[posx, posy] = 1;
            // Action numbers follow State's neighbour order: 0 up, 1 up-right, 2 right, 3
            // down-right, 4 down, 5 down-left, 6 left, 7 up-left. A move happens only if the
            // target cell is not 0. Otherwise, and for any action above 7, the position stays the
            // same. Moves wrap like State: action 2 at column 5 of a 6-column grid goes to column
            // 0.
            if (action == 0 && env[(posx + sizex - 1) % sizex, posy] != 0) posx = (posx + sizex - 1) % sizex;
            else if (action == 1 && env[(posx + sizex - 1) % sizex, (posy + 1) % sizey] != 0)
            {
                posx = (posx + sizex - 1) % sizex;
                posy = (posy + 1) % sizey;
            }
            else if (action == 2 && env[posx, (posy + 1) % sizey] != 0) posy = (posy + 1) % sizey;
            else if (action == 3 && env[(posx + 1) % sizex, (posy + 1) % sizey] != 0)
            {
                posx = (posx + 1) % sizex;
                posy = (posy + 1) % sizey;
            }
            else if (action == 4 && env[(posx + 1) % sizex, posy] != 0) posx = (posx + 1) % sizex;
            else if (action == 5 && env[(posx + 1) % sizex, (posy + sizey - 1) % sizey] != 0)
            {
                posx = (posx + 1) % sizex;
                posy = (posy + sizey - 1) % sizey;
            }
            else if (action == 6 && env[posx, (posy + sizey - 1) % sizey] != 0) posy = (posy + sizey - 1) % sizey;
            else if (action == 7 && env[(posx + sizex - 1) % sizex, (posy + sizey - 1) % sizey] != 0)
            {
                posx = (posx + sizex - 1) % sizex;
                posy = (posy + sizey - 1) % sizey;
            }
            // The landing cell's old code decides the outcome, and 3 means food. A refused move
            // leaves the agent on the cell just set to 1, so it takes the else branch.
            if (env[posx, posy] == 3)
            {
                // On food, the marker 2 overwrites the food cell and Reset closes the trial.
                // FindFood later writes 3 back, so the food is there again for the next trial.
                zcs.ReceiveReward(1000, 1);
                env[posx, posy] = 2;
                zcs.Reset(1);
                return true;
            }
            else
            {
                // Every step that does not reach food, refused moves included, pays 0. The marker
                // is written back so that the next call can find the agent.
                zcs.ReceiveReward(0, 1);
                env[posx, posy] = 2;
                return false;
            }
        }

        /// <summary>
        /// Izvršava ciklus učenja sustava XCS za zadanu okolinu
        /// </summary>
        /// <param name="xcs">XCS sustav</param>
        /// <param name="env">Okolina</param>
        public static bool StepInto(XCSClassifierSystem xcs, int[,] env)
        {
            // Scanning, encoding and moving work exactly as in the ZCS overload; only the calls to
            // the classifier system differ.
            int sizex = env.GetLength(0);
            int sizey = env.GetLength(1);
            int posx = 0;
            int posy = 0;

            for (posx = 0; posx < sizex; posx++)
            {
                for (posy = 0; posy < sizey - 1; posy++)
                    if (env[posx, posy] == 2) break;
                if (env[posx, posy] == 2) break;
            }

            if (posx == sizex || posy == sizey) throw new ArgumentException();
            ulong inp = State(env, posx, posy);
            ulong action = xcs.DetermineAction(inp, false);
            env[posx, posy] = 1;
            if (action == 0 && env[(posx + sizex - 1) % sizex, posy] != 0) posx = (posx + sizex - 1) % sizex;
            else if (action == 1 && env[(posx + sizex - 1) % sizex, (posy + 1) % sizey] != 0)
            {
                posx = (posx + sizex - 1) % sizex;
                posy = (posy + 1) % sizey;
            }
            else if (action == 2 && env[posx, (posy + 1) % sizey] != 0) posy = (posy + 1) % sizey;
            else if (action == 3 && env[(posx + 1) % sizex, (posy + 1) % sizey] != 0)
            {
                posx = (posx + 1) % sizex;
                posy = (posy + 1) % sizey;
            }
            else if (action == 4 && env[(posx + 1) % sizex, posy] != 0) posx = (posx + 1) % sizex;
            else if (action == 5 && env[(posx + 1) % sizex, (posy + sizey - 1) % sizey] != 0)
            {
                posx = (posx + 1) % sizex;
                posy = (posy + sizey - 1) % sizey;
            }
            else if (action == 6 && env[posx, (posy + sizey - 1) % sizey] != 0) posy = (posy + sizey - 1) % sizey;
            else if (action == 7 && env[(posx + sizex - 1) % sizex, (posy + sizey - 1) % sizey] != 0)
            {
                posx = (posx + sizex - 1) % sizex;
                posy = (posy + sizey - 1) % sizey;
            }
            if (env[posx, posy] == 3)
            {
                // The first call credits the previous action set. The second call, with true as
                // its third argument, pays the food reward to the action set that reached it and
                // closes the trial for XCS the way Reset does for ZCS.
                xcs.RecieveReward(1000, 1, false);
                env[posx, posy] = 2;
                xcs.RecieveReward(1000, 1, true);
                return true;
            }
            else
            {
                // A step without food pays zero with false as the third argument, so the trial
                // stays open, unlike the pair of calls made on food.
                xcs.RecieveReward(0, 1, false);
                env[posx, posy] = 2;
                return false;
            }
        }
        
        /// <summary>
		/// Ponavljanje izvršavanja ciklusa učenja sustava ZCS do "nalaženja" hrane
		/// </summary>
        /// <param name="zcs">ZCS sustav</param>
        /// <param name="env">Okolina</param>
        /// <param name="print">Ispis elementa okoline [-]</param>
        public static int FindFood(ZCSClassifierSystem zcs, int[,] env, bool print)
        {
            // count counts calls to StepInto, so the result includes the step that reaches food. A
            // start next to food that is entered at once returns 1.
            int count = 0;
            // The start position is a random row and column, drawn again until they hold an empty
            // cell (1). The agent never starts on food or on a blocked cell.
            int posx;
            int posy;
            // The grid must contain at least one cell holding 1, or this loop never ends.
            do
            {
                posx = ZCSParameters.rand.Next(env.GetLength(0));
                posy = ZCSParameters.rand.Next(env.GetLength(1));
            } while (env[posx, posy] != 1);
            // The marker must be on the grid before the first step, because StepInto finds the
            // agent only by this value.
            env[posx, posy] = 2;
            while (true)
            {
                // With print set, the grid is shown before each step and the program waits for a
                // key, so a shown run moves one step per keypress.
                if (print == true)
                {
                    Print(env);
                    Console.ReadKey();
                }
                count++;
                if (StepInto(zcs, env) == true)
                {
                    if (print == true)
                    {
                        Print(env);
                        Console.ReadKey();
                    }
                    // After success the marker sits on the food cell. Finding it and writing 3
                    // restores the food and removes the agent, so the next FindFood call can place
                    // a new one on the same grid.
                    for (posx = 0; posx < env.GetLength(0); posx++)
                    {
                        for (posy = 0; posy < env.GetLength(1) - 1; posy++)
                            if (env[posx, posy] == 2) break;
                        if (env[posx, posy] == 2) break;
                    }
                    env[posx, posy] = 3;
                    break;
                }
            }
            return count;
        }

        /// <summary>
		/// Ponavljanje izvršavanja ciklusa učenja sustava XCS do "nalaženja" hrane
		/// </summary>
        /// <param name="xcs">XCS sustav</param>
        /// <param name="env">Okolina</param>
        /// <param name="print">Ispis elementa okoline [-]</param>
        public static int FindFood(XCSClassifierSystem xcs, int[,] env, bool print)
        {
            // This mirrors the ZCS overload, and the start cell is also drawn from
            // ZCSParameters.rand, so both systems use that one random source.
            int count = 0;
            int posx;
            int posy;
            do
            {
                posx = ZCSParameters.rand.Next(env.GetLength(0));
                posy = ZCSParameters.rand.Next(env.GetLength(1));
            } while (env[posx, posy] != 1);
            // StepInto needs this marker to locate the agent, just as in the ZCS overload.
            env[posx, posy] = 2;
            while (true)
            {
                if (print == true)
                {
                    Print(env);
                    Console.ReadKey();
                }
                count++;
                if (StepInto(xcs, env) == true)
                {
                    if (print == true)
                    {
                        Print(env);
                        Console.ReadKey();
                    }
                    // This scan restores the eaten food cell to 3, as in the ZCS overload, so the
                    // grid can be used for the next trial.
                    for (posx = 0; posx < env.GetLength(0); posx++)
                    {
                        for (posy = 0; posy < env.GetLength(1) - 1; posy++)
                            if (env[posx, posy] == 2) break;
                        if (env[posx, posy] == 2) break;
                    }
                    env[posx, posy] = 3;
                    break;
                }
            }
            return count;
        }

        /// <summary>
        /// Ciklus ZCS sustava
        /// </summary>
        private static void WoodsZCS(int[,] env, StreamWriter sw, int iterTren)
        {
            Console.Write("Postaviti parametre (D-da, (Ostalo)-ne)? ");
            // Only the exact answer "D" asks for parameters; any other answer loads the defaults.
            if (Console.ReadLine().Equals("D")) SetParamZCS(); else DefParamZCS();
            Console.WriteLine();

            // The system is created only after the static parameters have been written on the
            // lines above.
            ZCSClassifierSystem asZCS = new ZCSClassifierSystem();
            double count=0;
            Console.WriteLine("--------------------- Woods okolina ---------------------");
            Console.WriteLine();
            Print(env);
            Console.ReadKey();
            Console.WriteLine("Treniram... ");
            for (int i = 1; i <= iterTren; i++)
            {
                // count sums the steps of each trial, and every 100th trial turns it into a mean.
                // For example, 100 trials totalling 850 steps print and write 8.5, and then count
                // starts again from 0. With iterTren 250, two means are written and the last 50
                // trials are never reported.
                count = count + FindFood(asZCS, env, false);
                if (i % 100 == 0)
                {
                    count = count / 100;
                    Console.WriteLine("Prosjek koraka do hrane na 100 uzoraka = " + count);
                    // The results file gets one line per 100 trials, so it has iterTren / 100
                    // lines, using integer division.
                    sw.WriteLine(count);
                    count = 0;
                }
            }
            Console.WriteLine("Kraj treninga!");
            Console.ReadKey();
            Console.WriteLine();
            Console.WriteLine("----------- Woods prikaz (5 pronalazaka hrane) -----------");
            Console.WriteLine();
            // The five shown runs use the same grid and system and go through the same StepInto,
            // so they also call the reward methods. Their step counts are discarded.
            FindFood(asZCS, env, true);
            Console.WriteLine("---------------------------------------------------------");
            FindFood(asZCS, env, true);
            Console.WriteLine("---------------------------------------------------------");
            FindFood(asZCS, env, true);
            Console.WriteLine("---------------------------------------------------------");
            FindFood(asZCS, env, true);
            Console.WriteLine("---------------------------------------------------------");
            FindFood(asZCS, env, true);
        }

        /// <summary>
        /// Ciklus XCS sustava
        /// </summary>
        private static void WoodsXCS(int[,] env, StreamWriter sw, int iterTren)
        {
            Console.Write("Postaviti parametre (D-da, (Ostalo)-ne)? ");
            // Only the exact answer "D" asks for XCS parameters; any other answer loads the
            // defaults.
            if (Console.ReadLine().Equals("D")) SetParamXCS(); else DefParamXCS();
            Console.WriteLine();

            XCSClassifierSystem asXCS = new XCSClassifierSystem();
            double count = 0;
            Console.WriteLine("--------------------- Woods okolina ---------------------");
            Console.WriteLine();
            Print(env);
            Console.ReadKey();
            Console.WriteLine("Treniram... ");
            for (int i = 1; i <= iterTren; i++)
            {
                // The averaging and file output work as in WoodsZCS: one mean per block of 100
                // trials, and a final partial block goes unreported.
                count = count + FindFood(asXCS, env, false);
                if (i % 100 == 0)
                {
                    count = count / 100;
                    Console.WriteLine("Prosjek koraka do hrane na 100 uzoraka = " + count);
                    sw.WriteLine(count);
                    count = 0;
                }
            }
            Console.WriteLine("Kraj treninga!");
            Console.ReadKey();
            Console.WriteLine();
            Console.WriteLine("----------- Woods prikaz (5 pronalazaka hrane) -----------");
            Console.WriteLine();
            // As in WoodsZCS, the shown runs call the same StepInto, and their step counts are not
            // kept.
            FindFood(asXCS, env, true);
            Console.WriteLine("---------------------------------------------------------");
            FindFood(asXCS, env, true);
            Console.WriteLine("---------------------------------------------------------");
            FindFood(asXCS, env, true);
            Console.WriteLine("---------------------------------------------------------");
            FindFood(asXCS, env, true);
            Console.WriteLine("---------------------------------------------------------");
            FindFood(asXCS, env, true);
        }

        /// <summary>
		/// Izvršavanje zadanog klasifikator sustava u okolini tipa Woods
		/// </summary>
        internal static void Run()
        {
            Console.Clear();
            Console.WriteLine(">>>>>>>>>>>>>>> WOODS (ZCS) <<<<<<<<<<<<<<<");
            Console.WriteLine();
            Console.WriteLine("Opcije (broj):");
            Console.WriteLine("1.........Pokreni Woods-ZCS");
            Console.WriteLine("2.........Pokreni Woods-XCS");
            Console.WriteLine("(Ostalo)..Izlaz");
            Console.WriteLine();
            Console.Write("Izbor: ");
            string selection = Console.ReadLine();
            // Any other answer returns at once without opening or creating any file.
            if (selection.Equals("1") || selection.Equals("2"))
            {
                Console.WriteLine();
                Console.Write("Unesi broj treninga: ");
                // A non-numeric answer throws FormatException. A value below 100 still trains but
                // writes no averages.
                int iterTren = Convert.ToInt32(Console.ReadLine());
                Console.Write("Zadati vlastitu okolinu (D-da, (Ostalo)-ne)? ");
                StreamReader sr;
                if (Console.ReadLine().Equals("D"))
                {
                    Console.Write("Unesi putanju datoteke: ");
                    try
                    {
                        // If the typed path cannot be opened, a message is shown and woods1.txt is
                        // used instead.
                        sr = new StreamReader(Console.ReadLine());
                    }
                    catch (Exception)
                    {
                        Console.WriteLine("Krivo zadana putanja datoteke! Postavlja se pretpostavljena okolina!");
                        sr = new StreamReader("woods1.txt");
                    }
                }
                else sr = new StreamReader("woods1.txt");
                // The results file is deleted and then recreated, so it holds only this run's
                // averages. File.Delete does nothing when the file does not exist.
                File.Delete("WLastResults.txt");
                StreamWriter sw = File.CreateText("WLastResults.txt");
                // The grid is built once and shared by all training and display trials. FindFood
                // restores the food after each trial, which is what lets the grid be reused.
                int[,] env = BuildEnvironment(sr);
                // An empty file gives a grid with no cell to start on, so the default one is used.
                if (env.Length == 0)
                {
                    sr.Close();
                    sr = new StreamReader("woods1.txt");
                    env = BuildEnvironment(sr);
                }
                if (selection.Equals("1")) WoodsZCS(env, sw, iterTren);
                else if (selection.Equals("2")) WoodsXCS(env, sw, iterTren);
                // sw stays open until here because WoodsZCS and WoodsXCS write their averages to
                // it.
                sr.Close();
                sw.Close();
                Console.WriteLine();
                Console.WriteLine("Pritisni tipku za izlaz.");
                Console.ReadKey();
            }
        }
    }
}
