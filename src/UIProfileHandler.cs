/*
 * The nickname screens: "First" asks a new player for a name once the town tutorials are done,
 * "Nickname" (from the settings) lets the name be changed. The name is changed on the backend;
 * a name already taken leaves the screen open.
 */
using System.Collections.Generic;
using UnityEngine;
using zenmetor.Telbeto;

public class UIProfileHandler : MonoBehaviour
{
	public static bool _isFirstChangeName = false;

	public UIInput _nicknameInput;

	private bool _changing = false;

	void OnInitialize()
	{
		_changing = false;
		_nicknameInput.text = Gluon.Instance.playerInfo.nickName;
	}

	void OnClickOK()
	{
		string proposed = _nicknameInput.text.Trim();
		if (_changing || proposed.Length == 0)
		{
			return;
		}
		if (proposed == Gluon.Instance.playerInfo.nickName)
		{
			OnNicknameChanged(true, null);
			return;
		}
		_changing = true;
		Gluon.Instance.ChangeNickName(Gluon.Instance.playerInfo.nickName, proposed, OnNicknameChanged, EW_CONST.GLUON_REQUEST_TIMEOUT);
	}

	void OnNicknameChanged(bool success, List<string> suggestedNames)
	{
		_changing = false;
		if (!success)
		{
			if (suggestedNames != null && suggestedNames.Count > 0)
			{
				_nicknameInput.text = suggestedNames[0];
			}
			return;
		}
		PlayerInfoManager.Singleton.AccountProfile._haveChangeNickname = true;
		PlayerInfoManager.Singleton.SaveGameData();
		UITownHome._hasChangeNickname = true;
		OnCancel();
	}

	void OnCancel()
	{
		UIManager.Instance.CloseUI("First");
		UIManager.Instance.CloseUI("Nickname");
		if (_isFirstChangeName)
		{
			_isFirstChangeName = false;
			UIManager.Instance.OpenUI("TownHome");
		}
	}
}
