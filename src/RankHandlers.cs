using System.Collections.Generic;

/// <summary>
/// 排名数据
/// </summary>
public delegate void RankDataHandler(int rank);

/// <summary>
/// 排名列表
/// </summary>
public delegate void RankListHandler(List<int> list);
