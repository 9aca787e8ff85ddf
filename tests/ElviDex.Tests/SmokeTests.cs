using Xunit;

namespace ElviDex.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void RenamedNewtonsoftKeepsItsOwnTypes()
        {
            var token = ElviDex.Newtonsoft.Json.Linq.JToken.Parse("{\"a\":1}");
            Assert.Equal("ElviDex.Newtonsoft.Json", token.GetType().Assembly.GetName().Name);
            Assert.Equal(1, (int)token["a"]);
        }
    }
}
