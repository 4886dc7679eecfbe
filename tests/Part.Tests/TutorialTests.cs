/*
 * Checks that touching the tutorial meat sets its time text to 14.5 and hides the meat.
 */
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
	[Fact]
	public void Meat_puts_14_5_on_the_time_text () {
		Load("Tutorial");
		Wait(0.5f);
		Touch("TutLurch2", "TutMeat");
		Wait(0.5f);
		Assert.Equal("14.5", Text("TutMeatTime"));
		Assert.False(Find("TutMeat").activeSelf);
	}
}
