/// <summary>
/// Pairs a trigger name with the weighted enemy configs that can appear there.
/// </summary>
[System.Serializable]
public class TriggerEnemyConfigMapping 
{

    public string TriggerName;
    public EnemyConfig[] Configs;

}
