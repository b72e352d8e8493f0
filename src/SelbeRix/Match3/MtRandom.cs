/*
 * Generates pseudo-random numbers with the Mersenne Twister. A seed fills a 624-word state table,
 * the table is regenerated in one pass whenever every word has been used, and each output word is
 * tempered before it is returned. nextInt, nextDouble and next all draw from randomInt32, so every
 * call advances the same sequence, and equal seeds give equal sequences.
 */
using System;

namespace SelbeRix.Match3
{
    /// <summary>
    /// Mersenne Twister 随机数生成器
    /// </summary>
    public class MtRandom
    {
        public static int N = 624;
        public static int M = 397;
        private static uint MATRIX_A = 0x9908B0DFu;
        private static uint UPPER_MASK = 0x80000000u;
        private static uint LOWER_MASK = 0x7FFFFFFFu;

        private uint[] mt;
        private uint mti;
        private uint _seed;

        public MtRandom(uint seed = 0)
        {
            mti = (uint)(N + 1);
            mt = new uint[N];
            if (seed == 0)
            {
                // A seed of 0 is replaced by the current millisecond, a value from 0 to 999.
                seed = (uint)DateTime.Now.Millisecond;
            }
            setSeed(seed);
        }

        public uint getSeed()
        {
            return _seed;
        }

        public void setSeed(uint val)
        {
            _seed = val;
            randomSeed(val);
        }

        public uint nextInt(uint val)
        {
            // Keeps the low 31 bits, then takes the remainder. For example, val 6 gives 0 to 5,
            // and val 0 throws DivideByZeroException.
            return (randomInt32() & LOWER_MASK) % val;
        }

        public double nextDouble()
        {
            // 24 random bits divided by 2^24 give a value in [0, 1); for example, 8388608 yields
            // 0.5.
            return (float)next(24) / 16777216f;
        }

        public uint next(int val)
        {
            // Masks the low val bits; val 24 keeps 0xFFFFFF. The int shift suits val from 1 to 31.
            return (uint)(randomInt32() & ((1 << val) - 1));
        }

        public void randomSeed(uint seed)
        {
            mt[0] = seed;
            for (mti = 1; mti < N; mti++)
            {
                uint prev = mt[mti - 1];
                mt[mti] = _multi(1812433253u, prev ^ (prev >> 30)) + mti;
            }
        }

        /// <summary>
        /// Returns a*b mod 2^32, built from 16-bit halves so that no step overflows a uint.
        /// </summary>
        private uint _multi(uint a, uint b)
        {
            uint aLow = a & 0xFFFFu;
            uint aHigh = a >> 16;
            uint bLow = b & 0xFFFFu;
            uint bHigh = b >> 16;
            uint high = ((((aLow * bLow) >> 16) + aLow * bHigh) & 0xFFFFu) + aHigh * bLow;
            return ((high & 0xFFFFu) << 16) | ((aLow * bLow) & 0xFFFFu);
        }

        public uint randomInt32()
        {
            uint y;
            if (mti >= N)
            {
                if (mti == N + 1)
                {
                    randomSeed(5489u);
                }

                // The first loop pairs each word with the word M places ahead. The second loop
                // wraps around to index k+M-N. The last word pairs with mt[0].
                int k = 0;
                for (; k < N - M; k++)
                {
                    y = (mt[k] & UPPER_MASK) | (mt[k + 1] & LOWER_MASK);
                    mt[k] = mt[k + M] ^ (y >> 1) ^ ((y & 1u) * MATRIX_A);
                }
                for (; k < N - 1; k++)
                {
                    y = (mt[k] & UPPER_MASK) | (mt[k + 1] & LOWER_MASK);
                    mt[k] = mt[k + (M - N)] ^ (y >> 1) ^ ((y & 1u) * MATRIX_A);
                }
                y = (mt[N - 1] & UPPER_MASK) | (mt[0] & LOWER_MASK);
                mt[N - 1] = mt[M - 1] ^ (y >> 1) ^ ((y & 1u) * MATRIX_A);

                mti = 0;
            }

            y = mt[mti++];
            y ^= y >> 11;
            y ^= (y << 7) & 0x9D2C5680u;
            y ^= (y << 15) & 0xEFC60000u;
            y ^= y >> 18;
            return y;
        }
    }
}
