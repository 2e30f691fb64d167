/*
 * Renders one row of the stage list and reports clicks on it. SetData fills the label and, through
 * its longer overload, the star and progress widgets, and it records the row index and the owning
 * StageSelectScreen. SetSelected and SetUnselected then recolour the label and background, reusing
 * colours that SetData captured, so SetData must run before either of them. The background stripe
 * depends on whether the index is odd or even, and a click sends the index back to the owning
 * screen.
 */
using UnityEngine;

public class UIEventScrollListItem : MonoBehaviour
{
    public UILabel stageName;      // The stage name
    private bool isSelected = false;   // If the stage is selected

    public UISprite unSelectedBackground;

    public GameObject checkMark;  // The star of the stage
    public GameObject circle;     // The backgroud image of the star

    public UISlider progressBar;

    private int _index;
    private StageSelectScreen _parentScreen;
    private Color _originalColor;
    private Color _unselectedColor;

    /// <summary>
    /// The star, its backdrop and the progress bar start hidden. Only the five-argument SetData
    /// turns them on, so rows filled through the three-argument overload keep them hidden.
    /// </summary>
    private void Awake()
    {
        checkMark.SetActive(false);
        circle.SetActive(false);
        progressBar.gameObject.SetActive(false);
    }

    public void SetData(StageSelectScreen parentscreen, int index, string name, bool check, float progressBarValue)
    {
        circle.SetActive(true);
        checkMark.SetActive(check);
        progressBar.gameObject.SetActive(true);
        progressBar.sliderValue = progressBarValue;
        SetData(parentscreen, index, name);
    }

    // Set the UI data
    public void SetData(StageSelectScreen parentscreen, int index, string name)
    {
        int number = 0;
        // A name that parses as a whole number is reformatted through Utils.GetSplitNumberString;
        // any other text is shown as given.
        if (int.TryParse(name, out number))
        {
            name = Utils.GetSplitNumberString(number);
        }

        stageName.text = name;
        // The label's current colour is saved as the locked-stage colour, so SetData has to run
        // before any selection call turns the label white or green.
        _unselectedColor = stageName.color;
        _index = index;
        _parentScreen = parentscreen;

        SetupBackground();

        // This is read after SetupBackground, and SetUnselected restores it.
        _originalColor = unSelectedBackground.color;
    }

    public void SetSelected(bool isUnlocked = true, bool isCompleted = false)
    {
        if (isUnlocked)
        {
            stageName.color = Color.white;
        }
        else
        {
            stageName.color = _unselectedColor;
        }

        unSelectedBackground.gameObject.SetActive(true);
        // The selected highlight is a green tint at 40% alpha, and it is shown even on odd rows
        // whose stripe is otherwise hidden.
        unSelectedBackground.color = new Color(0.7f, 0.9f, 0.4f);
        unSelectedBackground.alpha = 0.4f;
    }

    public void SetUnselected(bool isUnlocked = true, bool isCompleted = false)
    {	
        // Completion takes precedence over unlock: a completed stage is green, an unlocked one
        // white, and any other keeps the saved colour.
        if (isCompleted)
        {
            stageName.color = new Color(0.7f, 0.9f, 0.4f);
        }
        else if (isUnlocked)
        {
            stageName.color = Color.white;
        }
        else
        {
            stageName.color = _unselectedColor;
        }	
        SetupBackground();
        unSelectedBackground.color = _originalColor;
        SetupBackground();
    }

    private void SetupBackground()
    {
        // Even indices get a faint stripe at 10% alpha and odd ones none, so rows 0 and 2 are
        // striped while row 1 is bare.
        if (_index % 2 == 0)
        {
            unSelectedBackground.gameObject.SetActive(true);
            unSelectedBackground.alpha = 0.1f;
        }
        else
        {
            unSelectedBackground.gameObject.SetActive(false);
        }
    }

    private void OnClick()
    {
        // _parentScreen is only set by SetData, so the click relies on SetData having run first.
        _parentScreen.StageSelected(_index);
    }
}
