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
}
