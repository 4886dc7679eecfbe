// The main menu, credits and end screen scenes. Fields are set by name, so one builder serves
// both editions; a field one edition lacks is skipped.
using UnityEngine;
using static Build;

static partial class Scenes
{
	static GameObject ButtonParticles () {
		return Prefab("ButtonParticles", p => {
			Add<ParticleSystem>(p);
#if THINKSCROLLER
			Add<ButtonParticles>(p);
#endif
		});
	}

	static GameObject Button (string name, float x, float y, string tag = null, object parent = null) {
		GameObject b = Obj(name, parent, x, y, 0f, tag);
		Box(b, 0.6f);
		return b;
	}

	static void MainMenu () {
		Camera cam = MainCamera();
		GameObject c = cam.gameObject;
		Audio(c);

		GameObject quit = Button("Quit", -1.6f, -2.4f);
		GameObject music = Button("Music", -1.2f, -1.5f);
		GameObject musicText = Obj("MusicText", music);
		Text(musicText, "On");
		GameObject play = Button("Play", 0f, 0f, "p");
		GameObject tut = Button("Tutorial", 0f, -1f, "sP");
		GameObject credits = Button("Credits", 1.2f, -1.5f);
		GameObject moreGames = Button("MoreGames", 1.6f, -2.4f);

		GameObject quitConfirm = Obj("QuitConfirm", null, 0f, 0f, -1f);
		GameObject yesOn = Obj("YesOn", quitConfirm), yesOff = Obj("YesOff", quitConfirm);
		GameObject noOn = Obj("NoOn", quitConfirm), noOff = Obj("NoOff", quitConfirm);
		quitConfirm.SetActive(false);

		GameObject blink = Obj("Blink", null, 0f, 2f);
		Anim(blink);
		Add<tk2dSpriteAnimator>(blink);

		Add<MainMenu>(c, "play", play, "bat", Obj("Bat", null, 0f, 2f), "music", music, "tut", tut, "credits", credits,
			"quit", quit, "btnParticles", ButtonParticles(), "quitConfirm", quitConfirm,
			"yesOn", yesOn, "yesOff", yesOff, "noOn", noOn, "noOff", noOff,
			"loadblocker", Blocker(), "blink", blink, "s1", Clip("s1"), "s2", Clip("s2"),
			"gameMusic", music, "musicText", musicText, "moreGames", moreGames, "creditsCol", credits);

		// Bodies that a click pushes away.
		for (int i = 1; i <= 2; i++) {
			GameObject body = Obj("Body" + i, null, i == 1 ? -1.5f : 1.5f, 1.5f, 0f, "g");
			Add<Rigidbody>(body);
			Add<SphereCollider>(body, "radius", 0.2f);
		}

		for (int i = 1; i <= 3; i++)
			Add<MenuLetters>(Sprite(Obj("Letter" + i, null, -0.6f + i * 0.3f, 2.6f)).gameObject);

		Add<Clouds>(Obj("Cloud1", null, 1f, 2.4f));
		Add<Clouds>(Obj("Cloud2", null, -2f, 2.2f));

		LeafDrop(Obj("LeafDrop", null, 0f, 3.2f));

		// A monster's big eye looks at four targets in turn and hands its look on to three small
		// eyes; all start on the first target.
		GameObject[] targets = new GameObject[4];
		for (int i = 0; i < 4; i++)
			targets[i] = Obj("LookTarget" + (i + 1), null, i % 2 == 0 ? -2f : 2f, i < 2 ? 3f : -3f);
		Eyes Eye (string name, float x, float y) {
			GameObject ball = Obj(name, null, x, y);
			return Add<Eyes>(Obj(name + "Pupil", ball), "eye", ball, "lurch", targets[0], "blink", Anim(ball));
		}
		Eyes big = Eye("BigEye", 1.2f, 0.8f);
		Set(big, "isMainMenu", true, "isS1", true);
		SetNumbered(big, "t", 1, 4, i => targets[i - 1]);
		SetNumbered(big, "s", 2, 4, i => Eye("SmallEye" + (i - 1), 0.75f + i * 0.15f, 0.4f));
		Bloodsucker("MenuBloodsucker", null, -1.2f, 0.8f).mainMenu = true;
	}

	static void LeafDrop (GameObject at) {
		LeafDrop drop = Add<LeafDrop>(at);
		SetNumbered(drop, "l", 1, 4, i => Prefab("Leaf" + i, p => {
			Sprite(p);
			Add<Leaves>(p);
		}));
	}

	static void Credits () {
		Camera cam = MainCamera();
		GameObject c = cam.gameObject;
		Audio(c);
		GameObject menu = Obj("MenuButton", null, 0f, -2f);
		GameObject menuCol = Obj("MenuCollider", Obj("MenuButtonInner", menu));
		Box(menuCol, 0.6f);
		Add<Credits>(c, "_menuCollider", menuCol, "_websiteCollider", Button("Website", -1f, 0f),
			"_moreGamesCollider", Button("MoreGames", 1f, 0f), "_lurchEyes", Anim(Obj("LurchEyes", null, 0f, 2f)),
			"_loadBlocker", Blocker());
	}

	static void EndScreen () {
		Camera cam = MainCamera();
		GameObject c = cam.gameObject;
		Audio(c);
		GameObject rate = Obj("RateApp");
		Add<RateAppCheck>(rate, "storeURL", "market://details?id=sample.game");

		GameObject lurch = Obj("EndLurch", null, -0.5f, 1f);
		Rigidbody lurchBody = Add<Rigidbody>(lurch, "isKinematic", true);
		Box(lurch, 0.4f);
		Audio(lurch, "kiss");
		GameObject bitch = Obj("EndLurchBitch", null, -0.5f, 2f);
		Rigidbody bitchBody = Add<Rigidbody>(bitch, "isKinematic", true);
		Box(bitch, 0.4f);

		EndScreen end = Add<EndScreen>(c, "loadblocker", Blocker(), "_rate", rate,
			"play", Button("PlayButton", 0f, -2f, "p"), "_monster", Monster(null, 0f, -3f, false, true, null),
			"_lurch", lurchBody, "_lurchBitch", bitchBody,
			"_lurchEyes", Anim(Obj("EndLurchEyes", lurch)), "_lurchBitchEyes", Anim(Obj("EndLurchBitchEyes", bitch)));
		for (int i = 1; i <= 4; i++)
			Set(end, "_" + i, Text(Obj("Text" + i, null, 0f, i <= 2 ? 2.8f - i * 0.3f : -1f - i * 0.3f), "text " + i));

		GameObject hearts = Obj("Hearts", lurch);
		Add<LurkEndScreen>(lurch, "_lurkBitch", bitch, "_hearts", Add<ParticleSystem>(hearts, "enableEmission", false), "_endScreen", end);
	}
}
