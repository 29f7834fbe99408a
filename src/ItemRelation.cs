/*
 * Holds the five-element rules applied when items meet. These are a display name per type, a
 * generating cycle and a restraining cycle, each mapping a type to exactly one partner. The tables
 * are built lazily by whichever query runs first. Each query checks only its own dictionary for
 * null, but Initialize fills all three at once.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 道具相克关系
/// </summary>
public class ItemRelation
{
    private static Dictionary<ItemType, string> _name_dict;         //名字字典
    private static Dictionary<ItemType, ItemType> _advance_dict;    //相生字典
    private static Dictionary<ItemType, ItemType> _restrict_dict;   //相克字典

    /// <summary>
    /// 初始化
    /// </summary>
    private static void Initialize()
    {
        _name_dict = new Dictionary<ItemType, string>();
        _advance_dict = new Dictionary<ItemType, ItemType>();
        _restrict_dict = new Dictionary<ItemType, ItemType>();

        _name_dict.Add(ItemType.Metal, "金");
        _name_dict.Add(ItemType.Water, "水");
        _name_dict.Add(ItemType.Wood, "木");
        _name_dict.Add(ItemType.Fire, "火");
        _name_dict.Add(ItemType.Soil, "土");
        _name_dict.Add(ItemType.Balk, "障碍");

        // Generating cycle: Metal to Water to Wood to Fire to Soil, and back to Metal. Balk has no
        // entry, so IsAdvance is false whenever Balk is self.
        _advance_dict.Add(ItemType.Metal, ItemType.Water);
        _advance_dict.Add(ItemType.Water, ItemType.Wood);
        _advance_dict.Add(ItemType.Wood, ItemType.Fire);
        _advance_dict.Add(ItemType.Fire, ItemType.Soil);
        _advance_dict.Add(ItemType.Soil, ItemType.Metal);

        // Restraining cycle: Metal over Wood, Wood over Soil, Soil over Water, Water over Fire,
        // Fire over Metal. Balk has no entry here either.
        _restrict_dict.Add(ItemType.Metal, ItemType.Wood);
        _restrict_dict.Add(ItemType.Wood, ItemType.Soil);
        _restrict_dict.Add(ItemType.Soil, ItemType.Water);
        _restrict_dict.Add(ItemType.Water, ItemType.Fire);
        _restrict_dict.Add(ItemType.Fire, ItemType.Metal);
    }

    /// <summary>
    /// 名字
    /// </summary>
    public static string GetName(ItemType type)
    {
        if (null == _name_dict)
        {
            Initialize();
        }
        if (_name_dict.ContainsKey(type))
        {
            return _name_dict[type];
        }
        // A type without an entry yields an empty name instead of throwing.
        return string.Empty;
    }

    /// <summary>
    /// 是否相生
    /// </summary>
    public static bool IsAdvance(ItemType self,ItemType other)
    {
        if (null == _advance_dict)
        {
            Initialize();
        }
        if (_advance_dict.ContainsKey(self))
        {
            // The relation is one-way. IsAdvance(Metal, Water) is true, but IsAdvance(Water,
            // Metal) is false because Water maps to Wood.
            return _advance_dict[self] == other;
        }
        return false;
    }

    /// <summary>
    /// 是否相克
    /// </summary>
    public static bool IsRestrict(ItemType self, ItemType other)
    {
        if (null == _restrict_dict)
        {
            Initialize();
        }
        if (_restrict_dict.ContainsKey(self))
        {
            return _restrict_dict[self] == other;
        }
        return false;
    }
}
