/*
 * Checks that WbUtility parses slash-separated strings into vectors and colours, reads back a
 * vector it wrote itself, and groups money digits with dots.
 */
using UnityEngine;
using Xunit;

/// <summary>The settings strings that profiles and mission files carry.</summary>
public class UtilityTests
{
	[Fact]
	public void settingsStringsParseIntoVectorsColoursAndMoney()
	{
		Assert.Equal(new Vector3(1, 2, 3), (Vector3)WbUtility.getValue("1/2/3", typeof(Vector3)));
		Color c = (Color)WbUtility.getValue("1/0/0", typeof(Color));
		// Three values set red, green and blue; alpha stays zero.
		Assert.Equal(1f, c.r); Assert.Equal(0f, c.g); Assert.Equal(0f, c.a);
		Assert.Equal(new Vector3(1, 2, 3), (Vector3)WbUtility.getValue(WbUtility.getString(new Vector3(1, 2, 3)), typeof(Vector3)));
		Assert.StartsWith("1.234.567", WbUtility.getMoneyString(1234567));
	}
}
