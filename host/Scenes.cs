// The scenes in build order, and the splash scene that starts the game.
using UnityEngine;
using PathologicalGames;
using static Build;

static partial class Scenes
{
	public static void Register () {
		Engine.ClearScenes();
		Engine.RegisterScene("Splash", Splash);
		Engine.RegisterScene("MainMenu", MainMenu);
		Engine.RegisterScene("LevSelect", LevSelect);
		Engine.RegisterScene("Tutorial", Tutorial);
		// The level scenes: world + " " + number, as LevelSelectorButton and Control name them,
		// 20 to each act; the 20th is the act's last level.
		for (int act = 1; act <= 4; act++)
			for (int n = 1; n <= 20; n++) {
				string name = "Act " + act + " " + n;
				Engine.RegisterScene(name, () => Level(name));
			}
		Engine.RegisterScene("EndScreen", EndScreen);
		Engine.RegisterScene("Credits", Credits);
#if THINKSCROLLER
		Engine.RegisterScene("Transition", Transition);
#endif
	}

	/// <summary>
	/// Headphones notice; the music and the pool holder, which persist; the daily reward check.
	/// </summary>
	static void Splash () {
		MainCamera();
		GameObject headphones = Obj("Headphones");
		Add<Headphones>(headphones, "_lurchEyes", Anim(Obj("LurchEyes", headphones)), "_loadBlocker", Blocker());

		GameObject bgm = Obj("BGM", null, 0f, 0f, 0f, "bgm");
		Audio(bgm);
		AudioSource ambience = Audio(Obj("Ambience", bgm), "ambience", 60f);
		ambience.volume = 0f;
		BGM music = Add<BGM>(bgm, "audPaused", Add<AudioPaused>(bgm), "ambience", ambience);
		SetNumbered(music, "bg", 1, 8, i => Clip("bg" + i, 30f));

		GameObject gs = Obj("GameStuff", null, 0f, 0f, 0f, "GS");
		Add<DontDestroy>(gs);
		Add<SpawnPool>(gs, "poolName", "GameStuff");
		Add<SpawnPool>(gs, "poolName", "LevelPool");

		Add<DateTimeCheck>(Obj("DateTimeCheck"));
#if THINKSCROLLER
		Add<ControllerDisconnect>(Obj("ControllerDisconnect"), "controllerGUI", Prefab("ControllerNotice", p => Sprite(p)));
#endif
	}
}
