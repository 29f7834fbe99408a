using UnityEngine;

/// <summary>
/// 道具管理
/// </summary>
public interface IItemManager
{
    /// <summary>
    /// 获取图片
    /// </summary>
    Sprite GetSprite(ItemType type);

    /// <summary>
    /// 处理相撞
    /// </summary>
    void HandleMeet(ItemController self,ItemController other);
}
