using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SceneryTests : SceneryTest
{
	static List<Transform> Leaves () {
		List<Transform> found = new List<Transform>();
		foreach (Transform c in Find("GameStuff").transform)
			if (c.name.StartsWith("Leaf") && c.gameObject.activeSelf)
				found.Add(c);
		return found;
	}

	[Fact]
	public void Clouds_drift_left_at_their_own_speed_and_wrap_to_the_right () {
		Load("MainMenu");
		Transform c1 = Find("Cloud1").transform, c2 = Find("Cloud2").transform;
		Engine.Step();
		float x1 = c1.position.x, x2 = c2.position.x;
		Wait(1f);
		float v1 = x1 - c1.position.x, v2 = x2 - c2.position.x;
		Assert.InRange(v1, 0.02f, 0.2f);
		Assert.InRange(v2, 0.02f, 0.2f);
		Assert.NotEqual(v1, v2, 3);
		Assert.Equal(8f, c1.position.z);

		c1.position = new Vector3(-3.34f, c1.position.y, c1.position.z);
		Wait(2.1f);
		Assert.InRange(c1.position.x, 3.33f - 0.2f * 2.1f, 3.33f);
	}

	[Fact]
	public void LeafDrop_spawns_leaves_that_sway_down_and_return_to_the_pool_below () {
		Load("MainMenu");
		Wait(1f);
		List<Transform> leaves = Leaves();
		Assert.True(leaves.Count >= 3);
		Transform leaf = leaves[0];
		Vector3 start = leaf.position;
		float angle = leaf.eulerAngles.z;
		Wait(0.5f);
		Assert.True(leaf.position.y < start.y);
		Assert.NotEqual(start.x, leaf.position.x);
		Assert.NotEqual(angle, leaf.eulerAngles.z);

		// Below y -4 it goes back within one sway change (the drop soon reuses it).
		leaf.position = new Vector3(leaf.position.x, -4.1f, leaf.position.z);
		for (int i = 0; i < 26 && leaf.gameObject.activeSelf; i++)
			Engine.Step();
		Assert.False(leaf.gameObject.activeSelf);
		Assert.Equal(Find("GameStuff").transform, leaf.parent);
	}

	[Fact]
	public void No_leaves_fall_on_a_machine_with_under_1000_MB () {
		Engine.memorySize = 999;
		Load("MainMenu");
		Wait(2f);
		Assert.Empty(Leaves());
	}

	[Fact]
	public void MenuLetters_sway_around_their_start () {
		Load("MainMenu");
		Vector3 start = Find("Letter2").transform.localPosition;
		float minX = 9f, maxX = -9f, minY = 9f, maxY = -9f;
		for (int i = 0; i < 400; i++) {
			Engine.Step();
			Vector3 p = Find("Letter2").transform.localPosition;
			minX = Math.Min(minX, p.x - start.x); maxX = Math.Max(maxX, p.x - start.x);
			minY = Math.Min(minY, p.y - start.y); maxY = Math.Max(maxY, p.y - start.y);
		}
		Assert.InRange(minX, -0.0301f, -0.01f);
		Assert.InRange(maxX, 0.01f, 0.0301f);
		Assert.InRange(minY, -0.0501f, -0.02f);
		Assert.InRange(maxY, 0.02f, 0.0501f);
	}

	[Fact]
	public void A_world_arrow_wobbles_its_sprite_when_clicked () {
		Load("LevSelect");
		Wait(1f);
		tk2dSprite arrow = Get<tk2dSprite>("RightArrow");
		Assert.Equal(Vector3.one, arrow.scale);
		Click("RightArrowCollider");
		float squash = 0f;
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
