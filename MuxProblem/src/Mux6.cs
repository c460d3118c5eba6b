/*
 * Runs a classifier system on a six-bit multiplexer task from the console. Main picks either
 * default or typed-in parameters. Both paths write them into the shared static ZCSParameters
 * before RunZCS creates the system. Each trial draws a random state, works out the expected bit,
 * asks the system for an action, pays 500 or 0, and then resets it. Accuracy is printed once every
 * thousand trials.
 */
using System;
using Classifier_System;

namespace Mux_Problem
{
    public class Mux6
    {
        //kreiranje stanja okoline na nasumican natacin
        private static Int32 State()
        {
            // The loop walks the single-bit masks 1, 2, 4 and so on, stopping before 1 <<
            // CondSize. With CondSize 6 it sets bits 0 to 5, each with chance one half, giving a
            // value from 0 to 63.
            Int32 state = 0;
            //za svaki bit stanja (6 bitova)
            for (Int32 i = 1; (i ^ (1 << ZCSParameters.CondSize)) != 0; i <<= 1)
                if (ZCSParameters.rand.NextDouble() < 0.5)
                    state |= i; //stavi na 1
            return state;
        }

        //izracun tocnog akcije (izlaza) za neko stanje okoline
        private static Int32 Corect(Int32 state)
        {
            Int32 corect = 0;
            // The top two of the six bits form an address from 0 to 3. This relies on state being
            // below 64.
            corect = state >> 4;
            // The address picks one of the low four bits. For state 38 (100110), the address is 2
            // and (38 >> 2) & 1 = 1.
            corect = (state >> corect) & 1;
            return corect;
        }

        //postavljanje pretpostavljenih parametara
        public static void DefParam()
        {
            // CondSize and ActSize are fixed to six and one here and in SetParam, because Corect
            // assumes a six-bit state and a 0 or 1 answer.
            ZCSParameters.CondSize = 6;
            ZCSParameters.ActSize = 1;
            ZCSParameters.P = 400;
            ZCSParameters.S0 = 20.0;
            ZCSParameters.Beta = 0.8;
            ZCSParameters.Tau = 0.1;
            ZCSParameters.Pwld = 0.333;
            ZCSParameters.Pga = 0.125;
            ZCSParameters.Pc = 0.5;
            ZCSParameters.Pm = 0.002;
            ZCSParameters.Rsc = 0.75;
            ZCSParameters.Phi = 0.5;
        }

        //postavljanje parametara klasifikacijskog sistema
        private static void SetParam()
        {
            Int32 iter;
            String save;

            ZCSParameters.CondSize = 6;
            ZCSParameters.ActSize = 1;

            Console.WriteLine();
            Console.WriteLine("Podesi parametre:");
            Console.Write("Broj iteracija izvodjenja = ");
            save = Console.ReadLine();
            // Convert throws FormatException on text that is not a number, and nothing here
            // catches it. An iteration count below 10000 is later replaced by RunZCS.
            iter = Convert.ToInt32(save);
            Console.Write("Velicina populacije (P) = ");
            save = Console.ReadLine();
            ZCSParameters.P = Convert.ToInt32(save);
            Console.Write("Pocetna vrijednost snage (S0) = ");
            save = Console.ReadLine();
            ZCSParameters.S0 = Convert.ToDouble(save);
            Console.Write("Parametar Beta = ");
            save = Console.ReadLine();
            ZCSParameters.Beta = Convert.ToDouble(save);
            Console.Write("Parametar Tau = ");
            save = Console.ReadLine();
            ZCSParameters.Tau = Convert.ToDouble(save);
            Console.Write("Vjerojatnost odabira wildcard simbola pri stvaranju pravila (Pwld) = ");
            save = Console.ReadLine();
            ZCSParameters.Pwld = Convert.ToDouble(save);
            Console.Write("Vjerojatnost pokretanja GA-a u u pojedinoj iteraciji (Pga)= ");
            save = Console.ReadLine();
            ZCSParameters.Pga = Convert.ToDouble(save);
            Console.Write("Vjerojatnost krizanja (Pc) = ");
            save = Console.ReadLine();
            ZCSParameters.Pc = Convert.ToDouble(save);
            Console.Write("Vjerojatnost mutacije (Pm) = ");
            save = Console.ReadLine();
            ZCSParameters.Pm = Convert.ToDouble(save);
            Console.Write("Faktor smanjivanja snage djece (Rsc) = ");
            save = Console.ReadLine();
            ZCSParameters.Rsc = Convert.ToDouble(save);
            Console.Write("Parametar koji odredjuje pokretanje cover algoritma (Phi) = ");
            save = Console.ReadLine();
            ZCSParameters.Phi = Convert.ToDouble(save);

            //pokretanje ZCS-a
            RunZCS(iter);
        }

        //osnovna funkcija koja pokrece ZCS
        public static void RunZCS(Int32 iter)
        {
            //objekt klasifikacijskog sistema
            ZCSClassifierSystem ZCS = new ZCSClassifierSystem();
            Int32 state;
            Int32 action;
            Int32 correct;
            // Each correct answer adds 0.1, so 1000 trials give at most 100, which is printed as a
            // percentage.
            Double accuracy = 0.0;

            //postavi da mux6 ide do najmanje 10 000 iteracija
            if (iter < 10000)
                iter = 50000;

            //pokretanje ZCS-a iter puta
            Console.WriteLine();
            // Any iter below 10000 has already become 50000, and starting at 1 means the loop runs
            // iter - 1 trials.
            for (Int32 i = 1; i < iter; i++)
            {
                state = State(); //generiranje stanja okoline
                correct = Corect(state); //izracun tocne akcije (izlaza) za generirano stanje
                // The state is widened to UInt64 for the system, and the chosen action is narrowed
                // back to Int32 so it can be compared with the expected bit.
                action = (Int32)ZCS.DetermineAction((UInt64)state); //stvaranje akcije

                //namjestanje nagrade ako je akcija (izlaz) tocan za pojedinacno stanje
                if (action == correct)
                {
                    ZCS.ReceiveReward(500.0, 1);
                    accuracy += 0.1;
                }
                else
                {
                    ZCS.ReceiveReward(0.0, 1);
                }
                // Reset comes after the reward, so every trial is paid and then reset before the
                // next state is drawn.
                ZCS.Reset(1); //resetiranje sistema

                // Because i starts at 1, the first report covers exactly 1000 trials (1 to 1000),
                // and accuracy is cleared after each report.
                if (i%1000 == 0) //svakih 1000 iteracija prikazi postotak redovitosti koda u pogadjanju tocnog izlaza
                {
                    Console.WriteLine("Postotak tocnosti ZCS-a na 1000 uzoraka = " + accuracy + "%");
                    accuracy = 0.0;
                }
            }
        }

        static void Main(string[] args)
        {
            String opcija;

            Console.WriteLine(">>>>>>>>>>>>>>>>>>>> MUX6 <<<<<<<<<<<<<<<<<<<<");
            Console.WriteLine();
            Console.WriteLine("Opcije (broj):");
            Console.WriteLine("1.........Pokreni ZCS s pretpostavljenim parametrima");
            Console.WriteLine("2.........Postavi parametre i pokreni ZCS");
            Console.WriteLine("(Ostalo)..Izadji");
            Console.WriteLine();
            Console.Write("Izbor: ");
            opcija = Console.ReadLine();

            // ReadLine returns null at end of input, which matches no option and ends the program.
            if ("1".Equals(opcija))
            {
                DefParam();
                // Passing 0 makes RunZCS fall back to 50000 iterations.
                RunZCS(0);
                Console.WriteLine();
                Console.WriteLine("Pritisni tipku za izlaz.");
                Console.ReadKey();
            }
            else if ("2".Equals(opcija))
            {
                // SetParam calls RunZCS itself with the iteration count it reads, so no separate
                // run call follows here.
                SetParam();
                Console.WriteLine();
                Console.WriteLine("Pritisni tipku za izlaz.");
                Console.ReadKey();
            }
            else
                return;
        }
    }
}
