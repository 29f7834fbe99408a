/*
 * Plays each feature through Example commands such as start, left, retry, conti and wait, then
 * reads the stage, menu, music and saved best. Hit changes the tile ahead of the player and spins
 * frames until it has passed, so each hit either scores or ends the run. Tests that need ranks
 * start a RankServer at GameConfig.RankUrl, whose port GameTest picks anew for each test, and poll
 * with WaitFor because answers arrive over later frames.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// 每个玩法一个测试, 通过示例搭建的场景
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void LaunchShowsTheStartScreenAndTheSavedBest()
    {
        Example game = new Example();
        Assert.Equal("message: \nbuttons: start help rank\nmusic: bg2", game.Screen());
        // The best is saved after the first Example is built, so only the second one's menu shows
        // it.
        PlayerPrefs.SetInt(GameConfig.HisScoreKey, 120);
        Assert.Equal("历史最高得分：120", new Example().Menu.MsgText.text);
    }

    [Fact]
    public void StartPutsTheTileInAMiddleLaneAndRowsFall()
    {
        Example game = Started();
        ItemController player = game.Player();
        Assert.InRange(player.Type, ItemType.Metal, ItemType.Fire);
        Assert.InRange(game.Lane(player), 1, 2);
        Assert.Equal("得分：0", game.Stage.ScoreText.text);
        Assert.False(game.Menu.gameObject.activeSelf);
        Assert.Equal("bg1", game.Music.clip.name);
        game.Run("wait 1");
        // A row moves down between two waits, so its YPoint shrinks.
        float top = game.Tiles()[0].YPoint;
        game.Run("wait 1");
        Assert.True(game.Tiles()[0].YPoint < top);
        // The pool's spare items wait hidden: only the first row shows.
        game.Run("wait 30");
        Assert.Equal(4, game.Tiles().Count);
    }

    [Fact]
    public void SwipeMovesOneLaneNoFurtherThanTheOuterLanes()
    {
        Example game = Started();
        int lane = game.Lane(game.Player());
        game.Run("left");
        Assert.Equal(lane - 1, game.Lane(game.Player()));
        // The effect that plays is the one indexed by the player's type, and it sits at the
        // player's x.
        ParticleSystem effect = game.Stage.ParticleSys[(int)game.Player().Type];
        Assert.True(effect.isPlaying);
        Assert.Equal(game.Player().XPoint, effect.transform.localPosition.x);
        game.Run("left");
        game.Run("left");
        Assert.Equal(0, game.Lane(game.Player()));
        // From lane 0, four moves right would reach lane 4, yet the tile stops at lane 3, the
        // outer one.
        for (int i = 0; i < 4; i++)
        {
            game.Run("right");
        }
        Assert.Equal(3, game.Lane(game.Player()));
    }

    [Fact]
    public void HitTheSameOrTheGeneratedElementScores()
    {
        Example game = Started();
        ItemType type = game.Player().Type;
        Hit(game, self => self);
        game.Run("wait 1");
        Assert.Equal(50, game.Stage.NowScore);
        Assert.Equal(Name(type) + "同" + Name(type) + "加50分", game.Stage.TipText.text);
        // The same element gave 50; the advance hit then adds 100, so 50 + 100 = 150, and the tile
        // takes the generated type.
        ItemType generated = Find(type, ItemRelation.IsAdvance);
        Hit(game, self => generated);
        game.Run("wait 1");
        Assert.Equal("得分：150", game.Stage.ScoreText.text);
        Assert.Equal(generated, game.Player().Type);
        Assert.Equal(Name(type) + "生" + Name(generated) + "加100分", game.Stage.TipText.text);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void HitAnUnrelatedElementOrABalkEndsTheRunWithAContinue(bool balk)
    {
        Example game = Started();
        ItemType type = game.Player().Type;
        ItemType other = balk ? ItemType.Balk : Find(type, Unrelated);
        Hit(game, self => other);
        // Either kind ends the run without using a continue, so ContiNum stays at ContinueCount.
        Assert.Equal(GameConfig.ContinueCount, game.Stage.ContiNum);
        Assert.EndsWith("\n失败原因：" + Name(type) + "与" + Name(other) + "不相关", game.Menu.MsgText.text);
    }

    [Fact]
    public void GameOverShowsTheScoresSavesTheBestAndPutsTheRankInFront()
    {
        using (new RankServer(GameConfig.RankUrl))
        {
            Example game = Started();
            ItemType type = game.Player().Type;
            Hit(game, self => self);
            // A same hit gives 50, then a restrict hit ends the run, and the 50 becomes the saved
            // best.
            Hit(game, self => Find(self, ItemRelation.IsRestrict));
            string message = "当前得分：50\n历史最高得分：50\n失败原因：" + Name(type) + "克" + Name(Find(type, ItemRelation.IsRestrict));
            Assert.Equal(message, game.Menu.MsgText.text);
            Assert.Equal(50, PlayerPrefs.GetInt(GameConfig.HisScoreKey, -1));
            // After a restrict ending no chance is offered and the continue button is disabled,
            // unlike the unrelated ending above.
            Assert.Contains("tip: 剩余0次机会\nbuttons: retry conti(disabled) help rank", game.Screen());
            // The rank answer arrives later and is put before the message.
            WaitFor(() => "当前排名：1\n" + message == game.Menu.MsgText.text);
        }
    }

    [Fact]
    public void RetryStartsAFreshRunAndReusesThePool()
    {
        Example game = Started();
        List<int> items = new List<int>();
        for (int run = 0; run < 5; run++)
        {
            Hit(game, self => Find(self, ItemRelation.IsRestrict));
            game.Run("retry");
            items.Add(game.Stage.MapPanel.transform.childCount);
            Assert.Equal("得分：0", game.Stage.ScoreText.text);
            Assert.Equal(GameConfig.ContinueCount, game.Stage.ContiNum);
            Assert.Empty(game.Tiles());
            Assert.False(game.Menu.gameObject.activeSelf);
        }
        // The first run builds the pool as it goes; later runs take from it.
        Assert.All(items.GetRange(1, 4), count => Assert.Equal(items[1], count));
    }

    [Fact]
    public void ContinueTurnsTheTileIntoTheRowsElementUntilNoChanceIsLeft()
    {
        Example game = Started();
        game.Run("wait 1");
        ItemController player = game.Player();
        // Hope is the first-row tile the player could hit safely, the same or the generated type;
        // a continue turns the player into it.
        ItemType hope = game.Tiles().Find(t => t.Type == player.Type || ItemRelation.IsAdvance(player.Type, t.Type)).Type;
        Hit(game, self => ItemType.Balk);
        game.Run("conti");
        Assert.Equal(hope, player.Type);
        Assert.Equal(GameConfig.ContinueCount - 1, game.Stage.ContiNum);
        game.Run("wait 1");
        Assert.Equal(6, game.Stage.MoveSpeed);
        Hit(game, self => Find(self, ItemRelation.IsRestrict));
        // With one continue used, the next restrict ending leaves the button disabled and Run
        // refuses the click.
        Assert.False(game.Menu.ContiButton.GetComponent<Button>().enabled);
        Assert.Equal("conti can't be clicked", game.Run("conti"));
    }

    [Fact]
    public void HelpOpensAndCloses()
    {
        Example game = new Example();
        game.Run("help");
        Assert.True(game.Menu.HelpPanel.activeSelf);
        game.Run("close");
        Assert.False(game.Menu.HelpPanel.activeSelf);
    }

    [Fact]
    public void RankPanelListsTheKeptScoresBestFirst()
    {
        using (new RankServer(GameConfig.RankUrl))
        {
            // Scores go in unsorted; the panel lists them from high to low, one per line.
            Send(100, 300, 200);
            Example game = new Example();
            game.Run("rank");
            WaitFor(() => "300\n200\n100" == game.Menu.RankPanel.GetComponentInChildren<Text>().text);
        }
    }

    [Fact]
    public void EveryTwoThousandPointsTheRankShowsThenItsGains()
    {
        using (new RankServer(GameConfig.RankUrl))
        {
            // With one kept score of 3000 the player is second at 2000 points and passes it by
            // 4000, so the rise of one place comes after; 46 advance hits of 100 reach 4600.
            Send(3000);
            Example game = Started();
            List<string> tips = new List<string>();
            for (int hit = 0; hit < 46; hit++)
            {
                Hit(game, self => Find(self, ItemRelation.IsAdvance), tips);
            }
            Assert.InRange(tips.IndexOf("当前排名：2"), 0, tips.IndexOf("排名上升1名"));
        }
    }

    [Fact]
    public void TipsShowOneAfterAnotherAndANewBestIsTold()
    {
        // A saved best of 10 is beaten by the first 50-point hit; that hit's tip shows first and
        // the new-best tip after it.
        PlayerPrefs.SetInt(GameConfig.HisScoreKey, 10);
        Example game = Started();
        ItemType type = game.Player().Type;
        Hit(game, self => self);
        game.Run("wait 1");
        Assert.Equal(Name(type) + "同" + Name(type) + "加50分", game.Stage.TipText.text);
        WaitFor(() => "您已刷新最好成绩" == game.Stage.TipText.text);
    }
}
