/*
 * Checks MtRandom against the reference Mersenne Twister output and that equal seeds give equal
 * sequences.
 */
using SelbeRix.Match3;
using Xunit;

namespace Game.Tests
{
    public class MtRandomTests
    {
        [Fact]
        public void SeededSequenceIsMersenneTwisterAndRepeats()
        {
            var a = new MtRandom(5489);
            // 5489 is MT19937's default seed, whose first output is 3499211612; a bound of 2^31
            // keeps its low 31 bits.
            Assert.Equal(3499211612u & 0x7FFFFFFFu, a.nextInt(0x7FFFFFFFu + 1u));
            var b = new MtRandom(42);
            var c = new MtRandom(42);
            for (int i = 0; i < 1000; i++)
            {
                Assert.Equal(b.nextInt(7), c.nextInt(7));
            }
        }
    }
}
