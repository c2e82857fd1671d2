// The dominion's own grounds: the route finder the dominion map links its lands with.
using System.Linq;
using Xunit;

public class DominionMainTests
{
    // start links to A and B, A also to B: the route to B is the direct one
    [Fact]
    public void TheRouteFoundIsTheShortest()
    {
        var start = new NGUIDominionPathFinder.DominionNode { nodeIndex = 1 };
        var a = new NGUIDominionPathFinder.DominionNode { nodeIndex = 2 };
        var b = new NGUIDominionPathFinder.DominionNode { nodeIndex = 3 };
        start.bridgeSet.Add(a);
        start.bridgeSet.Add(b);
        a.bridgeSet.Add(b);
        var finder = new NGUIDominionPathFinder();

        Assert.True(finder.FindPath(start, b));

        Assert.Equal(new[] { 3, 1 }, finder.GetPathNodeList().Select(n => n.nodeIndex).ToArray());
        Assert.Equal("FindNode(1,3) = 1 => 3", finder.ToString());
    }
}
