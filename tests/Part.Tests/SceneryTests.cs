/*
 * Runs the shared scenery checks on the main menu's clouds. It adds a memory limit on falling
 * leaves and a check that a clicked level-select arrow wobbles.
 */
using System;
using UnityEngine;
using Xunit;

public class SceneryTests : SceneryTest
{
	[Fact]
	public void Clouds_drift_left_at_their_own_speed_and_wrap_to_the_right () {
		CloudsDriftAndWrap("MainMenu", -3.34f, 3.33f);
	}

	[Fact]
	public void No_leaves_fall_on_a_machine_with_under_1000_MB () {
		// 999 MB is one under the 1000 MB limit, so no leaf copies may appear.
		Engine.memorySize = 999;
		Load("MainMenu");
		Wait(2f);
		Assert.Empty(Leaves());
	}

	[Fact]
	public void A_world_arrow_wobbles_its_sprite_when_clicked () {
		Load("LevSelect");
		Wait(1f);
		tk2dSprite arrow = Get<tk2dSprite>("RightArrow");
		Assert.Equal(Vector3.one, arrow.scale);
		Click("RightArrowCollider");
		float squash = 0f;
		// Squash is the largest gap between x and y scale over 25 frames; the wobble must pass
		// 0.01 and settle back to 1 within 3 s.
		for (int i = 0; i < 25; i++) {
			Engine.Step();
			squash = Math.Max(squash, Math.Abs(arrow.scale.x - arrow.scale.y));
		}
		Assert.True(squash > 0.01f, "squash " + squash);
		Wait(3f);
		Assert.Equal(1f, arrow.scale.x, 2);
		Assert.Equal(1f, arrow.scale.y, 2);
	}
}
