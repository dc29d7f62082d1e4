using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void startReachesHome()
        {
            Run.toHome();
            Assert.Empty(Driver.errors);
        }
    }
}
