/*
 * Each test loads a scene, advances it frame by frame, and measures transforms, sprite colours,
 * particle systems and pooled copies to check layers, clouds, grass, the monster, eyes, splats,
 * meat chunks and webs. Z and FromRest turn raw transforms into signed angles and into distances
 * from a pupil's resting point, so the checks can use plain tolerances. Pooled objects are found
 * through Spawned, and seeing the same transform again shows that the pool reused it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SceneryTests : SceneryTest
{
	/// <summary>
	/// Returns the local z rotation as a signed angle, so 350 degrees reads as -10 and a swing
	/// through zero gives a continuous range.
	/// </summary>
	static float Z (string name) {
		float z = Find(name).transform.localEulerAngles.z;
		return z > 180f ? z - 360f : z;
	}

	[Fact]
	public void Moving_the_camera_moves_each_layer_by_its_depth () {
		Load("Act 1 1");
		Wait(0.1f);
		Transform cam = Camera.main.transform, far = Find("FarLayer").transform, near = Find("NearLayer").transform;
		Vector3 farStart = far.position, nearStart = near.position;
		cam.position += new Vector3(1f, 0.5f, 0f);
		Engine.Step();
		// Camera 20 from z = 0: a layer at z moves z / (z + 20) of the camera's move.
		Assert.Equal(farStart + new Vector3(0.6f, 0.3f, 0f), far.position);
		Assert.Equal(nearStart + new Vector3(1f, 0.5f, 0f) * (2f / 22f), near.position);
	}

	[Fact]
	public void Clouds_drift_left_at_their_own_speed_and_wrap_to_the_right () {
		CloudsDriftAndWrap("Act 1 1", -4.75f, 5.6f);
	}

	[Fact]
	public void Grass_sways_about_its_base_point () {
		Load("Act 1 1");
		Transform blade = Find("GrassBlade1").transform;
		Vector3 basePoint = Find("GrassBase1").transform.position;
		float reach = Vector3.Distance(blade.position, basePoint);
		float min = 999f, max = -999f;
		for (int i = 0; i < 300; i++) {
			Engine.Step();
			min = Math.Min(min, Z("GrassBlade1"));
			max = Math.Max(max, Z("GrassBlade1"));
			// The distance to the base point stays the same within three decimals, which shows the
			// blade rotates about that point rather than sliding.
			Assert.Equal(reach, Vector3.Distance(blade.position, basePoint), 3);
		}
		Assert.True(max - min > 2f, min + " .. " + max);
	}

	[Fact]
	public void Monster_legs_and_feelers_swing_and_eat_with_the_monster () {
		Load("Act 1 1");
		Wait(1.5f);
		float min = 999f, max = -999f, last = Z("MonsterLeg1"), fastest = 0f;
		for (int i = 0; i < 500; i++) {
			Engine.Step();
			float z = Z("MonsterLeg1");
			min = Math.Min(min, z); max = Math.Max(max, z);
			fastest = Math.Max(fastest, Math.Abs(z - last));
			last = z;
		}
		// The idle swing must cover more than -15 to 15 degrees while moving less than half a
		// degree per step.
		Assert.True(min < -15f && max > 15f, min + " .. " + max);
		Assert.True(fastest < 0.5f);

		// Meat makes the legs chew: a fast swing down to minRot.
		Touch("Lurch", "Meat");
		Wait(1.5f);
		fastest = 0f;
		for (int i = 0; i < 50; i++) {
			Engine.Step();
			float z = Z("MonsterLeg1");
			// last - z is positive while the angle falls, so this keeps the fastest swing down
			// toward minRot.
			fastest = Math.Max(fastest, last - z);
			last = z;
		}
		Assert.True(fastest > 1f, "fastest " + fastest);

		// Sat on: the feelers swing out and sway.
		Wait(4f);
		Touch("Lurch", "Seat");
		Wait(2f);
		Assert.InRange(Z("FeelerLeft1"), 24f, 36f);
		float f = Z("FeelerRight2");
		Wait(0.5f);
		Assert.NotEqual(f, Z("FeelerRight2"));
		// Swallowed: the legs swing fast up to maxRot, and after the chewing the feelers go in.
		Touch("Lurch", "Monster");
		fastest = 0f;
		last = Z("MonsterLeg1");
		for (int i = 0; i < 50; i++) {
			Engine.Step();
			float z = Z("MonsterLeg1");
			// The sign is reversed here to catch the fastest swing up toward maxRot.
			fastest = Math.Max(fastest, z - last);
			last = z;
		}
		Assert.True(fastest > 1f, "fastest " + fastest);
		Wait(5f);
		Assert.InRange(Z("FeelerLeft1"), -1f, 8f);
	}

	/// <summary>
	/// How far the pupil is from where it rests when its eye looks at the target: the eye's
	/// centre plus the offset toward the target, capped at the radius 0.2.
	/// </summary>
	static float FromRest (Transform pupil, Vector3 target) {
		Vector3 eye = pupil.parent.position, to = Vector3.ClampMagnitude(target - eye, 0.2f);
		// The rest point keeps the eye's z and takes only the x and y of the clamped offset.
		return Vector3.Distance(pupil.position, eye + new Vector3(to.x, to.y, 0f));
	}

	[Fact]
	public void Pupils_follow_the_creature_within_their_radius_then_random_points () {
		Load("Act 1 1");
		Wait(2f);
		Transform pupil = Find("MonsterPupil3").transform, eye = pupil.parent, lurch = Find("Lurch").transform;
		Vector3 toLurch = Vector3.ClampMagnitude(lurch.position - eye.position, 0.2f);
		// The creature is at least 0.2 from the eye, so the clamped offset reaches the full
		// radius.
		Assert.Equal(0.2f, toLurch.magnitude, 3);
		Assert.True(FromRest(pupil, lurch.position) < 0.01f);

		Touch("Lurch", "Blade");
		Wait(0.5f);
		Assert.False(lurch.gameObject.activeInHierarchy);
		Transform target = Find("MonsterEyeTarget").transform;
		HashSet<Vector3> points = new HashSet<Vector3>();
		float closest = 1f;
		for (int i = 0; i < 300; i++) {
			Engine.Step();
			points.Add(target.position);
			closest = Math.Min(closest, FromRest(pupil, target.position));
			// The pupil never leaves the 0.2 radius, with 0.0001 allowed for float error.
			Assert.True(Vector3.Distance(pupil.position, eye.position) < 0.2001f);
		}
		// At least three distinct target positions show that the target keeps moving once the
		// creature is gone.
		Assert.True(points.Count >= 3);
		Assert.True(closest < 0.01f);
	}

	[Fact]
	public void In_the_main_menu_the_big_eye_looks_at_its_targets_in_turn () {
		Load("MainMenu");
		Transform pupil = Find("BigEyePupil").transform;
		Transform[] targets = new Transform[4];
		for (int t = 0; t < 4; t++)
			targets[t] = Find("LookTarget" + (t + 1)).transform;
		HashSet<int> seen = new HashSet<int>();
		for (int i = 0; i < 600; i++) {
			Engine.Step();
			for (int t = 0; t < 4; t++)
				if (FromRest(pupil, targets[t].position) < 0.01f)
					seen.Add(t);
		}
		Assert.True(seen.Count >= 3);
	}

	[Fact]
	public void Wood_breaks_into_parts_after_long_rubbing_while_the_spikes_come_out () {
		Load("Act 1 1");
		Wait(1.5f);
		Transform spikes = Find("LurchSpikes").transform;
		Touch("Lurch", "Wood");
		Wait(0.4f);
		// Within 0.4 s of touching the wood, the spikes grow to 1.35 and keep spinning.
		Assert.Equal(1.35f, spikes.localScale.x, 3);
		float angle = spikes.eulerAngles.z;
		Engine.Step();
		Assert.NotEqual(angle, spikes.eulerAngles.z);
		Assert.True(Find("WoodBlock").activeSelf);

		// One second after the touch, the block is replaced by a WoodParts clone at its position,
		// and by three seconds the spikes are back to scale 1.
		Wait(0.6f);
		Assert.False(Find("WoodBlock").activeSelf);
		Transform parts = Find("WoodParts(Clone)").transform;
		Assert.True(parts.gameObject.activeSelf);
		Assert.Equal(Find("WoodBlock").transform.position, parts.position);
		Wait(2f);
		Assert.Equal(1f, spikes.localScale.x, 3);
	}

	[Fact]
	public void Splats_fade_and_go_back_to_the_pool_unless_told_not_to_fade () {
		Load("Act 1 1");
		Wait(1.5f);
		Touch("Lurch", "Meat");
		Wait(0.5f);
		// The meat touch spawns one splat at alpha 0.8; it has partly faded 3 s after the touch
		// and is back in the pool by 4.5 s.
		Transform splat = Assert.Single(Spawned("SmallSplat"));
		tk2dAnimatedSprite sprite = splat.GetComponent<tk2dAnimatedSprite>();
		Assert.Equal(0.8f, sprite.color.a, 3);
		Wait(2.5f);
		Assert.InRange(sprite.color.a, 0.05f, 0.7f);
		Wait(1.5f);
		Assert.False(splat.gameObject.activeSelf);

		Touch("Lurch", "Blade");
		Wait(5f);
		List<Transform> kept = Spawned("SmallSplat");
		Assert.Equal(3, kept.Count);
		// After the blade, three splats are out at alpha 0.8, and one of them is the transform
		// that went back to the pool earlier.
		Assert.Contains(splat, kept);
		foreach (Transform s in kept)
			Assert.Equal(0.8f, s.GetComponent<tk2dAnimatedSprite>().color.a, 3);
	}

	[Fact]
	public void Smoke_puff_goes_back_to_the_pool_after_its_wait_time () {
		Load("Act 1 1");
		GameObject puff = null;
		for (int i = 0; i < 100 && puff == null; i++) {
			Engine.Step();
			puff = Engine.Find("SmokePuff(Clone)");
		}
		Assert.NotNull(puff);
		Wait(0.9f);
		Assert.True(puff.activeSelf);
		// The puff is active 0.9 s after it appears and gone by 1.1 s, so its wait time lies
		// between the two.
		Wait(0.2f);
		Assert.False(puff.activeSelf);

		// The next appearance reuses it, and it goes back again.
		Lurch lurch = Get<Lurch>("Lurch");
		lurch.StartCoroutine(lurch.Appear());
		Wait(0.3f);
		Assert.True(puff.activeSelf);
		Wait(1f);
		Assert.False(puff.activeSelf);
	}

	[Fact]
	public void Drips_spawn_from_the_pool_every_interval () {
		Load("Act 1 1");
		Engine.Step();
		Assert.Single(Spawned("Drip"));
		Wait(1f);
		Assert.Equal(2, Spawned("Drip").Count);
		Wait(1f);
		List<Transform> drips = Spawned("Drip");
		Assert.Equal(3, drips.Count);
		Assert.All(drips, d => Assert.True(d.particleSystem.isPlaying));
		// The third drip, spawned at 2 s, sits at the Drips spawner's position.
		Assert.Equal(Find("Drips").transform.position, drips[2].position);
	}

	[Fact]
	public void Button_particles_play_on_spawn_and_stop_on_despawn () {
		Load("MainMenu");
		Engine.Step();
		ParticleSystem p = Assert.Single(Spawned("ButtonParticles")).particleSystem;
		Assert.True(p.isPlaying);
		Wait(1f);
		Key(KeyCode.Space);
		Wait(2f);
		Assert.Equal("Tutorial", Scene);
		Assert.False(p.gameObject.activeSelf);
		Assert.False(p.isPlaying);
	}

	[Fact]
	public void Meat_chunks_fly_within_their_bounds_and_spin_once_told_which_way () {
		Load("Act 1 1");
		Wait(1.5f);
		Touch("Lurch", "Meat");
		Wait(0.3f);
		List<Transform> meaty = Spawned("MeatChunk");
		Assert.Equal(5, meaty.Count);
		// The first five chunks fly with x speed within -4..4 and y speed within 2..8, and they do
		// not spin until a direction is set.
		foreach (Transform c in meaty) {
			Vector3 v = c.rigidbody.velocity;
			Assert.InRange(v.x, -4f, 4f);
			Assert.InRange(v.y, 2f, 8f);
			float angle = c.eulerAngles.z;
			Engine.Step();
			Assert.Equal(angle, c.eulerAngles.z);
		}

		// The monster's blowhole spews more and sets each one's spin.
		Wait(3f);
		List<Transform> chunks = Spawned("MeatChunk");
		chunks.RemoveAll(meaty.Contains);
		Assert.InRange(chunks.Count, 30, 37);
		foreach (Transform c in chunks) {
			float angle = c.eulerAngles.z;
			Engine.Step();
			// Converts one step's turn into degrees per second for a 0.02 s step, so a 7 degree
			// turn reads as 350; DeltaAngle keeps a turn across 0/360 small.
			float turned = Mathf.DeltaAngle(angle, c.eulerAngles.z) / 0.02f;
			Assert.InRange(Math.Abs(turned), 299f, 501f);
			// Chunks moving left must turn with a positive angle change, and chunks moving right
			// with a negative one.
			Assert.Equal(c.rigidbody.velocity.x < 0f, turned > 0f);
		}
	}

	[Fact]
	public void Load_blocker_sits_at_depth_minus_30 () {
		Load("Act 1 1");
		Engine.Step();
		Assert.Equal(-30f, Find("LoadBlocker").transform.position.z);
	}

	[Theory]
	[InlineData(4096, 67, 145)]
	[InlineData(512, 0, 0)]
	public void Webs_turn_their_strands_into_bodies_unless_memory_is_low (int memory, int web1, int web2) {
		// At 4096 the two webs get 67 and 145 free bodies; at 512 all their strands stay
		// kinematic.
		Engine.memorySize = memory;
		Load("LevSelect");
		Engine.Step();
		Assert.Equal(web1, Bodies("Web1"));
		Assert.Equal(web2, Bodies("Web2"));
	}

	/// <summary>
	/// Counts the non-kinematic rigidbodies on the web object and its children.
	/// </summary>
	static int Bodies (string web) {
		int n = 0;
		foreach (Rigidbody r in Find(web).transform.GetComponentsInChildren<Rigidbody>())
			if (!r.isKinematic)
				n++;
		return n;
	}
}
