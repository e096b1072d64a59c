/*
 * Checks that soldier and enemy attribute strategies add no HP or attack at level one and fixed
 * bonuses at level three, and that GameFacade initializes on a new GameObject.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests
{
    [Fact]
    public void AttributeStrategiesAddNothingAtLevelOneAndMoreEachLevel()
    {
        IAttributeStrategy soldier = new SoldierAttributeStrategy(), enemy = new EnemyAttributeStrategy();
        Assert.Equal((0, 0, 0, 0), (soldier.GetExtraHPValue(1), soldier.GetExtraAttackValue(1), enemy.GetExtraHPValue(1), enemy.GetExtraAttackValue(1)));
        Assert.Equal((20, 4, 30, 6), (soldier.GetExtraHPValue(3), soldier.GetExtraAttackValue(3), enemy.GetExtraHPValue(3), enemy.GetExtraAttackValue(3)));
    }

    /// <summary>
    /// Has no assertions, so it passes whenever Init completes without throwing.
    /// </summary>
    [Fact]
    public void GameFacadeInitRuns() => new GameObject().AddComponent<GameFacade>().Init();
}
