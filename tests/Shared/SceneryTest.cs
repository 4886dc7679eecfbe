using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The scenery steps that are the same in both editions; each runs them on its own Vortex,
/// Clouds, LeafDrop, Leaves and MenuLetters.
/// </summary>
public abstract class SceneryTest : GameTest
{
	protected static List<Transform> Leaves () {
		List<Transform> leaves = new List<Transform>();
		for (int i = 1; i <= 4; i++)
			leaves.AddRange(Spawned("Leaf" + i));
		return leaves;
	}

	/// <summary>
	/// The scene's clouds drift left at their own speeds, at depth 8, and one put just past the
	/// left edge wraps to the right one within the 2 s check.
	/// </summary>
	protected static void CloudsDriftAndWrap (string scene, float pastLeft, float right) {
		Load(scene);
		Transform c1 = Find("Cloud1").transform, c2 = Find("Cloud2").transform;
		Engine.Step();
		float x1 = c1.position.x, x2 = c2.position.x;
		Wait(1f);
		float v1 = x1 - c1.position.x, v2 = x2 - c2.position.x;
		Assert.InRange(v1, 0.02f, 0.2f);
		Assert.InRange(v2, 0.02f, 0.2f);
		Assert.NotEqual(v1, v2, 3);
		Assert.Equal(8f, c1.position.z);

		c1.position = new Vector3(pastLeft, c1.position.y, c1.position.z);
		Wait(2.1f);
		Assert.InRange(c1.position.x, right - 0.2f * 2.1f, right);
	}

	[Fact]
	public void Vortex_shrinks_the_creature_moves_it_to_the_partner_and_regrows_it () {
		Load("Act 1 1");
		Wait(1.5f);
		Transform lurch = Find("Lurch").transform;
		Vortex a = Get<Vortex>("VortexA"), b = Get<Vortex>("VortexB");
		Touch("Lurch", "VortexA");
		Assert.False(a.open || b.open);
		Wait(0.06f);
		Assert.True(lurch.localScale.x < 1f);
		Wait(0.06f);
		Vector3 bPos = Find("VortexB").transform.position;
		Assert.Equal(new Vector3(bPos.x, bPos.y, lurch.position.z), lurch.position);
		Assert.True(lurch.localScale.x < 0.5f);
		Assert.True(lurch.rigidbody.isKinematic);
		Assert.False(b.open);
		Wait(0.3f);
		Assert.Equal(0.8f, lurch.localScale.x, 3);
		Assert.False(lurch.rigidbody.isKinematic);
		Assert.True(a.open && b.open);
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

		// Full-size leaves that reuse the small dark ones get their prefab's tint back.
		foreach (Transform l in Leaves())
			l.position = new Vector3(l.position.x, -4.1f, l.position.z);
		Wait(10f);
		List<tk2dSprite> big = Leaves().ConvertAll(l => l.GetComponent<tk2dSprite>()).FindAll(s => s.scale.x == 1f);
		Assert.NotEmpty(big);
		Assert.All(big, s => Assert.Equal(1f, s.color.r));
	}

	[Fact]
	public void MenuLetters_sway_around_their_start () {
		Load("MainMenu");
		Vector3 start = Find("Letter1").transform.localPosition;
		float minX = 9f, maxX = -9f, minY = 9f, maxY = -9f;
		for (int i = 0; i < 400; i++) {
			Engine.Step();
			Vector3 p = Find("Letter1").transform.localPosition;
			minX = Math.Min(minX, p.x - start.x); maxX = Math.Max(maxX, p.x - start.x);
			minY = Math.Min(minY, p.y - start.y); maxY = Math.Max(maxY, p.y - start.y);
		}
		Assert.InRange(minX, -0.0301f, -0.01f);
		Assert.InRange(maxX, 0.01f, 0.0301f);
		Assert.InRange(minY, -0.0501f, -0.02f);
		Assert.InRange(maxY, 0.02f, 0.0501f);
	}
}
