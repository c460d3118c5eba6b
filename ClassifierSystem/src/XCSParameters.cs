/*
 * Holds the settings shared by every XCS classifier and the population, plus one shared random
 * generator that drives all of their random choices. Classifiers read these values each time they
 * run instead of copying them, so ConditionSize and ActionSize should be set before any rule is
 * built. InitCrossPoint then has to run after those sizes are final.
 */
namespace Classifier_System
{
    using System;

    public static class XCSParameters
    {
        /// <summary>
        /// Bits per condition. Classifiers bound their loops with 1UL shifted by this count, so it
        /// must stay below 64.
        /// </summary>
        private static int conditionSize = 6;
        /// <summary>
        /// Bits per action. The covering constructor scans 2^ActionSize entries of its
        /// present-actions array, so the default of 1 gives two actions.
        /// </summary>
        private static int actionSize = 1;
        /// <summary>
        /// Cap on summed numerosity, not on list length; DeleteFromPopulation returns without
        /// deleting until the sum reaches it.
        /// </summary>
        private static int maxPopulationSize = 1000;	// N
        private static double alfa = 0.1;			// alfa in update_fitness()
        private static double beta = 0.2;			// beta in update
        private static double gama = 0.71;			// gama in update
        /// <summary>
        /// When a rule's experience exceeds TauDel and its fitness is below Delta * average * N,
        /// its deletion vote is multiplied by average * N / F.
        /// </summary>
        private static double delta = 0.1;			// delta in DeletionVote
        /// <summary>
        /// couldSubsume needs error strictly below this. New rules start at epsInit 0, so the
        /// experience test decides at first.
        /// </summary>
        private static double eps0 = 10;	// eps_0 in subsumption delete
        private static double kappa = 0.8;			// kappa in update_fitness()	
        /// <summary>
        /// Chance per bit of mutation, used for both condition and action bits.
        /// </summary>
        private static double mi = 0.04;				// mutation constant
        private static double ni = 5;			// power in update_fitness
        private static double tauGa = 12;				// tau in ga (XCS)
        private static int tauDel = 20;			// tau in delete
        private static int tauSub = 20;             // tau in subsumption
        /// <summary>
        /// Covering applies this chance twice, once in Cover and once in the constructor, so each
        /// bit ends up wild with probability 1 - 0.7 * 0.7 = 0.51.
        /// </summary>
        private static double pGradela = 0.3;		// wildcard probability
        private static double pInitial = 10;		// initial payoff
        private static double epsInitial = 0;		// initial prediction error
        private static double FInitial = 0.01;		// initial fitness
        private static double pUniRandAction = 0.5;	// random action probability	
        private static int tauMinNrActions = 2;     // tau to check a minumim number of
        // actions in a Matchset
        private static int crosspoint = 1;      // crosspoint for one-point GA crossover
        private static bool doGASubsumption = true;
        private static bool doActionSetSubsumption = false;
        // use this as seed to get completly random bits for EVERY random value
        public static Random rand = new System.Random();


        /// <summary>
        /// Next(6) + 1 yields 1..6 for the default sizes, never 0 and never the full length, so
        /// each parent always gives at least one bit.
        /// </summary>
        public static void InitCrossPoint()
        {
            // simple uniform distribution is desired here!
            crosspoint = rand.Next(conditionSize + actionSize - 1) + 1;
        }

        public static int N
        {
            get { return maxPopulationSize; }
            set { maxPopulationSize = value; }
        }

        public static bool ActionSetSubsumption
        {
            get { return doActionSetSubsumption; }
            set { doActionSetSubsumption = value; }
        }

        public static bool GASubsumption
        {
            get { return doGASubsumption; }
            set { doGASubsumption = value; }
        }

        public static int ConditionSize
        {
            get { return conditionSize; }
            set { conditionSize = value; }
        }

        public static int ActionSize
        {
            get { return actionSize; }
            set { actionSize = value; }
        }

        public static double WildCardProb
        {
            get { return pGradela; }
            set { pGradela = value; }
        }

        public static double pInit
        {
            get { return pInitial; }
            set { pInitial = value; }
        }

        public static double FInit
        {
            get { return FInitial; }
            set { FInitial = value; }
        }

        public static double epsInit
        {
            get { return epsInitial; }
            set { epsInitial = value; }
        }

        public static double Alfa
        {
            get { return alfa; }
            set { alfa = value; }
        }

        public static double Beta
        {
            get { return beta; }
            set { beta = value; }
        }

        public static double Gamma
        {
            get { return gama; }
            set { gama = value; }
        }
        public static double Delta
        {
            get { return delta; }
            set { delta = value; }
        }

        public static double Eps0
        {
            get { return eps0; }
            set { eps0 = value; }
        }

        public static double Kappa
        {
            get { return kappa; }
            set { kappa = value; }
        }

        public static double Mi
        {
            get { return mi; }
            set { mi = value; }
        }

        public static double Ni
        {
            get { return ni; }
            set { ni = value; }
        }

        public static double TauGa
        {
            get { return tauGa; }
            set { tauGa = value; }
        }

        public static int TauDel
        {
            get { return tauDel; }
            set { tauDel = value; }
        }

        public static int TauSub
        {
            get { return tauSub; }
            set { tauSub = value; }
        }

        public static int TauMinMatchSetActions
        {
            get { return tauMinNrActions; }
            set { tauMinNrActions = value; }
        }

        public static double pExplore
        {
            get { return pUniRandAction; }
            set { pUniRandAction = value; }
        }

        public static int CrossPoint
        {
            get { return crosspoint; }
            set { crosspoint = value; }
        }
    }
}
