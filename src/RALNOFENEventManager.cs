using System.Collections;
using UnityEngine;

/// <summary>
/// As each of the RALNOFEN's map initialization are per map, we make this class to keep track and access all events info
/// Handles of each event information, to be used in RALNOFEN Events UI or anywhere else
/// </summary>
public class RALNOFENEventManager : IRestartable
{
    /// <summary>
    /// Keyed by RALNOFENEventDifficulty; a tier is only present when its settings id exists in the waves
    /// map, so lookups can return null.
    /// </summary>
    private Hashtable _eventDifficulties;
    private EventDifficultyDescription _currentDiffDesc;
    private int _currentStage;

    /// <summary>
    /// Registers itself so a game restart drops the singleton; the next Instance access then builds
    /// a fresh one.
    /// </summary>
    public RALNOFENEventManager()
    {
        Reset();
        RestartManager.Instance.RegisterRestartable( this );
    }    

    private static RALNOFENEventManager _instance = null;
    /// <summary>
    /// Lazily created on first access; after Restart the next access creates a new instance with
    /// empty state.
    /// </summary>
    public static RALNOFENEventManager Instance
    {
        get
        {
            if( _instance == null ) {
                _instance = new RALNOFENEventManager();
            }
            return _instance;
        }
    }

    public Hashtable EventDifficulties
    {
        get { return _eventDifficulties; }
    }    

    public EventDifficultyDescription CurrentDiffDesc
    {
        get { return _currentDiffDesc; }
        set { _currentDiffDesc = value; }
    }

    public int CurrentStage
    {
        get { return _currentStage; }
        set { _currentStage = value; }
    }

    public void Restart()
    {
        // Only clears the static reference; the old instance keeps its data but is no longer
        // reachable through Instance.
        _instance = null;
    }

    public void Reset()
    {
        _eventDifficulties = new Hashtable();
        _currentDiffDesc = null;
        _currentStage = 0;
    }

    /// <summary>
    /// Inits a list of the map event descriptions (by difficulty - easy, normal, hard)
    /// </summary>
    public void FillStagesInfos()
    {
        // Without a current normal tournament the previous tier table is kept as is, since Clear
        // is skipped.
        TournamentData currentTournament = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);

        if( currentTournament == null ) {
            return;
        }

        // Cleared before refilling so Add below cannot throw on a key left from a previous fill.
        _eventDifficulties.Clear();

        Hashtable checklistMaps = TowerManager.Instance.GetWavesMap();

        // Each tier pairs the settings id (used as the waves map key and saved as the last tower
        // id) with its level id.
        string levelId = currentTournament.GetRALNOFENEventSettingsIDByDifficulty(RALNOFENEventDifficulty.EASY);
        string chapterId = currentTournament.GetRALNOFENEventLevelByDifficulty(RALNOFENEventDifficulty.EASY);
        // A tier whose settings id is missing from the waves map is skipped, leaving that key
        // absent.
        if( checklistMaps.ContainsKey( levelId ) ) {
            EventDifficultyDescription data = new EventDifficultyDescription();
            data.Init( checklistMaps[levelId] as ArrayList, RALNOFENEventDifficulty.EASY, levelId, chapterId );
            _eventDifficulties.Add( RALNOFENEventDifficulty.EASY, data );                                  
        }

        levelId = currentTournament.GetRALNOFENEventSettingsIDByDifficulty(RALNOFENEventDifficulty.NORMAL);
        chapterId = currentTournament.GetRALNOFENEventLevelByDifficulty(RALNOFENEventDifficulty.NORMAL);
        if( checklistMaps.ContainsKey( levelId ) ) {
            EventDifficultyDescription data = new EventDifficultyDescription();
            data.Init( checklistMaps[levelId] as ArrayList, RALNOFENEventDifficulty.NORMAL, levelId, chapterId );
            _eventDifficulties.Add( RALNOFENEventDifficulty.NORMAL, data );
        }

        levelId = currentTournament.GetRALNOFENEventSettingsIDByDifficulty(RALNOFENEventDifficulty.HARD);
        chapterId = currentTournament.GetRALNOFENEventLevelByDifficulty(RALNOFENEventDifficulty.HARD);
        if( checklistMaps.ContainsKey( levelId ) ) {
            EventDifficultyDescription data = new EventDifficultyDescription();
            data.Init( checklistMaps[levelId] as ArrayList, RALNOFENEventDifficulty.HARD, levelId, chapterId );
            _eventDifficulties.Add( RALNOFENEventDifficulty.HARD, data );
        }        
    }

    /// <summary>
    /// Sets the initial description (maps positions) to be show, with data based from when the player entered the game (last event open). 
    /// If there is a last event played, then it is marked the initial difficulty for the opened UI.
    /// If the player has finished one event 100%, or if there is no last event played, 
    /// then the next initial event in the sequence will be the first incompleted difficulty (positions)
    /// The initial description is set at the time of a new UI open.
    /// </summary>
    public int SetInitialDifficultyIndex()
    {
        // All three tiers must be present; a missing one gives null here and the stage loops below
        // would throw.
        EventDifficultyDescription easyDescription = _eventDifficulties[RALNOFENEventDifficulty.EASY] as EventDifficultyDescription;
        EventDifficultyDescription normalDescription = _eventDifficulties[RALNOFENEventDifficulty.NORMAL] as EventDifficultyDescription;
        EventDifficultyDescription hardDescription = _eventDifficulties[RALNOFENEventDifficulty.HARD] as EventDifficultyDescription;

        TournamentData currTourn = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);
        string currTournId = (currTourn != null) ? currTourn._tournamentId : null;

        // when opening UI, gets last difficulty played, to show the user what he has played last
        if( !string.IsNullOrEmpty(currTournId) && GetLastTournamentId().Equals(currTournId, System.StringComparison.InvariantCulture) ) {
            foreach( DictionaryEntry entry in _eventDifficulties ) {
                EventDifficultyDescription desc = entry.Value as EventDifficultyDescription;
                if( desc.settingsId.Equals( GetLastTowerId(), System.StringComparison.InvariantCultureIgnoreCase ) ) {
                    _currentDiffDesc = desc;
                    // Returns early with the saved tier, even if that tier is fully completed.
                    return (int)entry.Key;
                }
            }
        }

        bool found = false;
        // Falls back to HARD when both easy and normal are fully completed; hard is chosen whether
        // or not it is complete.
        int index = (int)RALNOFENEventDifficulty.HARD;

        // check the first incompleted from the list, following the order
        foreach( EventStage stage in easyDescription.stages ) {
            if( !stage.isCompleted ) {
                found = true;
                break;
            }
        }
               
        if( found ) { // found easy incomplete, then setting easy to be the current
            _currentDiffDesc = easyDescription;
            index = (int)RALNOFENEventDifficulty.EASY;
        }            

        if( !found ) {
            foreach( EventStage stage in normalDescription.stages ) {
                if( !stage.isCompleted ) {
                    found = true;
                    break;
                }
            }

            if( found ) { // found normal incomplete, then setting normal to be the current
                _currentDiffDesc = normalDescription;
                index = (int)RALNOFENEventDifficulty.NORMAL;
            }                
        }

        if( !found ) { // found everything complete, setting to hardest one
            _currentDiffDesc = hardDescription;
            index = (int)RALNOFENEventDifficulty.HARD;
        }

        return index;
    }

    /// <summary>
    /// Updates the info about complete stages and stages unlocked for the current difficulty. When the user enters the RALNOFEN UI, this method
    /// is called, but also when the user played a new stage.
    /// When one starts the first stage of the list, the second one will be unlocked. When one finishes a stage,
    /// then the next one of the list will be unlocked as well as the stage just played be marked as completed.
    /// </summary>
    public void UpdateLockInfoForCurrentDifficulty()
    {
        // The farthest position index is zero-based: stages up to it are completed and one more is
        // unlocked. For index 2, stages 0-2 are completed and 0-3 unlocked; for -1 only stage 0 is
        // unlocked, assuming -1 means nothing cleared.
        int positionIndex = TowerManager.Instance.GetFarestPositionIndex( _currentDiffDesc.settingsId );
        
        for( int i = 0; i < _currentDiffDesc.stages.Length; i++ ) {
            // Recomputed from tower progress each time, overwriting the flags set in Init.
            _currentDiffDesc.stages[i].isCompleted = (i <= positionIndex);
            _currentDiffDesc.stages[i].isUnlocked = (i <= (positionIndex + 1));
        }
    }    

    /// <summary>
    /// Checks whether the chosen stage is unlocked
    /// </summary>
    public bool CanPlayChosenStage()
    {
        // Requires _currentDiffDesc to be set and _currentStage within the stage array.
        return _currentDiffDesc.stages[_currentStage].isUnlocked;
    }

    /// <summary>
    /// Checks the availability of the next sequence in summary card, to activate the NEXT button or not
    /// </summary>
    public bool CanPlayNextStage()
    {
        if( (_currentStage + 1) >= _currentDiffDesc.stages.Length ) {
            return false;
        }

        return _currentDiffDesc.stages[_currentStage + 1].isUnlocked;
    }

    public int GetNextStageRecommendedGS()
    {
        // Returns 0 when the current stage is the last one.
        if( (_currentStage + 1) >= _currentDiffDesc.stages.Length ) {
            return 0;
        }

        return _currentDiffDesc.stages[_currentStage + 1].recommendedGS;
    }

    public void StartNewStage()
    {
        // Stays on the last stage instead of moving past the end of the array.
        if( (_currentStage + 1) < _currentDiffDesc.stages.Length ) {
            _currentStage++;
        }
    }

    public static void SaveLastEventResult( string towerId, int stageIndex )
    {
        // Read before saving so it reflects whether the stage was already completed before this
        // run, i.e. a replay.
        bool isLastStageReplayed = Instance._currentDiffDesc.stages[stageIndex].isCompleted;

        // be sure not to conflict with other event, saving tournament info to match with the chosen options to avoid faults        
        if( TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal) != null ) {
            PlayerPrefs.SetString("lastTournamentId", TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal)._tournamentId);
            PlayerPrefs.SetString("lastTowerId", towerId); // means which event will be loaded
            PlayerPrefs.SetInt("lastStageCompleted", stageIndex);
            PlayerPrefs.SetInt("lastStageReplayed", isLastStageReplayed ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static string GetLastTournamentId()
    {
        // Empty when never saved, which never matches a real tournament id in
        // SetInitialDifficultyIndex.
        return PlayerPrefs.GetString("lastTournamentId", string.Empty);
    }

    public static string GetLastTowerId()
    {
        return PlayerPrefs.GetString("lastTowerId", string.Empty);
    }

    public static int GetLastStageCompleted()
    {
        return PlayerPrefs.GetInt("lastStageCompleted", 0);
    }

    public static bool GetLastStageReplayed()
    {
        return (PlayerPrefs.GetInt("lastStageReplayed", 0) == 1);
    }
}
