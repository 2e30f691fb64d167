/*
 * Adds the running platform, as the Application.platform enum value, under the key platform.
 */
using UnityEngine;

public class FPSMemDataPlatform : FPSMemDataAbstract
{
	protected override void Fill(FPSMemRecord record)
	{
		record.Add("platform", Application.platform);

	}
}
