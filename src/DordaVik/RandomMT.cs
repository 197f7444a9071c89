/*
 * Generates pseudo-random integers with the MT19937 algorithm. The constructor fills the 624-word
 * state from a seed. NextUInt regenerates the whole state every 624 draws and tempers each word it
 * returns. RandomRange maps one draw onto an inclusive range.
 */
using System;

namespace DordaVik
{
    /// <summary>
    /// Gerador Mersenne Twister (MT19937) de 32 bits, semeado pelo relogio.
    /// </summary>
    public class RandomMT
    {
        private const int N = 624;
        private const int M = 397;
        private const uint MATRIX_A = 0x9908b0dfU;
        private const uint UPPER_MASK = 0x80000000U;
        private const uint LOWER_MASK = 0x7fffffffU;

        private uint[] mt = new uint[N];
        private int mti = N + 1;

        public RandomMT() : this((uint)Environment.TickCount)
        {
        }

        public RandomMT(uint seed)
        {
            mt[0] = seed;
            // The loop ends with mti equal to N, so the first NextUInt call regenerates the state
            // before it reads any word.
            for (mti = 1; mti < N; mti++)
                mt[mti] = (uint)(1812433253U * (mt[mti - 1] ^ (mt[mti - 1] >> 30)) + mti);
        }

        uint NextUInt()
        {
            uint y;
            // Runs once per 624 outputs. Each word takes its top bit and the next word's low 31
            // bits, and is xored with the word M places ahead; the second loop and the final step
            // wrap around the array.
            if (mti >= N)
            {
                int kk;
                for (kk = 0; kk < N - M; kk++)
                {
                    y = (mt[kk] & UPPER_MASK) | (mt[kk + 1] & LOWER_MASK);
                    mt[kk] = mt[kk + M] ^ (y >> 1) ^ ((y & 1U) != 0 ? MATRIX_A : 0U);
                }
                for (; kk < N - 1; kk++)
                {
                    y = (mt[kk] & UPPER_MASK) | (mt[kk + 1] & LOWER_MASK);
                    mt[kk] = mt[kk + (M - N)] ^ (y >> 1) ^ ((y & 1U) != 0 ? MATRIX_A : 0U);
                }
                y = (mt[N - 1] & UPPER_MASK) | (mt[0] & LOWER_MASK);
                mt[N - 1] = mt[M - 1] ^ (y >> 1) ^ ((y & 1U) != 0 ? MATRIX_A : 0U);
                mti = 0;
            }
            // The tempering shifts and masks scramble the raw state word before it is returned.
            y = mt[mti++];
            y ^= (y >> 11);
            y ^= (y << 7) & 0x9d2c5680U;
            y ^= (y << 15) & 0xefc60000U;
            y ^= (y >> 18);
            return y;
        }

        /// <summary>Inteiro de min a max, os dois inclusos.</summary>
        public int RandomRange(int min, int max)
        {
            // An empty or reversed range returns min. For example, min 2 and max 5 give NextUInt %
            // 4 + 2, which is 2 to 5.
            if (max <= min) return min;
            return min + (int)(NextUInt() % (uint)(max - min + 1));
        }
    }
}
