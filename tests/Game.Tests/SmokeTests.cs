using System.Collections.Generic;
using Xunit;

public class SmokeTests
{
    [Fact]
    public void ARequestReachesTheServerAndItsReplyTheCallback()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => "{\"result\":0}";
        string text = null;
        dataMgr.RequestPOST(server.Url, new Dictionary<string, string> { { "protocolNo", "PING" } }, www => text = www.text);
        Assert.True(GameHost.RunUntil(() => text != null));
        Assert.Equal("PING", server.Requests[0]["protocolNo"]);
        Assert.Equal("{\"result\":0}", text);
    }
}
