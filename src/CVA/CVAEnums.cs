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

    [System.Serializable]
    public enum MissionResult
    {
        Any = 0,
        Success = 1,
        Failure = 2,
    }

    [System.Serializable]
    public enum MissionType
    {
        Any = 0,
        Regular = 1,
        Event = 2,
    }

    [System.Serializable]
    public enum PayerType
    {
        Payer = 0,
        NotPayer = 1,
        Both = 2,
    }

    [System.Serializable]
    public enum PlacementType
    {
        Mission = 0,
        Energy = 1,
        More = 2,
        Gacha = 3,
    }
}
