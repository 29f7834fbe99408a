/*
 * Checks ItemRelation's two cycles: each neighbour pair in the advance and restrict sequences
 * relates forward and never backward, and Balk relates to no type in either direction.
 */
using Xunit;

public class ItemRelationTests
{
    [Fact]
    public void BothCyclesCloseAndBalkIsInNeither()
    {
        // Metal is repeated at the end so that i = 4 checks the pair closing each cycle, Soil to
        // Metal for advance and Fire to Metal for restrict.
        ItemType[] advance = { ItemType.Metal, ItemType.Water, ItemType.Wood, ItemType.Fire, ItemType.Soil, ItemType.Metal };
        ItemType[] restrict = { ItemType.Metal, ItemType.Wood, ItemType.Soil, ItemType.Water, ItemType.Fire, ItemType.Metal };
        for (int i = 0; i < 5; i++)
        {
            Assert.True(ItemRelation.IsAdvance(advance[i], advance[i + 1]));
            Assert.False(ItemRelation.IsAdvance(advance[i + 1], advance[i]));
            Assert.True(ItemRelation.IsRestrict(restrict[i], restrict[i + 1]));
            Assert.False(ItemRelation.IsRestrict(restrict[i + 1], restrict[i]));
        }
        for (ItemType type = ItemType.Metal; type <= ItemType.Balk; type++)
        {
            Assert.False(ItemRelation.IsAdvance(ItemType.Balk, type) || ItemRelation.IsAdvance(type, ItemType.Balk));
            Assert.False(ItemRelation.IsRestrict(ItemType.Balk, type) || ItemRelation.IsRestrict(type, ItemType.Balk));
        }
    }
}
