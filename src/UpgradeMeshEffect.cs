/*
 * Hides every non-null object in _grades, then activates a single entry of that array.
 */
using UnityEngine;

public class UpgradeMeshEffect : UpgradeEffect 
{
	public GameObject[] _grades;
	
    public override void SetGrade(int grade)
	{
        grade = Mathf.Clamp(grade, 0, 2);

		foreach(GameObject o in _grades)
		{
			if(o!=null)
				o.SetActive(false);
		}
		if(_grades[grade] != null)
			_grades[grade].SetActive(true);

    }
}
