/*
 * Runs the injury table on two falls: a 12-unit fall hitting both feet and body must be fatal, and
 * a 1-unit fall while hanging must be minor. Each result carries a description from the matching
 * string list.
 */
using UnityEngine;
using Xunit;

public class InjuryTests
{
	[Fact]
	public void ShippedTableGivesInjuryOfTheFallsSeverity()
	{
		Play.Reset();
		new GameObject("GameStateData").AddComponent<GameStateData>();

		InjuryController.Reset();
		InjuryController.SetFallDistance(12);
		InjuryController.SetFeetHit();
		InjuryController.SetBodyHit();
		Pair<string, string> fatal = InjuryController.GetInjury(false);
		Assert.Equal("Fatal Injury", fatal.First);
		Assert.Contains(fatal.Second, InjuryController.fatalInjuryStrings);

		InjuryController.Reset();
		InjuryController.SetFallDistance(1);
		Pair<string, string> hanging = InjuryController.GetInjury(true);
		Assert.Equal("Minor Injury", hanging.First);
		Assert.Contains(hanging.Second, InjuryController.chestStrapInjuryStrings);
	}
}
