using System.Linq;
using RENRAREN.Utilities;
using Xunit;

namespace RENRAREN.Tests
{
    public class ParserTests
    {
        [Fact]
        public void ParseRoutesReplacesTheRoutesCommonMgrHolds()
        {
            Parser.ParseRoutes("local,9&&long,0");

            var routes = CommonMgr.GetInstance().GetRoutes();
            Assert.Equal(new[] { "local:9", "long:0" }, routes.Select(r => r.RouteType + ":" + r.RoutePrefix));
        }
    }
}
