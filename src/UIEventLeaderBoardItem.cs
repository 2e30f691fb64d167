/*
 * Fills and styles one ranking row from a leaderboard entry. SetData writes the shifted rank,
 * name, score and striped background, then colors the row and its tag as self (local player or
 * guild), friend, or neither. OnFriendChange, called by the board when the friend list changes,
 * re-checks the stored owner id.
 */
using UnityEngine;

public class UIEventLeaderBoardItem : MonoBehaviour
{
    public UILabel rank;
    public UILabel playerName;
    public UILabel score;
    public UILabel tagName;
    public GameObject tagSprite;

    /// <summary>
    /// Alpha of the background on odd-ranked rows; even rows get a fully transparent background.
    /// </summary>
    public float alfa = 0.1f;

    public Color usualColor = new Color(0.8f, 0.8f, 0.8f, 1);
    public Color selfColor = new Color(1, 1, 1, 1);
    public Color friendColor = new Color(0.8f, 0.8f, 1, 1);

    public Color selfTagColor = new Color(1, 0f, 0f, 1);
    public Color friendTagColor = new Color(0f, 1f, 0f, 1);

    public Color selfBackgroundTagColor = new Color(1, 1, 0, 1);
    public Color friendBackgroundTagColor = new Color(0, 1f, 1, 1);

    /// <summary>
    /// Kept so OnFriendChange can repeat the friend lookup without the entry.
    /// </summary>
    private string _ownerId;

    public void SetData(zenmetor.Telbeto.RankedLeaderboardEntry item, long rankShift)
    {
        _ownerId = item.ownerId;
        rank.text = "#" + (item.entryValueRank + rankShift);
        if (!string.IsNullOrEmpty(item.extraInfo))
        {
            playerName.text = item.extraInfo;
        }
        else
        {
            playerName.text = item.ownerId;
        }
        score.text = Utils.GetSplitNumberString(item.value);

        UISprite sprite = transform.FindChild("background").GetComponent<UISprite>();
        // Uses the parity of the displayed rank, so stripes alternate whichever page was loaded;
        // rank 21 is odd and is tinted.
        bool oddText = ((item.entryValueRank + rankShift) % 2 == 1);
        if (oddText)
        {
            Color col = sprite.color;
            sprite.color = new Color(col.r, col.g, col.b, alfa);
        }
        else
        {
            sprite.color = new Color(0, 0, 0, 0);
        }

        // Matches either the account name or the local guild name, so it covers both boards and
        // takes precedence over the friend check.
        if (GluonManager.Instance.AccountName == item.ownerId || PlayerInfoManager.Singleton.LocalPlayerInfo._guildName == item.ownerId)
        {
            SetColor(selfColor);
            ActivateTag(true, true);
        }
        else if (GluonManager.Instance.Friends.GetFriend(item.ownerId) != null)
        {
            SetColor(friendColor);
            ActivateTag(true, false);
        }
        else
        {
            SetColor(usualColor);
            ActivateTag(false, false);
        }
    }

    void ActivateTag(bool value, bool self)
    {
        tagSprite.SetActive(value);
        tagName.gameObject.SetActive(value);
        if (value)
        {
            if (self)
            {
                tagName.text = Localization.instance.Get("IDS_LEADERBOARD_TAG_SELF");
                tagName.color = selfTagColor;
                tagSprite.GetComponent<UISprite>().color = selfBackgroundTagColor;
            }
            else
            {
                tagName.text = Localization.instance.Get("IDS_LEADERBOARD_TAG_FRIEND");
                tagName.color = friendTagColor;
                tagSprite.GetComponent<UISprite>().color = friendBackgroundTagColor;
            }
        }
    }

    /// <summary>
    /// Only promotes a row to friend; a row whose owner is no longer a friend keeps its look.
    /// </summary>
    public void OnFriendChange()
    {
        if (GluonManager.Instance.Friends.GetFriend(_ownerId) != null)
        {
            SetColor(friendColor);

            // A tag that is already visible is left unchanged.
            if (!tagSprite.activeInHierarchy)
            {
                ActivateTag(true, false);
            }
        }
    }

    void SetColor(Color color)
    {
        rank.color = color;
        playerName.color = color;
        score.color = color;
    }
}
