using UnityEngine;
using Xunit;

/// <summary>
/// The scenery test whose steps are the same in both editions; each runs it on its own Vortex.
/// </summary>
public abstract class SceneryTest : GameTest
{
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
}
