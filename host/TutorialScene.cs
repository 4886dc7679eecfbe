// The tutorial scene: a title page and eight page cages, each with what its page shows.
using UnityEngine;
using static Build;

static partial class Scenes
{
	static void Tutorial () {
		Camera cam = MainCamera();
		GameObject c = cam.gameObject;
		Audio(c);
		Tutorial tut = Add<Tutorial>(c);

		GameObject pages = Obj("Pages", null, 0f, -12.7f);
		GameObject[] cages = new GameObject[9];
		float[] pagePos = { -12.7f, -1.5f, 8.6f, 18.58f, 28.1f, 36f, 46.2f, 56.6f, 67.1f };
		for (int i = 1; i <= 8; i++)
			cages[i] = Obj("Page" + i + "Cage", pages, 0f, -pagePos[i], 3f);
		TextMesh time = Text(Obj("TutTime", cages[1], 0f, 1.2f), "15.0");

		// The last page's creature comes first: the monster takes the first "b" it finds.
		Lurch last = Creature("TutLurch8", cages[8], 0f, 0.3f, true, tut);
		Monster(cages[8], 0f, -1.5f, true, false, tut);
		// Pages 1 to 7 end when their creature dies: by the blade at the page's exit (tutMode 2),
		// on page 4 by the bloodsucker's meal.
		Lurch[] lurch = new Lurch[8];
		for (int i = 1; i <= 7; i++) {
			lurch[i] = Creature("TutLurch" + i, cages[i], 0f, 0f, true, tut, i == 4 ? 1 : 2);
			if (i != 4)
				Blade("TutBlade" + i, cages[i], -0.5f, -1f);
		}
		// Page 2 shows its own time, which the meat puts up; page 1's countdown keeps running.
		Meat("TutMeat", cages[2], 0.5f, 0f, true, Text(Obj("TutMeatTime", cages[2], 0f, 1.2f), "10.5"));
		Bloodsucker("TutBloodsucker", cages[4], 0.5f, 0f, true, tut, lurch[4]);
		WoodBlock("TutWood", cages[5], 0.5f, 0f, true, lurch[5]);
		Vortices("TutVortex", cages[6], 0.5f, 0f);

		GameObject menu = Obj("TutMenu", null, -1.6f, 2.6f);
		GameObject play = Obj("TutPlay", cages[8], 3f, -2f);
		Set(tut, "scrollable", pages, "loadBlocker", Blocker(), "playT", play, "playText", Obj("TutPlayText", cages[8], 3f, -2.4f),
			"bg", Obj("TutBackground", null, 0f, 0f, 10f), "startT", Obj("TutStart", null, 0f, -1f), "p1Time", time,
			"menuAud", Audio(menu), "menuT", menu, "p1", true, "bubble1", Clip("bubble1", 0.3f), "bubble2", Clip("bubble2", 0.3f));
		for (int i = 1; i <= 8; i++)
			Set(tut, "p" + i + "Cage", cages[i]);
		SetNumbered(tut, "creak", 1, 15, i => Clip("creak" + i, 0.5f));
	}

#if THINKSCROLLER
	/// <summary>
	/// The screen between acts: its filter eases to act 2's tint, then it starts act 2.
	/// </summary>
	static void Transition () {
		Camera cam = MainCamera();
		Audio(cam.gameObject, "bounce", 0.3f);
		Add<TransitionScreen>(cam.gameObject, "beginPanel", Obj("BeginPanel"), "menuPanel", Obj("MenuPanel", null, 0f, -2f),
			"loadBlocker", Blocker(), "colorFilter", Sprite(Obj("ColorFilter", null, 0f, 0f, -1f), 0f, 0f, 0f, 0f),
			"nextLevel", "Act 2 1", "targFilter", 1);
	}
#endif
}
