using Xunit;

public class BattleTests
{
    // A sharp blow into a hard target stops the attacker's animation for a moment (hit-stop); a legendary edge or a soft target does not.
    [Fact]
    public void HardTargetSlowsTheBlowBriefly()
    {
        var agent = new AniSpeedAgent();
        HardnessAndSharpness.SetAniSpeed(50, 30, agent, 0, 1f);
        Assert.Equal(0.04f, agent.Speed, 3);
        agent.Update(0.05f);
        Assert.Equal(0.04f, agent.Speed, 3);
        agent.Update(0.05f);
        Assert.Equal(1f, agent.Speed);

        HardnessAndSharpness.SetAniSpeed(9999, 30, agent, 0, 1f);
        HardnessAndSharpness.SetAniSpeed(50, 0, agent, 0, 1f);
        Assert.Equal(1f, agent.Speed);
    }

    // A blow's damage: each element cut by the target's resist of that element, a critical roll raising the sum, never less than 1.
    [Fact]
    public void BlowDamageFollowsResistsAndCriticals()
    {
        var info = new AttackInfo { _attackPoints = new float[] { 30f, 0f, 0f, 10f, 0f }, _criticalChance = 0.1f, _criticalPercents = 1f };
        var blow = new AttackUnit(info, 50);
        float[] resists = { 5f, 0f, 0f, 100f, 0f };
        Assert.Equal(34, blow.GetDamage(resists, 0.5f));
        Assert.Equal(67, blow.GetDamage(resists, 0.05f));
        Assert.Equal(1, new AttackUnit(new AttackInfo { _attackPoints = new float[5] }, 0).GetDamage(resists, 0.5f));
    }
}
