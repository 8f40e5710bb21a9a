/*
 * Registers a builder for each of three scenes with EngineLoop, loads the start level, then steps
 * frames until the main menu is the loaded level or 200 frames pass, printing each new level name.
 * After one more simulated second it prints the menu's three version texts and every SetLanguage
 * button's label and parameter. It then presses and releases mouse button 0 at mouse position
 * (0,-4,0) across one frame and prints the level loaded a second later.
 */
using System;
using UnityEngine;

// The host: builds the scenes the game asks for, starts it and runs its frames.
public static class Program
{
	/// <summary>
	/// Assigned only in BuildMainMenu; Main reads it after the frame loop, so the main menu scene
	/// must have been built by then.
	/// </summary>
	static MainMenu menu;

	public static void Main()
	{
		EngineLoop.RegisterScene(LoadingLevel.levelStart, () =>
		{
			var start = (StartApplication)new GameObject("StartApplication").AddComponent(typeof(StartApplication));
			start.loadingText = Text("Loading", "Loading...", Vector3.zero).gameObject;
			// The Steam window starts inactive.
			start.steamNotInitializedWindow = new GameObject("SteamNotInitialized");
			start.steamNotInitializedWindow.SetActive(false);
			GameConfig.Init(); // the start scene holds the GameConfig: its download runs while the start and cloud scenes pass
		});
		EngineLoop.RegisterScene(CloudSave_Config.cloudSaveSceneName, () => new GameObject("CloudSave").AddComponent(typeof(CloudSave_Scene)));
		EngineLoop.RegisterScene(LoadingLevel.levelMainMenu, BuildMainMenu);

		Application.LoadLevel(LoadingLevel.levelStart);
		string level = null;
		// level holds the last printed name, so each change of loaded level is printed once; the
		// loop ends on the main menu or after 200 frames, whichever comes first.
		for (int i = 0; i < 200 && level != LoadingLevel.levelMainMenu; i++)
		{
			EngineLoop.Frame();
			if (level != Application.loadedLevelName)
				Console.WriteLine("Scene: " + (level = Application.loadedLevelName));
		}
		EngineLoop.RunFor(1f);

		Console.WriteLine("== Main menu ==");
		Console.WriteLine(menu.versionText.text);
		Console.WriteLine(menu.versionUnderscore.text);
		Console.WriteLine(menu.versionInfo.text);
		// Button parents the label as the button object's only child, so child 0 holds the
		// TextMesh read here.
		foreach (MUI_click_CallFunction_String button in (MUI_click_CallFunction_String[])UnityEngine.Object.FindObjectsOfType(typeof(MUI_click_CallFunction_String)))
			if (button.function == "SetLanguage")
				Console.WriteLine("Language button: " + ((TextMesh)button.transform.GetChild(0).GetComponent(typeof(TextMesh))).text + " (" + button.param + ")");

		Console.WriteLine("== Start Game ==");
		// The press and the release fall in different frames, so MUI_Input sees a button-down
		// frame and then a button-up frame; click components act on the release.
		Input.SetMousePosition(new Vector3(0, -4, 0));
		Input.PressMouseButton(0);
		EngineLoop.Frame();
		Input.ReleaseMouseButton(0);
		EngineLoop.RunFor(1f);
		Console.WriteLine("Level loaded: " + Application.loadedLevelName);
	}

	static void BuildMainMenu()
	{
		var camera = new GameObject("MUI_Camera");
		// The camera and the UI layer are registered before any button exists, so MUI_Input can
		// pick UI-layer colliders.
		MUI_Input.SetCamera((Camera)camera.AddComponent(typeof(Camera)));
		MUI_Input.AddLayer("UI");
		// menu must be assigned before the Button calls below, because Button reads
		// menu.gameObject as each button's target.
		menu = (MainMenu)new GameObject("MainMenu").AddComponent(typeof(MainMenu));
		menu.mainScreen = new GameObject("MainScreen");
		menu.versionText = Text("Version", "", new Vector3(0, 0, 5));
		menu.versionUnderscore = Text("VersionUnderscore", "", new Vector3(0, 0, 4.5f));
		menu.versionInfo = Text("VersionInfo", "", new Vector3(0, 0, 3));
		menu.newLanguageChangeScreen = new GameObject("NewLanguage");
		menu.newLanguageChangeScreen.SetActive(false);
		menu.newLanguageChangeText = Text("NewLanguageText", "", Vector3.zero);
		// Parented under the inactive screen, so the text is hidden together with it.
		menu.newLanguageChangeText.transform.parent = menu.newLanguageChangeScreen.transform;
		menu.langButtonArea = new GameObject("LangButtonArea");
		menu.langButtonArea.AddComponent(typeof(MeshRenderer));
		menu.langButtonArea.transform.localScale = new Vector3(6, 6, 1);
		menu.langButtonPrefab = Button("LangButton", "SetLanguage", Vector3.zero).gameObject;
		menu.langButtonBack = new GameObject("LangBack");
		// The returned component is not needed; it stays on the StartGame object and calls
		// OnStartGame on the menu when clicked.
		Button("StartGame", "OnStartGame", new Vector3(0, 0, -4));
	}

	/// <summary>
	/// Puts the object on the UI layer with a BoxCollider, so MUI_Input's layer-masked raycast can
	/// hit it; the label is a child TextMesh.
	/// </summary>
	static MUI_click_CallFunction_String Button(string name, string function, Vector3 position)
	{
		var go = new GameObject(name);
		go.layer = LayerMask.NameToLayer("UI");
		go.transform.position = position;
		go.transform.localScale = new Vector3(2, 1, 1);
		go.AddComponent(typeof(BoxCollider));
		Text(name + "Text", name, position).transform.parent = go.transform;
		var click = (MUI_click_CallFunction_String)go.AddComponent(typeof(MUI_click_CallFunction_String));
		click.target = menu.gameObject;
		click.function = function;
		return click;
	}

	static TextMesh Text(string name, string text, Vector3 position)
	{
		var go = new GameObject(name);
		go.transform.position = position;
		var mesh = (TextMesh)go.AddComponent(typeof(TextMesh));
		mesh.text = text;
		return mesh;
	}
}
