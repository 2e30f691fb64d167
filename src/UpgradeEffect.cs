/*
 * Base for weapon upgrade looks; SetGrade does nothing unless overridden.
 */
using UnityEngine;

public class UpgradeEffect : MonoBehaviour 
{
	

    public virtual void SetGrade(int grade)
	{

	}
}
