using System;

/// Mersenn Twister RNG class. Responsible for generating high quality pseudorandorm integers.
namespace Classifier_System
{
    /// <summary>
    /// A MersenneTwister Random Number Generator
    /// </summary>
    public class MersenneTwister : Random
    {
        // Bitmask constants
        private const uint UPPER_BITMASK = 0x80000000; // Top 1 bit
        private const uint LOWER_BITMASK = 0x7fffffff; // The bottom 31 bits

        // The mersenne array
        private uint[] mt = new uint[624];

        // Index into current mt position
        private int index;

        /// <summary>
        /// Creates a random number generator from a random seed
        /// </summary>
        public MersenneTwister()
        {
            // Folds the high and low 32-bit halves of the clock ticks into the seed.
            uint rand = (uint)DateTime.Now.Ticks + (uint)(DateTime.Now.Ticks >> 32);
            // An index of 624 forces the state to be regenerated on the first draw.
            index = 624;
            mt[0] = rand;
            for (uint i = 1; i < 624; i++)
                mt[i] = 1812433253 * (mt[i - 1] ^ (mt[i - 1] >> 30)) + i;
        }

        /// <summary>
        /// Creates a random number generator using the specified seed
        /// </summary>
        public MersenneTwister(uint seed)
        {
            index = 624;
            mt[0] = seed;
            for (uint i = 1; i < 624; i++)
                mt[i] = 1812433253 * (mt[i - 1] ^ (mt[i - 1] >> 30)) + i;
        }

        private void GenerateNumbers()
        {
            uint y;

            for (int i = 0; i < 624; i++)
            {
                // Combines the top bit of one word with the low 31 bits of the next to form the
                // twist input.
                y = (mt[i] & UPPER_BITMASK) | (mt[(i + 1) % 624] & LOWER_BITMASK);
                mt[i] = mt[(i + 397) % 624];
                mt[i] ^= ((y & 0x01) == 0) ? y >> 1 : (y >> 1) ^ 0x9908b0df;
            }
        }

        private uint GetRandomInt()
        {
            if (index >= 624)
            {
                GenerateNumbers();
                index = 0;
            }

            uint y = mt[index];

            // Tempering shifts and masks the raw state word before it is returned.
            y ^= y >> 11;
            y ^= (y << 7) & 0x9d2c5680;
            y ^= (y << 15) & 0xefc60000;
            y ^= y >> 18;

            index++;

            return y;
        }

        /// <summary>
        /// Returns a nonnegative random number less than Int32.MaxValue
        /// </summary>
        /// <returns>A int32 containing the random number</returns>
        public override int Next()
        {
            return Next(int.MaxValue);
        }

        /// <summary>
        /// Returns a non-negative random number less than a specified maximum
        /// </summary>
        /// <param name="maxValue">The Maximum Value</param>
        /// <returns>An Int32</returns>
        public override int Next(int maxValue)
        {
            // Scaling NextDouble, which lies in [0,1), keeps the result in 0..maxValue-1 for
            // positive maxValue.
            return (int)(NextDouble() * maxValue);
        }

        /// <summary>
        /// Returns a random number within a specified range
        /// </summary>
        /// <param name="minValue">The lower bound</param>
        /// <param name="maxValue">The upper bound</param>
        /// <returns>An Int32</returns>
        public override int Next(int minValue, int maxValue)
        {
            if (minValue > maxValue)
                throw new ArgumentOutOfRangeException();

            return (int)(minValue + (long)(NextDouble() * ((long)maxValue - minValue)));
        }

        /// <summary>
        /// Returns a random floating point number between 0.0 and 1.0
        /// </summary>
        /// <returns>A double</returns>
        public override double NextDouble()
        {
            // Dividing by 2^32 rather than UInt32.MaxValue keeps the result strictly below 1.0.
            return GetRandomInt() / ((double)UInt32.MaxValue + 1);
        }

        /// <summary>
        /// Fills the provided byte array with random bytes
        /// </summary>
        /// <param name="buffer">Array to record the random bytes</param>
        public override void NextBytes(byte[] buffer)
        {
            if (buffer == null)
                throw new ArgumentNullException();

            for (int i = 0; i < buffer.Length; i++)
                buffer[i] = (byte)Next(256);
        }
    }
}
