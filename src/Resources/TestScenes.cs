using Drarelin;
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The roots of the game's test scenes, which SceneBuilder builds by the scene's name: a canvas
/// with the scene's component and a button for each public method that the scene wired. They
/// reach the back office of the settings (GameSettings.server).
/// </summary>
public static class TestScenes
{
	static string Server()
	{
		return Resources.Load<GameSettings>("GameSettings").server;
	}

	/// <summary>
	/// bdLinkTestClass: a button per route call, each logging the back office's Response.
	/// </summary>
	public static void BdLink()
	{
		DataBaseWeblink.defaultDomain = Server();
		Buttons(Canvas("bdLinkTest").AddComponent<bdLinkTestClass>());
	}

	/// <summary>
	/// UTNotificationsTestDrarelin: its log on the screen; it sends the push token that the device
	/// gives to player/registerPushToken, for the player saved on this device (the login cookie).
	/// </summary>
	public static void UTNotifications()
	{
		GameObject canvas = Canvas("UTNotificationsTest");
		UTNotificationsTestDrarelin test = canvas.AddComponent<UTNotificationsTestDrarelin>();
		test.defaultBOroot = Server();
		LoginCookie cookie = new LoginCookie(SaveManager.saveGameFolder, "cookie.dat", SaveManager.ENCRYPT);
		if (cookie.LoadFromFile() && !string.IsNullOrEmpty(cookie.lastUserID))
			test.selfUSID = cookie.lastUserID;
		test.debugText = UIBuild.Mesh("DebugText", canvas.transform, string.Empty, 30f);
		UIBuild.Stretch(test.debugText.gameObject);
	}

	/// <summary>
	/// StorySceneHelper plays a test conversation on its player; a tap shows the next line.
	/// </summary>
	public static void Story()
	{
		GameObject go = new GameObject("StoryScene");
		StorySceneHelper helper = go.AddComponent<StorySceneHelper>();
		helper.player = go.AddComponent<SConversationPlayer>();
		helper.testConversation = "A: Hello, how are you today?\nB: Fine, and I have not smoked since yesterday.\nA: Well done! Keep going.";
	}

	static GameObject Canvas(string name)
	{
		GameObject go = UIBuild.Node(name, null);
		UIBuild.Rect(go).sizeDelta = new Vector2(Screen.width, Screen.height);
		go.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
		return go;
	}

	/// <summary>
	/// A button named after each public method without parameters, stacked from the top.
	/// </summary>
	static void Buttons(MonoBehaviour target)
	{
		MethodInfo[] methods = Array.FindAll(target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
			m => m.GetParameters().Length == 0 && m.ReturnType == typeof(void));
		float h = 1f / methods.Length;
		for (int i = 0; i < methods.Length; i++)
		{
			Button b = UIBuild.Button(methods[i].Name, target.transform, methods[i].Name, 32);
			UIBuild.Place(b.gameObject, 0.1f, 1f - (i + 1) * h, 0.9f, 1f - i * h);
			b.onClick.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, methods[i]));
		}
	}
}
