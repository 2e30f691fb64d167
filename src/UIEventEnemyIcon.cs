/*
 * Shows an enemy icon and styles it as rare or common: it activates the object and loads the
 * texture at path. Rare enemies get the tag, the shade, the rare background and a frame tinted
 * with _rareBorderColor. Common enemies get the opposite with a white frame.
 */
using UnityEngine;

public class UIEventEnemyIcon : MonoBehaviour 
{

    public UILabel enemyTag;

    public GameObject bgRare;
    public GameObject bgCommon;

    public UISprite bgFrame;
    public GameObject shade;

    private Color _defaultBorderColor = Color.white;
    private Color _rareBorderColor = new Color(0.7f, 0.6f, 0f);

	public void setMonsterIcon(string path, bool isRare)
	{
		gameObject.SetActive(true);
		UIStageSelectScreen.LoadTextureIcon(gameObject, path);
		
		if(isRare) 
		{
		    enemyTag.gameObject.SetActive(true);

		    bgFrame.color = _rareBorderColor;
		    shade.SetActive(true);
		    

            bgRare.SetActive(true);
		    bgCommon.SetActive(false);
		}
		else
		{
		    enemyTag.gameObject.SetActive(false);
            bgFrame.color = _defaultBorderColor;
            shade.SetActive(false);

            bgRare.SetActive(false);
            bgCommon.SetActive(true);	
		}
			
	}
}
