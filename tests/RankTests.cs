/*
 * Calls StageService.Handle directly and records the rank events it raises, counting replies in a
 * subclass so that each call can wait for its answer.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Xunit;

public class RankTests : GameTest
{
    /// <summary>
    /// 记下应答的关卡服务
    /// </summary>
    private class ObservedService : StageService
    {
        public int Replies;     //应答次数

        protected override void OnDataOver(bool flag, string data)
        {
            // The base runs first, so events are raised before the count grows and WaitFor sees
            // them.
            base.OnDataOver(flag, data);
            this.Replies++;
        }
    }

    private ObservedService _service = new ObservedService();   //关卡服务
    private List<string> _events = new List<string>();          //收到的事件

    public RankTests()
    {
        _service.OnRankData += rank => _events.Add("rank " + rank);
        _service.OnRankChange += change => _events.Add("up " + change);
    }

    //处理分数并运行帧直到应答
    private void Handle(int score)
    {
        int replies = _service.Replies;
        EngineHost.Dispatch(() => _service.Handle(score));
        WaitFor(() => _service.Replies > replies);
    }

    [Fact]
    public void FirstAnswerReportsTheRankThenOnlyGains()
    {
        using (new RankServer(GameConfig.RankUrl))
        {
            // 2000 sits below 5000 and 9000, so rank 3; 6000 passes 5000, a gain of 1; after 20000
            // and 30000 arrive, 8000 ranks lower and raises nothing.
            Send(5000, 9000);
            this.Handle(2000);
            this.Handle(6000);
            Send(20000, 30000);
            this.Handle(8000);
        }
        Assert.Equal(new[] { "rank 3", "up 1" }, _events);
    }

    [Fact]
    public void ServerDownRaisesNothing()
    {
        this.Handle(2000);
        Assert.Empty(_events);
    }
}
