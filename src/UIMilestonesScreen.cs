/*
 * Lists the current normal tournament's VP milestones as selectable stages and shows the rewards
 * of the selected stage in a second scrolling grid. Init clears the stage list and rebuilds it,
 * which selects the first stage. StageSelected moves the highlight and rebuilds the prizes.
 * _selectedIndex is shared between selection and RebuildPrizes, which reads the milestone at that
 * index. Awake fits the anchors and the prize panel to the screen width.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMilestonesScreen : MonoBehaviour, StageSelectScreen {
	public UIGrid stagesGrid;
	public GameObject stagesList;
	public UIGrid prizesGrid;
	public GameObject prizesList;

	public GameObject stageNamePrefab;
	public GameObject prizePrefab;

	private List<UIEventScrollListItem> _uiItems;
	/// <summary>
	/// -1 means no stage is highlighted; Init resets it so StageSelected(0) runs even if stage 0
	/// was selected before.
	/// </summary>
	private int _selectedIndex = -1;

	public void Init() {
		_selectedIndex = -1;
		
		ResetList();
		AddItems();
	}
	
	private void Awake() {
		// 화면 너비가 16:9보다 커질 경우 앵커 위치 변경
		Camera camera = base.transform.parent.parent.GetComponent<UICamera>().camera;
		
		UIAnchor _leftUpAnchor = base.transform.FindChild("Anchor(TopLeft)").GetComponent<UIAnchor>();		
		_leftUpAnchor.uiCamera = camera;
		
		UIAnchor _rightUpAnchor = base.transform.FindChild("Anchor(TopRight)").GetComponent<UIAnchor>();
		_rightUpAnchor.uiCamera = camera;


		// 표준화면 너비가 넓어질 경우 보상 리스트 위치 및 panel Clip 변경

		Vector3 pos = prizesList.transform.parent.localPosition;
		// Centers the prize list between its original x and the screen edge, e.g. x 200 on a
		// 1280-wide screen gives 740, and the clip width below becomes 1080.
		float newPosX = ((UIUtils.GetScreenWidth() - pos.x) / 2) + pos.x;
		prizesList.transform.parent.localPosition = new Vector3(newPosX, pos.y, pos.z);
		
		UIPanel panel = prizesList.GetComponent<UIPanel>();
		Vector4 clipRange = panel.clipRange;
		clipRange.z = UIUtils.GetScreenWidth() - pos.x;
		panel.clipRange = clipRange;
	}

	public void StageSelected(int index) {
		// Indexes past the end and a repeat of the current selection are ignored.
		if(this._uiItems != null && this._uiItems.Count > index && _selectedIndex != index) {
			if(_selectedIndex != -1) {
				this._uiItems[_selectedIndex].SetUnselected();
			}
			this._uiItems[index].SetSelected();
			this._selectedIndex = index;
			
			RebuildPrizes();
		}
	}

	private void ResetPrizes() {
		List<Transform> prizeItems = new List<Transform>();
		foreach (Transform child in prizesGrid.transform)
		{
			prizeItems.Add(child);
		}
		foreach (Transform child in prizeItems)
		{
			child.parent = null;
			NGUITools.Destroy(child.gameObject);
		}
		prizeItems.Clear();
		
		if(prizesList.activeInHierarchy) {
			UIPanel panel = prizesList.GetComponent<UIPanel>();
			Vector4 clipRange = panel.clipRange;
			clipRange.x = 0;
			panel.clipRange = clipRange;
			
			Vector3 transformLocalPos = panel.transform.localPosition;
			transformLocalPos.x = 0;
			panel.transform.localPosition = transformLocalPos;

			prizesList.GetComponent<UIDraggablePanel>().ResetPosition();
		}
	}
	
	private void RebuildPrizes() {
		ResetPrizes();
		
		TournamentData tournamentData = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);
		if(tournamentData != null) {
			// Reads the milestone at _selectedIndex, so the selection must be set before this
			// runs.
			RALNOFENEventMilestone data = tournamentData.milestones[_selectedIndex];
			
			foreach (RewardInfo rewardInfo in data.rewards)
			{
				GameObject item = NGUITools.AddChild(prizesGrid.gameObject, prizePrefab);
				item.GetComponent<UIBGCPrize>().Init(rewardInfo.rewardIconPath, rewardInfo.rewardAmount, rewardInfo.rewardNameIds, rewardInfo.rareLevel, rewardInfo.maxGS, rewardInfo.isSetItem);
				item.SetActive(true);
			}
			
			prizesGrid.Reposition();
			prizesList.GetComponent<UIDraggablePanel>().ResetPosition();
		}
	}

	private void AddItems() { // 마일스톤 목록 보여줌
		TournamentData tournamentData = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);
		_uiItems = new List<UIEventScrollListItem>();
		Hashtable tournamentVp = PlayerInfoManager.Singleton.AccountProfile.TournamentVp;
		if(tournamentData != null && tournamentVp != null) {
			int userVP = 0;
			if(tournamentVp.ContainsKey(tournamentData._tournamentId)) {
				// The stored VP may be boxed as a double or as an int, and each is unboxed as its
				// own type, since a boxed double cannot be cast straight to int.
				System.Type type = tournamentVp[tournamentData._tournamentId].GetType();
				if (type == typeof(double)) {
					userVP = (int)(double)tournamentVp[tournamentData._tournamentId];
				} else {
					userVP = (int)tournamentVp[tournamentData._tournamentId];
				}
			}
			int index = 0;
			int beforeMilestoneVp = 0;
			foreach (RALNOFENEventMilestone data in tournamentData.milestones)
			{
				GameObject item = NGUITools.AddChild(stagesGrid.gameObject, stageNamePrefab);
				UIEventScrollListItem script = item.GetComponent<UIEventScrollListItem>();
				_uiItems.Add(script);
				
				string stageName = data.milestoneVp.ToString();
				// Progress is measured within the span since the previous milestone, e.g.
				// milestones 100 and 300 with 150 VP give 1.5 and 0.25.
				float val = (float)(userVP - beforeMilestoneVp) / (float)(data.milestoneVp - beforeMilestoneVp);
				script.SetData(this, index, stageName, userVP >= data.milestoneVp, val);
				index++;
				
				script.SetUnselected();
				beforeMilestoneVp = data.milestoneVp;
			}
			
			stagesGrid.Reposition();
			stagesList.GetComponent<UIDraggablePanel>().ResetPosition();
			// Selecting the first stage fills the prize grid; with no milestones nothing is
			// selected.
			StageSelected(0);
		}
	}

	public void ResetList() {
		// Children are collected first and then detached and destroyed, the same two-step clear
		// used for the prize grid.
		List<Transform> items = new List<Transform>();
		foreach (Transform child in stagesGrid.transform)
		{
			items.Add(child);
		}
		foreach (Transform child in items)
		{
			child.parent = null;
			NGUITools.Destroy(child.gameObject);
		}
		items.Clear();
		
		if(stagesList.activeInHierarchy) {
			UIPanel panel = stagesList.GetComponent<UIPanel>();
			Vector4 clipRange = panel.clipRange;
			clipRange.x = 0;
			panel.clipRange = clipRange;
			
			Vector3 transformLocalPos = panel.transform.localPosition;
			transformLocalPos.x = 0;
			panel.transform.localPosition = transformLocalPos;
			stagesList.GetComponent<UIDraggablePanel>().ResetPosition();
		}
	}

	public void LastFocus() {
		// Hides the whole screen.
		gameObject.SetActive(false);
	}
}
