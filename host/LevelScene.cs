// The level scenes and the pieces they share with the tutorial and the end screen: the creature,
// the monster, meat, blades, bloodsuckers, wood and vortices, and the prefabs they spawn.
using UnityEngine;
using static Build;

static partial class Scenes
{
	static GameObject SmallSplat () {
		return Prefab("SmallSplat", p => {
			Anim(p);
			Anim(Obj("SmallSplatDrop", p));
			Add<FadeSplats>(p);
		});
	}

	static GameObject BigSplat () {
		return Prefab("BigSplat", p => {
			Anim(p);
			Anim(Obj("BigSplatDrop", p));
		});
	}

	static GameObject MeatChunk () {
		return Prefab("MeatChunk", p => {
			p.tag = "mT";
			Sprite(p);
			Add<Rigidbody>(p);
			Box(p, 0.1f, true);
			Add<ExplosionForce>(p);
			Add<ParticleSystem>(Obj("MeatTrail", p));
		});
	}

	static GameObject MeatSplat () {
		return Prefab("MeatSplat", p => {
			GameObject s = Obj("MeatSplatAnim", p);
			Anim(s);
			Add<tk2dSpriteAnimator>(s);
		});
	}

	/// <summary>
	/// The creature (tag "b") with what Lurch looks up: eyes, spikes, wood spray, sounds, splats.
	/// </summary>
	static Lurch Creature (string name, object parent, float x, float y, bool tutorial = false, Tutorial tut = null, int tutMode = 1) {
		GameObject l = Obj(name, parent, x, y, -0.5f, "b");
		Sprite(l);
		Audio(l);
		Add<Rigidbody>(l, "isKinematic", true);
		CapsuleCollider col = Add<CapsuleCollider>(l, "radius", 0.15f, "height", 0.3f);
		GameObject eyes = Obj(name + "Eyes", l);
		Anim(eyes);
		Add<Rigidbody>(eyes);
		GameObject spikes = Obj(name + "Spikes", l);
		Sprite(spikes);
		Lurch lurch = Add<Lurch>(l, "spikes", spikes, "eyes", eyes, "col", col,
			"woodSpray", Add<ParticleSystem>(Obj(name + "WoodSpray", l)),
			"childAud", Audio(Obj(name + "Voice", l)), "whirAud", Audio(Obj(name + "Whir", l), "whir"),
			"whir", Clip("whir"), "sawcut", Clip("sawcut"), "lS1", BigSplat(), "lS2", BigSplat(),
			"isTutorial", tutorial, "tutorialScript", tut, "tutMode", tutMode,
			"smokePuff", Prefab("SmokePuff", p => {
				Add<ParticleSystem>(Obj("Smoke", p));
				Add<Despawn>(p, "waitTime", 1f);
			}),
			"woodParts", Prefab("WoodParts", p => Sprite(p)));
		SetNumbered(lurch, "s", 1, 28, i => SmallSplat());
		SetNumbered(lurch, "col", 1, 8, i => Clip("col" + i, 0.3f));
		SetNumbered(lurch, "spl", 1, 6, i => Clip("spl" + i, 0.5f));
		SetNumbered(lurch, "squeal", 1, 4, i => Clip("squeal" + i, 0.8f));
		return lurch;
	}

	/// <summary>
	/// The monster (tag "g") with its jaws, legs, eyes and feelers.
	/// </summary>
	static Monster Monster (object parent, float x, float y, bool tutorial, bool endScreen, Tutorial tut) {
		GameObject m = Obj("Monster", parent, x, y, 0f, "g");
		Audio(m);
		Box(m, 1f, true);
		GameObject upper = Obj("MonsterUpper", m, 0f, 0.8f);
		Audio(upper);
		GameObject grass = Obj("MonsterGrass", parent, x, y + 1f);
		Monster monster = Add<Monster>(m, "uT", upper, "lT", Obj("MonsterLower", m), "insert", Obj("MonsterInsert", m),
			"grass", grass, "childAud", Audio(Obj("MonsterBelly", m)), "endScreen", endScreen, "isTutorial", tutorial, "tutorial", tut,
			"belch1", Clip("belch1", 1.5f), "belch2", Clip("belch2", 1.5f));
		SetNumbered(monster, "m", 1, 5, i => MeatChunk());
		SetNumbered(monster, "chew", 1, 3, i => Clip("chew" + i, 0.2f));
		SetNumbered(monster, "screech", 1, 4, i => Clip("screech" + i, 1.5f));
		SetNumbered(monster, "_leg", 1, 14, i => Add<GrunzelLegSegment>(Obj("MonsterLeg" + i, m, -0.7f + i * 0.1f, -0.4f),
			"minRot", -20f, "maxRot", 20f, "_monster", monster));

		GameObject lookAt = Obj("MonsterEyeTarget", parent, x, y + 2f);
		SetNumbered(monster, "p", 1, 7, i => {
			GameObject ball = Obj("MonsterEye" + i, upper, -0.45f + i * 0.15f, 0.2f);
			return Add<Eyes>(Obj("MonsterPupil" + i, ball), "eye", ball, "nullTarget", lookAt, "blink", Anim(ball),
				"endScreen", endScreen, "isTut", tutorial);
		});

		foreach (string side in new[] { "Left", "Right" }) {
			GameObject root = Obj("Feeler" + side, m, side == "Left" ? -0.5f : 0.5f, 0.5f);
			FrontFeeler[] seg = new FrontFeeler[4];
			for (int i = 0; i < 4; i++)
				seg[i] = Add<FrontFeeler>(Obj("Feeler" + side + (i + 1), root, 0f, 0.1f * i), "_outAngle", 30f, "_inAngle", 0f,
					"upPoint", y + 1f, "downPoint", y);
			Set(seg[0], "_start", true, "_parent", root, "c1", seg[0], "c2", seg[1], "c3", seg[2], "c4", seg[3],
				"_child1", seg[1], "_child2", seg[2], "_child3", seg[3]);
			Set(monster, side == "Left" ? "_left" : "_right", seg[0]);
		}
		return monster;
	}

	static Meaty Meat (string name, object parent, float x, float y, bool tutorial = false, TextMesh tutTime = null) {
		GameObject meat = Obj(name, parent, x, y, -0.5f);
		Sprite(meat);
		Box(meat, 0.3f);
		Meaty meaty = Add<Meaty>(meat, "splat", MeatSplat(), "isTutorial", tutorial, "tutTime", tutTime);
		SetNumbered(meaty, "m", 1, 5, i => MeatChunk());
		return meaty;
	}

	static GameObject Blade (string name, object parent, float x, float y) {
		GameObject blade = Obj(name, parent, x, y, -0.5f, "bl");
		Box(blade, 0.3f);
		Audio(blade);
		return blade;
	}

	static Bloodsuckers Bloodsucker (string name, object parent, float x, float y, bool tutorial = false, Tutorial tut = null, Lurch lurch = null) {
		GameObject b = Obj(name, parent, x, y, -0.5f);
		Sprite(b);
		Audio(b);
		Box(b, 0.3f);
		Bloodsuckers suck = Add<Bloodsuckers>(b, "suckInP", Add<ParticleSystem>(Obj(name + "SuckIn", b)),
			"burstParticle", Add<ParticleSystem>(Obj(name + "Burst", b)), "frontAnim", Anim(Obj(name + "Front", b)),
			"childAud", Audio(Obj(name + "Mouth", b)), "suckIn", Clip("suckIn", 1f),
			"isTutorial", tutorial, "tutorialScript", tut, "l", lurch);
		SetNumbered(suck, "s", 9, 16, i => BigSplat());
		SetNumbered(suck, "spl", 1, 3, i => Clip("spl" + i, 0.5f));
		SetNumbered(suck, "chew", 1, 3, i => Clip("chew" + i, 0.5f));
		return suck;
	}

	static Wood WoodBlock (string name, object parent, float x, float y, bool tutorial = false, Lurch lurch = null) {
		GameObject wood = Obj(name, Obj(name + "Block", parent, x, y, -0.5f), 0f, 0f, 0f, "c");
		Box(wood, 0.4f);
		return Add<Wood>(wood, "isTutorial", tutorial, "lurch", lurch);
	}

	static void Vortices (string name, object parent, float x, float y) {
		Vortex[] pair = new Vortex[2];
		for (int i = 0; i < 2; i++) {
			GameObject v = Obj(name + (i == 0 ? "A" : "B"), parent, i == 0 ? x : -x, y, -0.5f);
			Box(v, 0.3f, true);
			Audio(v);
			pair[i] = Add<Vortex>(v, "smokeIn", Add<ParticleSystem>(Obj(v.name + "SmokeIn", v)),
				"smokeOut", Add<ParticleSystem>(Obj(v.name + "SmokeOut", v)), "vorIn", Clip("vorIn"), "vorOut", Clip("vorOut"));
		}
		Set(pair[0], "otherVortex", pair[1]);
		Set(pair[1], "otherVortex", pair[0]);
	}

	static GameObject MenuButton (string name, object parent, float x, float y, string text) {
		GameObject b = Obj(name, parent, x, y);
		Text(b, text);
		Box(b, 0.5f);
		return b;
	}

	static GameObject WinMenu () {
		return Prefab("WinMenu", p => {
			GameObject board = Obj("WinBoard", p);
			GameObject quit = MenuButton("WinQuit", p, -1f, -1f, "Quit");
			GameObject retry = MenuButton("WinRetry", p, 0f, -1f, "Retry");
			GameObject next = MenuButton("WinNext", p, 1f, -1f, "Next");
			WinLoseMenu menu = Add<WinLoseMenu>(p, "scoreT", board, "quitT", quit, "retryT", retry, "nextT", next,
				"fb", MenuButton("Facebook", p, -0.6f, -1.8f, "f"), "tw", MenuButton("Twitter", p, 0.6f, -1.8f, "t"),
				"scoreField", Text(Obj("WinText", board), "Score"), "score", Text(Obj("WinScore", board)),
				"quit", quit, "retry", retry, "next", next);
			SetNumbered(menu, "star", 1, 3, i => Sprite(Obj("Star" + i, board, -0.6f + i * 0.3f, 0.5f), 1f, 1f, 1f, 0f));
		});
	}

	static GameObject LoseMenu () {
		return Prefab("LoseMenu", p => {
			GameObject board = Obj("LoseBoard", p);
			GameObject quit = MenuButton("LoseQuit", p, -0.5f, -1f, "Quit");
			GameObject retry = MenuButton("LoseRetry", p, 0.5f, -1f, "Retry");
			Add<WinLoseMenu>(p, "scoreT", board, "quitT", quit, "retryT", retry, "isLose", true,
				"scoreField", Text(Obj("LoseText", board)), "quit", quit, "retry", retry);
		});
	}

	/// <summary>
	/// A level: the camera with Control, the cage with the creature and what it meets, the monster
	/// below, the menus, and the scenery that Control looks up by tag.
	/// </summary>
	static void Level (string name) {
		int act = name[4] - '0';
		bool last = name.EndsWith(" 20");

		Camera cam = MainCamera(0f, 1f, -20f, 2.15f);
		GameObject c = cam.gameObject;
		Audio(c);

		GameObject cage = Obj("Cage", null, 0f, 1.7f, 3.45f);
		Add<MeshRenderer>(cage);
		Audio(cage);
		GameObject lWall = Obj("LWall", cage, -1.9f, 0f, 0f, "cM"), rWall = Obj("RWall", cage, 1.9f, 0f, 0f, "cM"), tWall = Obj("TWall", cage, 0f, 1.3f, 0f, "cM");
		foreach (GameObject wall in new[] { lWall, rWall, tWall })
			Box(wall, 0.2f);

		Lurch lurch = Creature("Lurch", cage, 0f, 0f);
		Meat("Meat", cage, 0.8f, -0.5f);
		Blade("Blade", cage, -0.8f, -0.5f);
		Bloodsucker("Bloodsucker", cage, 0f, 0.8f);
		WoodBlock("Wood", cage, -0.8f, 0.5f);
		Vortices("Vortex", cage, 0.8f, 0.5f);

		GameObject seat = Obj("Seat", null, 0f, -0.5f, 0f, "e2");
		Box(seat, 0.3f, true);
		Monster(null, 0f, -2f, false, false, null);
		GameObject grassBed = Obj("GrassBed", null, 0f, -1f, 0f, "grass");
		for (int i = 1; i <= 2; i++)
			Add<Grass>(Obj("GrassBlade" + i, grassBed, i == 1 ? -1f : 1f, 0f), "basePoint", Obj("GrassBase" + i, grassBed, i == 1 ? -1f : 1f, -0.2f));

		GameObject clouds = Obj("Clouds", null, 0f, 3f, 8f, "cl");
		for (int i = 1; i <= 2; i++)
			Add<Clouds>(Obj("Cloud" + i, clouds, i == 1 ? -1f : 2f, 0f));
		Obj("WallTops", cage, 0f, 1.4f, 0f, "wl");
		tk2dSprite blocker = Blocker("LoadBlocker", "lb");
#if THINKSCROLLER
		Add<LoadBlockerPosition>(blocker.gameObject);
#endif
		tk2dSprite filter = Sprite(Obj("ColorFilter", null, 0f, 1f, 1f, "cf"), 0f, 0f, 0f, 0f);
		Audio(Obj("LevelAmbience", null, 0f, 0f, 0f, "bgmC"), "ambience", 60f);

		GameObject panel = Obj("ScorePanel", null, -1.24f, 3.37f, -15f);
		TextMesh score = Text(Obj("Score", panel), "15.0");
		GameObject pauseMenu = Obj("PauseMenu", null, 4f, -1f, -15f);
		Box(Obj("Retry", pauseMenu, 0f, 0.9f, 0f, "r"), 0.4f);
		Box(Obj("Quit", pauseMenu, 0f, 0.4f, 0f, "m"), 0.4f);
		GameObject pauseButton = Obj("PauseButton", null, 1.4f, 3.3f, -15f, "p");
		Box(pauseButton, 0.4f);
		Sprite(Obj("PlayIcon", pauseButton), 1f, 1f, 1f, 0f);
		tk2dSprite pauseIcon = Sprite(Obj("PauseIcon", pauseButton));

		Add<ReallySimpleParticleSpawner>(Obj("Drips", null, 1.5f, 3f), "poolName", "GameStuff",
			"prefab", Prefab("Drip", p => Add<ParticleSystem>(p)), "spawnInterval", 1f);
#if THINKSCROLLER
		GameObject layers = Obj("Parallax");
		Obj("FarLayer", layers, 0f, 0f, 30f);
		Obj("NearLayer", layers, 0f, 0f, 2f);
		Add<_Parallax>(layers);
#endif

		Control control = Add<Control>(c, "cage", cage, "pauseMenu", pauseMenu, "lWall", lWall, "rWall", rWall, "tWall", tWall,
			"winMenu", WinMenu(), "loseMenu", LoseMenu(), "ball", lurch, "filterColor", act - 1,
			"lastLevelInAct", last ? act : 0, "isAct1L4", last, "paBu", pauseIcon, "scoreIndicator", score,
			"loadBlocker", blocker, "colorFilter", filter, "buttonParticles", ButtonParticles(),
			"controllerGUI", Prefab("ControllerNotice", p => Sprite(p)), "finger1", Clip("finger1", 0.2f), "finger2", Clip("finger2", 0.2f));
		SetNumbered(control, "creak", 1, 15, i => Clip("creak" + i, 0.5f));
	}
}
