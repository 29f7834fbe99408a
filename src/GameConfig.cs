/// <summary>
/// 游戏配置
/// </summary>
public class GameConfig
{
    /// <summary>
    /// 每局可继续次数
    /// </summary>
    public const int ContinueCount = 3;

    /// <summary>
    /// 历史最高分的保存键
    /// </summary>
    public const string HisScoreKey = "HisScore";

    /// <summary>
    /// 排名服务地址
    /// </summary>
    public static string RankUrl = "http://127.0.0.1:18765/rank/";
}
