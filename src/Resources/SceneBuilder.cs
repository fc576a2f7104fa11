using Drarelin;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The scene's root objects, as the editor held them: the GameController with what its fields
/// point at, the camera, the island, the audio and the UI canvas. SceneManager.LoadScene runs it, and the
/// objects' Awake follows once all are wired.
/// </summary>
[SceneBuilder("Main", "bdLinkTest", "UTNotificationsTest", "StoryScene")]
public static class SceneBuilder
{
	public static void Build(string sceneName)
	{
		// the test scenes: their own root only (TestScenes)
		switch (sceneName)
		{
			case "bdLinkTest": TestScenes.BdLink(); return;
			case "UTNotificationsTest": TestScenes.UTNotifications(); return;
			case "StoryScene": TestScenes.Story(); return;
		}
		GameObject root = new GameObject("GameController");
		GameController game = root.AddComponent<GameController>();
		game.gameSettings = Resources.Load<GameSettings>("GameSettings");
		game.services = root.AddComponent<ServiceManager>();
		game.services.game = game;

		// the first scene's AudioManager survives the loads (GameController.Initialize finds it)
		if (!AudioManager.instanceExists) game.audioManager = new GameObject("AudioManager").AddComponent<AudioManager>();
		Object.Instantiate(Resources.Load<GameObject>("audio/SoundLibraries"));

		GameObject cameraObject = new GameObject("Main Camera");
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(0f, 20f, -20f);
		cameraObject.transform.LookAt(Vector3.zero);
		Camera camera = cameraObject.AddComponent<Camera>();
		CameraController cameraControl = cameraObject.AddComponent<CameraController>();
		cameraControl.cam = camera;
		cameraControl.orbitCenter = new GameObject("OrbitCenter").transform;
		cameraControl.activityHitBoxesMask = LayerMask.GetMask("ActivityHitBox");
		game.camera = camera;
		game.cameraControl = cameraControl;
		game.povs = new GameObject("POVs").AddComponent<POVCollection>();
		game.povs.items = new System.Collections.Generic.List<POVCollectionItem>();
		IslandBuilder.Place(game);

		GameObject ui = Object.Instantiate(Resources.Load<GameObject>("ui/UIRoot"));
		game.uiManager = ui.GetComponent<UIManager>();
		Object.Instantiate(Resources.Load<GameObject>("scene/ScenarioBubble"));
	}
}
