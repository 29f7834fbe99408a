using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in is one world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// 测试基类: 偏好文件指向临时文件
/// </summary>
public class GameTest : IDisposable
{
    public GameTest()
    {
        PlayerPrefs.FilePath = Path.GetTempFileName();
        EngineHost.Clear();
        // Each test has a rank-server port of its own, so a late request of one test never
        // reaches the next one's server.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        GameConfig.RankUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/rank/";
        probe.Stop();
        // The test spins frames on a pool thread; spare threads keep the web replies from waiting.
        ThreadPool.SetMinThreads(8, 8);
    }

    public void Dispose()
    {
        File.Delete(PlayerPrefs.FilePath);
    }

    /// <summary>
    /// 运行帧直到条件成立, 最多十秒
    /// </summary>
    protected static void WaitFor(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done() && watch.ElapsedMilliseconds < 10000)
        {
            EngineHost.Frame();
        }
        Assert.True(done());
    }

    /// <summary>
    /// 开始一局
    /// </summary>
    protected static Example Started()
    {
        Example game = new Example();
        game.Run("start");
        return game;
    }

    /// <summary>
    /// 玩家跑道上前方的元素变成 pick 给出的类型, 运行到相撞; 每帧显示的提示记入 tips
    /// </summary>
    protected static void Hit(Example game, Func<ItemType, ItemType> pick, List<string> tips = null)
    {
        ItemController player = game.Player();
        ItemController tile = null;
        WaitFor(() => Seen(game, tips) && null != (tile = game.Tiles().Find(t => t.XPoint == player.XPoint && t.Bottom > player.Top)));
        tile.Change(pick(player.Type));
        WaitFor(() => Seen(game, tips) && tile.Bottom < player.Top);
    }

    //记下显示的提示
    private static bool Seen(Example game, List<string> tips)
    {
        if (null != tips && game.Stage.TipText.gameObject.activeSelf)
        {
            tips.Add(game.Stage.TipText.text);
        }
        return true;
    }

    /// <summary>
    /// 与 type 有该关系的元素
    /// </summary>
    protected static ItemType Find(ItemType type, Func<ItemType, ItemType, bool> relation)
    {
        for (ItemType other = ItemType.Metal; other < ItemType.Balk; other++)
        {
            if (relation(type, other))
            {
                return other;
            }
        }
        throw new ArgumentException(type.ToString());
    }

    /// <summary>
    /// 既不相同也不相生相克的元素
    /// </summary>
    protected static bool Unrelated(ItemType self, ItemType other)
    {
        return self != other && !ItemRelation.IsAdvance(self, other) && !ItemRelation.IsRestrict(self, other);
    }

    /// <summary>
    /// 向排名服务器发送分数
    /// </summary>
    protected static void Send(params int[] scores)
    {
        using (HttpClient http = new HttpClient())
        {
            foreach (int score in scores)
            {
                http.GetStringAsync(GameConfig.RankUrl + "?score=" + score).Wait();
            }
        }
    }

    /// <summary>
    /// 名字
    /// </summary>
    protected static string Name(ItemType type)
    {
        return ItemRelation.GetName(type);
    }
}
