/*
 * Event stage picker panel for NGUI. Init resolves the tower's wave list, the energy cost and the
 * starting stage, then shows that stage. Start fills the grid with one RALNOFENStageCell per wave, and
 * each cell gets a back-reference to this panel so that it can call SetCurrStage. StartStageBattle
 * checks energy and the unlock limit before entering the level. Stage numbers are 1-based; the
 * wave list and EnterLevel are 0-based.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.AssetBundles;

public class UIBGCEventStages : MonoBehaviour
{
	public UIGrid _stageGrid;
	public GameObject _stageCellPrefab;
	public UIImageButton _closeButton;
	
	public UILabel currStageName;
	public UILocalize title;
	public UILabel bossesNames;
	public UILabel rewardNames;

	//energy
	public string _energyUIPath;
	public Transform[] _energyUIParents;
	private UILabel[]  _energyCnts;
	private UILabel[] _energyTimer;
	private UIImageButton[] _energyButton;
	

	private string towerid;
	private RALNOFENEventDifficulty _eventDifficulty;
	private int _currStageIndex ;
	private int _energy;
	private System.Collections.ArrayList _waves;

	private void Start(){
		// If no wave list has been set when Start runs, the grid gets 10 placeholder cells.
		var wavesCnt = _waves == null? 10 : _waves.Count;
		for(int i=0;i<wavesCnt;i++){
			AddStageCell("stage "+(i+1),i+1);
		}
	}
	
	/// <summary>
	/// Must be called with a tower ID present in the waves map; otherwise _waves stays as it was
	/// and no boss or reward text is shown.
	/// </summary>
	public void Init(string tid, RALNOFENEventDifficulty difficulty, string titleStrId){
		title.key = titleStrId;
		title.Localize();
		
		towerid = tid;
		var wavesMap = TowerManager.Instance.GetWavesMap();
		if(wavesMap != null && wavesMap.ContainsKey(towerid)){
			_waves = wavesMap[towerid] as System.Collections.ArrayList;
		}
		
		_eventDifficulty = difficulty;

		// The energy cost and the initial farthest stage are both looked up by the difficulty's
		// event settings ID, not by the tower ID.
		TournamentData tourData = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);
		string eventId = tourData.GetRALNOFENEventSettingsIDByDifficulty(_eventDifficulty);
		_energy = TowerManager.Instance.GetTowerCost(eventId);
		
		// A stage already chosen is kept across repeated Init calls. A farthest index of 0 is
		// shown as stage 1.
		if(_currStageIndex==0)
		{
			_currStageIndex = TowerManager.Instance.GetFarestPositionIndex(eventId);
			_currStageIndex = _currStageIndex==0?1:_currStageIndex;
		}
		
		SetCurrStage(_currStageIndex);
		
	}
	
	private void GetStatgeDescriptions(){
	}
	
	private void AddStageCell(string name,int index){
		var cell = NGUITools.AddChild(_stageGrid.gameObject,_stageCellPrefab,true);
		var comp = cell.GetComponent<RALNOFENStageCell>();
		comp.labelNickname.text = name;
		comp.stageIndex = index;
		comp.eventStagesPanel = this;
		_stageGrid.repositionNow = true;
	}
	
	
	/// <summary>
	/// A stage is available when it is at most one past the farthest reached. For example, with
	/// farthest 3, stages 1 to 4 show their details and stage 5 shows "N/A". The unlock check uses
	/// towerid.
	/// </summary>
	public void SetCurrStage(int ind){
		_currStageIndex = ind;

		var startLv =  EndlessLevel._curIndex;
		
		var farest = TowerManager.Instance.GetFarestPositionIndex(towerid);
		farest = farest + 1;
		if(_currStageIndex <= farest){
			currStageName.text = "Stage "+_currStageIndex;
			bossesNames.text = string.Empty;
			rewardNames.text = string.Empty;
			if(_waves != null ){
				// Converts the 1-based stage to a wave index, for example stage 4 reads _waves[3].
				// Out-of-range stages leave the boss and reward labels empty.
				var index = _currStageIndex>0?_currStageIndex-1:0;
				if(_waves.Count > index){
				
					var wave = _waves[index] as System.Collections.Hashtable;
					
					// Each wave is a Hashtable. Its "rareMonsters" list is written one name per
					// line; its "rewards" entries are Hashtables whose "itemID" values are listed.
					var bossNames = wave["rareMonsters"] as System.Collections.ArrayList;
					if(bossNames != null)
					foreach(string name in bossNames){
						bossesNames.text +=name+"\n";
					}
					
					var rewards = wave["rewards"] as System.Collections.ArrayList;
					if(rewards != null)
					foreach(System.Collections.Hashtable re in rewards)
						rewardNames.text += re["itemID"] + "\n";
	
				}
			}
		}
		else{
			currStageName.text = "Stage "+_currStageIndex + " N/A";
		}
	}
	
	/// <summary>
	/// Too little energy opens the buy-energy box and stops there. A stage beyond the unlock limit
	/// does nothing.
	/// </summary>
	public void StartStageBattle(){
		if(TowerManager.Instance.EnergyPoint < _energy){
			UIMessageBoxManager.Instance.ShowTowerBuyEnergy();
			return;
		}
		var farest = TowerManager.Instance.GetFarestPositionIndex(towerid)+1;
		if(_currStageIndex <= farest){
			EndlessLevel._isContinue = false;
			// Passes the 0-based stage index, after clearing the continue flag.
			UISurvivalMode.EnterLevel(_currStageIndex-1,true);
		}
	}
	
	private void OnClose(){
		UIManager.Instance.CloseUI("UIBGCEventStages");
	}
	
	
	private void InitEnergyComp(){
		// Builds the energy widgets only once. The prefab is loaded from _energyUIPath and copied
		// under every parent, inheriting that parent's layer and a reset transform.
		if(_energyCnts == null && _energyTimer == null && _energyButton == null){
			GameObject prefab = AssetBundles.Load(_energyUIPath, typeof(GameObject)) as GameObject;
			var energyCnts = new List<UILabel>();
			var energyTimer = new List<UILabel>();
			var energyButton = new List<UIImageButton>();
			
			foreach (Transform pTransform in _energyUIParents) {
				GameObject obj = Instantiate(prefab) as GameObject;
				Transform t = obj.transform;
				t.parent = pTransform;
				t.localPosition = Vector3.zero;
				t.localRotation = Quaternion.identity;
				t.localScale = Vector3.one;
				obj.layer = pTransform.gameObject.layer;
				
				// Children named "Count", "Timer" and "AddEnergy" are gathered when present. The
				// AddEnergy button's messages are sent to this panel.
				Transform cTransform = t.FindChild("Count");
				if (cTransform != null) {
	                UILabel comp = cTransform.gameObject.GetComponent<UILabel>();
	                if (comp != null) {
	                    energyCnts.Add(comp);
	                }
	            }
	
				cTransform = t.FindChild("Timer");
				if (cTransform != null) {
	                UILabel comp = cTransform.gameObject.GetComponent<UILabel>();
	                if (comp != null) {
	                    energyTimer.Add(comp);
	                }
	            }
				
				cTransform = t.Find("AddEnergy");
				if (cTransform != null) {
					UIButtonMessage button = cTransform.gameObject.GetComponent<UIButtonMessage>();
					button.target = this.gameObject;
	                UIImageButton comp = cTransform.gameObject.GetComponent<UIImageButton>();
	                if (comp != null) {
	                    energyButton.Add(comp);
	                }
				}
			}
			_energyCnts = energyCnts.ToArray();
			_energyTimer = energyTimer.ToArray();
			_energyButton = energyButton.ToArray();			
		}
	}

}
