/*
 * Checks that a FloatName keeps the name string it was built with.
 */
using ThridLibray;
using Xunit;

namespace Net48Tests
{
    public class ThridLibrayTests
    {
        [Fact]
        public void ParameterNameKeepsItsName()
        {
            Assert.Equal("ExposureTime", new FloatName("ExposureTime").Name);
        }
    }
}
