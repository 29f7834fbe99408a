/*
 * Groups items spawned together into a pack that falls as one unit. The pack remembers the highest
 * top edge among its items and the type it expects the player to carry. StageManager moves every
 * pack down each frame. When the highest top would pass below the map bottom, the pack is released
 * and its items go back to the pool through the StageManager instance.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 关卡包
/// </summary>
public class StagePacker
{
    private float _max_top;                         //最大顶部
    private ItemType _hope_type;                    //期望类型
    private List<ItemController> _item_list;        //元素列表

    public StagePacker(ItemType hopetype)
    {
        // _max_top starts at 0 and AddItem only raises it. A pack whose items all lie below y = 0
        // therefore keeps 0 as its top.
        _max_top = 0;
        _hope_type = hopetype;
        _item_list = new List<ItemController>();
    }

    /// <summary>
    /// 期望类型
    /// </summary>
    public ItemType HopeType
    {
        get { return _hope_type; }
    }

    /// <summary>
    /// 增加元素
    /// </summary>
    public void AddItem(ItemController item)
    {
        if (item.Top > _max_top)
        {
            _max_top = item.Top;
        }
        _item_list.Add(item);
    }

    /// <summary>
    /// 是否存在
    /// </summary>
    public bool IsExist(ItemController item)
    {
        foreach (ItemController itemcon in _item_list)
        {
            if (itemcon == item)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 释放
    /// </summary>
    public void Release()
    {
        // Clearing the list after the items are returned stops a second Release from returning
        // them twice.
        foreach (ItemController item in _item_list)
        {
            StageManager.Instance.GetAllocator().Delocate(item);
        }
        _item_list.Clear();
    }

    /// <summary>
    /// 向下移动
    /// </summary>
    public bool MoveDown(float length)
    {
        // The pack moves as long as its highest top stays at or above bottom + length. For
        // example, with a bottom of -400 and a length of 4, it stops without moving once the top
        // is under -396.
        if (_max_top - length < StageManager.Instance.MapBottom)
        {
            return true;
        }
        _max_top -= length;
        foreach (ItemController item in _item_list)
        {
            item.MoveDown(length);
        }
        return false;
    }
}
