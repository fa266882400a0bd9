/*
 * Checks that a recommended app's Stars array has one entry per star, up to five.
 */
using Entity;
using Xunit;

namespace PeldaLin.Tests
{
    public class EntityTests
    {
        [Fact]
        public void RecommendationStarsAreCappedAtFive()
        {
            Assert.Equal(new byte[] { 1, 1, 1 }, new RecommendedApp { Star = 3 }.Stars);
            Assert.Equal(5, new RecommendedApp { Star = 9 }.Stars.Length);
        }
    }
}
