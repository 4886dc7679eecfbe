// The level select scene: four worlds of 20 buttons, their webs, the world arrows and the menu
// button.
using UnityEngine;
using static Build;

static partial class Scenes
{
	/// <summary>
	/// Where LevelSelector puts the worlds container for each world, per edition.
	/// </summary>
#if THINKSCROLLER
	static readonly float[] worldPoints = { 3.35f, -1.97f, -7.15f, -12.34f };
	const float column = 0.8f, buttonSize = 0.6f;
#else
	static readonly float[] worldPoints = { 3.48f, 0.149f, -3.017f, -6.219f };
	// The worlds sit 3.17 units apart or more, so a grid of 5 columns must be narrower than that.
	const float column = 0.6f, buttonSize = 0.5f;
#endif

	static void LevSelect () {
		Camera cam = MainCamera();
		GameObject c = cam.gameObject;
		Audio(c);
		LevelSelector selector = Add<LevelSelector>(c);

		GameObject worlds = Obj("Worlds");
		LevelSelectorButton previous = null;
		for (int act = 1; act <= 4; act++) {
			GameObject world = Obj("Act " + act, worlds, -worldPoints[act - 1], 0f);
			for (int n = 1; n <= 20; n++) {
				string name = "Act" + act + "Btn" + n;
				GameObject b = Obj(name, world, (-2 + (n - 1) % 5) * column, 1.5f - (n - 1) / 5, 0f, "b");
				Box(b, buttonSize);
				LevelSelectorButton button = Add<LevelSelectorButton>(b, "scoreText", Text(Obj(name + "Score", b)),
					"levelNum", Text(Obj(name + "Num", b), n.ToString()), "x", Obj(name + "Lock", b),
					"levSelector", selector, "world", "Act " + act, "unlock", act == 1 && n == 1);
				SetNumbered(button, "star", 1, 3, i => Sprite(Obj(name + "Star" + i, b), 1f, 1f, 1f, 0f));
				Set(selector, "a" + act + "b" + n, b);
				if (previous != null)
					previous.nextLevel = button;
				previous = button;
			}
		}

		GameObject[] webs = new GameObject[4];
		for (int i = 0; i < 4; i++)
			webs[i] = Obj("Web" + (i + 1), null, 0f, 4.2f);
		// The first web is the small kind (67 strands), the second the large (145).
		for (int w = 0; w < 2; w++) {
			Web web = Add<Web>(webs[w]);
			SetNumbered(web, "r", 1, w == 0 ? 67 : 145, i => Add<Rigidbody>(Obj(webs[w].name + "Strand" + i, webs[w]), "isKinematic", true));
		}

		GameObject menu = Obj("MenuButton", null, 0f, -2.6f);
		Box(menu, 0.6f);
		GameObject[] arrows = new GameObject[2];
		for (int i = 0; i < 2; i++) {
			GameObject arrow = Obj(i == 0 ? "RightArrow" : "LeftArrow", null, i == 0 ? 1.6f : -1.6f, -2.6f);
			Sprite(arrow);
			Add<Wobble>(arrow);
			arrows[i] = Obj(arrow.name + "Collider", arrow);
			Box(arrows[i], 0.6f);
		}

		Set(selector, "worlds", worlds, "buttons", worlds, "web1", webs[0], "web2", webs[1], "web3", webs[2], "web4", webs[3],
			"buttonParticles", ButtonParticles(), "loadBlocker", Blocker(), "colorFilter", Sprite(Obj("ColorFilter", null, 0f, 0f, -1f), 0f, 0f, 0f, 0f),
			"finger1", Clip("finger1", 0.2f), "finger2", Clip("finger2", 0.2f), "menuButtonText", Text(Obj("MenuText", menu), "Menu"),
			"menuButton", menu, "menuButtonCol", menu, "right", arrows[0], "left", arrows[1]);
	}
}
