/*
 * Checks rules a run depends on: the first row's layout, the speed steps from StageCreator and
 * GetSprite's error for a type with no sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// 一局所依赖的规则
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void FirstRowIsABalkRowWithTheGoodTileInAMiddleLane()
    {
        Example game = Started();
        game.Run("wait 1");
        ItemType type = game.Player().Type;
        List<ItemController> tiles = game.Tiles();
        Assert.Equal(4, tiles.Count);
        ItemController good = tiles.Find(t => t.Type == type || ItemRelation.IsAdvance(type, t.Type));
        Assert.InRange(game.Lane(good), 1, 2);
        Assert.All(tiles.FindAll(t => 0 == game.Lane(t) || 3 == game.Lane(t)), t => Assert.Equal(ItemType.Balk, t.Type));
    }

    [Fact]
    public void SpeedStepsUpEveryThousandTravelled()
    {
        Example game = new Example();
        StageCreator creator = new StageCreator(game.Stage);
        List<float> speeds = new List<float>();
        // Totals 999, 1000, 2000, 3000 and 4000 give speeds 5, 6, 7, 8 and 9; the sixth step, at
        // 5000, may stay at 9 or reach 10.
        foreach (float distance in new float[] { 999, 1, 1000, 1000, 1000, 1000 })
        {
            creator.CreateItems(distance);
            creator.UpdSpeed();
            speeds.Add(game.Stage.MoveSpeed);
        }
        Assert.Equal(new float[] { 5, 6, 7, 8, 9 }, speeds.GetRange(0, 5));
        Assert.InRange(speeds[5], 9, 10);
    }

    [Fact]
    public void GetSpriteForATypeWithNoSpriteThrows()
    {
        Example game = new Example();
        // The array has (int)ItemType.Balk slots, none for Balk itself, so the lookup must fail
        // with a message naming the type.
        game.Stage.ItemSprites = new Sprite[(int)ItemType.Balk];
        Exception error = Assert.Throws<Exception>(() => game.Stage.GetSprite(ItemType.Balk));
        Assert.Equal("没有配置类型为Balk的图片!", error.Message);
    }
}
