/*
 * Asks the rank service over HTTP for the rank of a score or for the list of scores. It decodes
 * the JSON reply and hands the result to the subscribers of its two events. Each request uses its
 * own WebClient, and on completion calls OnDataOver. OnDataOver logs failed requests and drops
 * replies that don't decode to an object with code "0" before dispatching.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;

/// <summary>
/// 数据服务
/// </summary>
public class DataService
{
    public event RankDataHandler OnRankData;    //排名数据
    public event RankListHandler OnRankList;    //排名列表

    /// <summary>
    /// 获取分数的排名
    /// </summary>
    public void GetRankData(int score)
    {
        this.Request(GameConfig.RankUrl + "?score=" + score);
    }

    /// <summary>
    /// 获取排名列表
    /// </summary>
    public void GetRankList()
    {
        this.Request(GameConfig.RankUrl);
    }

    //异步请求, 应答回到调用者的线程
    private void Request(string url)
    {
        WebClient client = new WebClient();
        // WebClient raises this through the SynchronizationContext that was current when
        // DownloadStringAsync was called. Under a frame context, it therefore runs in a later
        // frame.
        client.DownloadStringCompleted += delegate(object sender, DownloadStringCompletedEventArgs e)
        {
            if (null == e.Error)
            {
                this.OnDataOver(true, e.Result);
            }
            else
            {
                this.OnDataOver(false, e.Error.Message);
            }
        };
        client.DownloadStringAsync(new Uri(url));
    }

    //处理应答
    protected virtual void OnDataOver(bool flag, string data)
    {
        if (!flag)
        {
            Debug.Log(data);
            return;
        }
        Hashtable hash = MiniJson.jsonDecode(data) as Hashtable;
        if (null == hash || !hash.ContainsKey("code") || hash["code"].ToString() != "0")
        {
            return;
        }
        // One reply can hold both rank and list, and then both events fire, rank first.
        if (hash.ContainsKey("rank"))
        {
            this.DoRankData(int.Parse(hash["rank"].ToString()));
        }
        if (hash.ContainsKey("list"))
        {
            List<int> list = new List<int>();
            foreach (object score in (ArrayList)hash["list"])
            {
                list.Add(Convert.ToInt32(score));
            }
            this.DoRankList(list);
        }
    }

    //处理排名数据
    protected void DoRankData(int rank)
    {
        if (null != this.OnRankData)
        {
            this.OnRankData(rank);
        }
    }

    //处理排名列表
    protected void DoRankList(List<int> list)
    {
        if (null != this.OnRankList)
        {
            this.OnRankList(list);
        }
    }
}
