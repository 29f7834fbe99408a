// Stand-in for the game's rank server (a game's server, not rebuilt): it keeps, in memory, each
// score it is sent and answers its rank; asked with no score, it answers the ten best kept scores.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

/// <summary>
/// 排名服务器
/// </summary>
public class RankServer : IDisposable
{
    private HttpListener _listener;                 //监听
    private List<int> _scores = new List<int>();    //保存的分数

    public RankServer(string url)
    {
        _listener = new HttpListener();
        _listener.Prefixes.Add(url);
        _listener.Start();
        _listener.BeginGetContext(this.OnRequest, null);
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void Dispose()
    {
        _listener.Close();
    }

    //应答: score=N 时 {"code":"0","rank":R}, 否则 {"code":"0","list":[...]}
    private void OnRequest(IAsyncResult result)
    {
        HttpListenerContext context;
        try
        {
            context = _listener.EndGetContext(result);
            _listener.BeginGetContext(this.OnRequest, null);
        }
        catch (Exception)
        {
            // The listener was closed.
            return;
        }
        string score = context.Request.QueryString["score"];
        string body;
        lock (_scores)
        {
            if (null != score)
            {
                int value = int.Parse(score);
                _scores.Add(value);
                body = "{\"code\":\"0\",\"rank\":" + (1 + _scores.Count(kept => kept > value)) + "}";
            }
            else
            {
                body = "{\"code\":\"0\",\"list\":[" + string.Join(",", _scores.OrderByDescending(kept => kept).Take(10)) + "]}";
            }
        }
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        context.Response.ContentType = "application/json";
        // No kept-alive connection outlives a closed server and swallows a later request.
        context.Response.KeepAlive = false;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }
}
