/*
 * Serializable analytic event kinds numbered 0 to 4; an unset value reads as MissionSuccess.
 */
namespace CVA
{
    [System.Serializable]
    public enum AnalyticTypeId
    {
        MissionSuccess = 0,
        MissionFailure = 1,
        Energy = 2,
        More = 3,
        Gacha = 4,
    }
}
