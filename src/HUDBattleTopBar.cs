/*
 * The header bar of the town and battle HUDs; shows the player's VP in the running tournament.
 */
using UnityEngine;

public class HUDBattleTopBar : MonoBehaviour
{
	public UILabel _vpLabel;

	public void UpdateVpDisplay()
	{
		TournamentData tData = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);
		bool show = tData != null && PlayerInfoManager.Singleton.AccountProfile.TournamentVp.ContainsKey(tData._tournamentId);
		_vpLabel.text = show ? PlayerInfoManager.Singleton.AccountProfile.TournamentVp[tData._tournamentId].ToString() : string.Empty;
	}
}
