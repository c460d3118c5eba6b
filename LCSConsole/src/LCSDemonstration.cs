/*
 * Prints a top-level menu and starts the Woods or multiplexer run; any other input ends the
 * program.
 */
using System;

namespace LCSConsole
{
    class LCSDemonstration
    {
        static void Main(string[] args)
        {
            Console.WriteLine(">>>>>>>>>>>>>>> LCS <<<<<<<<<<<<<<<");
            Console.WriteLine();
            Console.WriteLine("Opcije (broj):");
            Console.WriteLine("1.........Pokreni WOODS");
            Console.WriteLine("2.........Pokreni MUX");
            Console.WriteLine("(Ostalo)..Izlaz");
            Console.WriteLine();
            Console.Write("Izbor: ");
            string s = Console.ReadLine();
            // Calling Equals on the literal means a null from ReadLine at end of input just exits.
            if ("1".Equals(s))
                Woods.Run();
            else if ("2".Equals(s))
                MuxProblem.Run();
        }
    }
}
