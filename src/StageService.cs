/*
 * Extends DataService to request the player's rank as the score grows. Handle asks for rank data
 * each time the score enters a new 2000-point band. The JSON reply is raised as rank data the
 * first time in a round, and after that only as a rise measured in places gained.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// 关卡服务
/// </summary>
public class StageService : DataService
{
    private int _rank;                      //当前排名
    private int _flag;                      //分数刷新标记

    public StageService()
    {
        _flag = 0;
        _rank = -1;
    }

    public event RankDataHandler OnRankChange;  //排名变化

    /// <summary>
    /// 重置刷新分数标记
    /// </summary>
    public void Reset()
    {
        _flag = 0;
        _rank = -1;
    }

    /// <summary>
    /// 处理数据
    /// </summary>
    public void Handle(int score)
    {
        // Integer division gives the band; for example, 4100 / 2000 = 2. A jump from 1900 to 6100
        // therefore sends one request, not three.
        if (score / 2000 > _flag)
        {
            _flag = score / 2000;
            this.GetRankData(score);
        }
    }

    protected override void OnDataOver(bool flag, string data)
    {
        if (flag)
        {
            Hashtable hash = (Hashtable)MiniJson.jsonDecode(data);
            if (null != hash)
            {
                if (hash.ContainsKey("code") && hash["code"].ToString() == "0")
                {
                    int rank = int.Parse(hash["rank"].ToString());
                    // A _rank below zero means no rank has been received yet this round, and Reset
                    // restores that state.
                    if (_rank < 0)
                    {
                        this.DoRankData(rank);
                    }
                    else
                    {
                        // A smaller rank number is a better place, so only improvements are
                        // reported. _rank is stored either way.
                        if (rank < _rank)
                        {
                            this.DoRankChange(_rank - rank);
                        }
                    }
                    _rank = rank;
                }
            }
        }
    }

    //处理排名变化
    protected void DoRankChange(int change)
    {
        if (null != this.OnRankChange)
        {
            this.OnRankChange(change);
        }
    }
}
