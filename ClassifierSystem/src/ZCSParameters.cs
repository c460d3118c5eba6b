/*
 * Holds the ZCS settings as global static values together with the shared random generator. Every
 * setter ignores a value outside its range and keeps the old one without raising an error, so a
 * rejected assignment goes unnoticed. P also serves as a live counter, raised and lowered by
 * ZCSPopulation as rules are added and removed. CrossPoint changes only through InitCrossPoint.
 */
using System;

namespace Classifier_System
{
    public static class ZCSParameters
    {
        /// <summary>
        /// One generator, seeded from the clock, is shared by all ZCS code, so runs differ from one
        /// another.
        /// </summary>
        public static Random rand = new MersenneTwister();
        private static int populationSize = 400;
        private static double initialStrength = 20;
        private static double learningRate = 0.2;
        private static double discountFactor = 0.71;
        private static double tax = 0.1;
        /// <summary>
        /// Condition and action lengths in bits.
        /// </summary>
        private static int sizeCondition = 6;
        private static int sizeAction = 2;
        /// <summary>
        /// Chance that a covered condition bit becomes a wildcard, one in three.
        /// </summary>
        private static double wldcrdProbability = 0.3333333333333333;
        private static double gaFiringRate = 0.125;
        private static double crossoverRate = 0.5;
        private static double mutationRate = 0.002;
        private static int crossoverPoint = 1;
        private static double strengthReduce = 0.5;
        private static double coverFiringRate = 0.5;

        /// <summary>
        /// Only positive sizes are accepted. ZCSPopulation's constructor reads P as the number of
        /// rules to create, and its insert and removal methods then change P directly.
        /// </summary>
        public static int P
        {
            get
            {
                return populationSize;
            }
            set
            {
                if (value > 0)
                    populationSize = value;
            }
        }

        public static double S0
        {
            get
            {
                return initialStrength;
            }
            set
            {
                if (value >= 0)
                    initialStrength = value;
            }
        }

        /// <summary>
        /// Beta, Gamma, Tau and the rates below accept only values in [0, 1); 1 itself is rejected.
        /// </summary>
        public static double Beta
        {
            get
            {
                return learningRate;
            }
            set
            {
                if (value >= 0 && value < 1)
                    learningRate = value;
            }
        }

        public static double Gamma
        {
            get
            {
                return discountFactor;
            }
            set
            {
                if (value >= 0 && value < 1)
                    discountFactor = value;
            }
        }

        public static double Tau
        {
            get
            {
                return tax;
            }
            set
            {
                if (value >= 0 && value < 1)
                    tax = value;
            }
        }

        /// <summary>
        /// Condition and action sizes must be at least 1 bit.
        /// </summary>
        public static int CondSize
        {
            get
            {
                return sizeCondition;
            }
            set
            {
                if (value >= 1)
                    sizeCondition = value;
            }
        }

        public static int ActSize
        {
            get
            {
                return sizeAction;
            }
            set
            {
                if (value >= 1)
                    sizeAction = value;
            }
        }

        public static double Pwld
        {
            get
            {
                return wldcrdProbability;
            }
            set
            {
                if (value >= 0 && value < 1)
                    wldcrdProbability = value;
            }
        }

        public static double Pga
        {
            get
            {
                return gaFiringRate;
            }
            set
            {
                if (value >= 0 && value < 1)
                    gaFiringRate = value;
            }
        }

        public static double Pc
        {
            get
            {
                return crossoverRate;
            }
            set
            {
                if (value >= 0 && value < 1)
                    crossoverRate = value;
            }
        }

        public static double Pm
        {
            get
            {
                return mutationRate;
            }
            set
            {
                if (value >= 0 && value < 1)
                    mutationRate = value;
            }
        }

        /// <summary>
        /// Read-only; a new point is drawn by InitCrossPoint.
        /// </summary>
        public static int CrossPoint
        {
            get
            {
                return crossoverPoint;
            }
        }

        public static double Rsc
        {
            get
            {
                return strengthReduce;
            }
            set
            {
                if (value >= 0 && value < 1)
                    strengthReduce = value;
            }
        }

        public static double Phi
        {
            get
            {
                return coverFiringRate;
            }
            set
            {
                if (value >= 0 && value < 1)
                    coverFiringRate = value;
            }
        }

        /// <summary>
        /// Draws a cut between two adjacent bits of the joined condition and action string. Next(n)
        /// gives 0 to n-1, so the point runs from 1 to CondSize+ActSize-1; with 6 and 2 that is 1
        /// to 7, so neither side of the cut is empty.
        /// </summary>
        public static void InitCrossPoint()
        {
            crossoverPoint = ZCSParameters.rand.Next(sizeCondition + sizeAction - 1) + 1;
        }
    }
}
