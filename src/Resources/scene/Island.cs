/*
 * Builds the island scene in code and wires its activities into the game. Build makes the whole
 * hierarchy from the spots table. Each spot gets an activity manager with its world object, a hit
 * box and two camera points of view, all named after the activity. Place instantiates the resource
 * that Build produces and reads those same names back ("POVs/<name>Wide", "POVs/<name>Closeup",
 * "HitBoxes/<name>") into the game's POV collection. A name changed in one method must therefore
 * change in the other.
 */
using System;
using System.Collections.Generic;
using Drarelin;
using UnityEngine;

/// <summary>
/// The island (scene/Island), centred on the origin under the orbit camera: its look (Island) with
/// the day counter, the cat, the turning sea, the 3D coins, and for each activity its manager (with
/// its level design from activity/LD/), its world object, its hit box named after it on the
/// "ActivityHitBox" layer, and its points of view "NameWide" and "NameCloseup". Beside them the
/// swimming placeholder ("Nage") and the shop: its hit box and point of view, both named
/// "Boutique". Place puts it in the scene.
/// </summary>
[ResourceBuilder("scene/Island")]
public static class IslandBuilder
{
	/// <summary>
	/// Describes one activity: its name, the component type of its world object, its level-design
	/// asset type, its background music, and its position (x, z) on the ground plane.
	/// </summary>
	struct Spot
	{
		public ActivityName name;
		public Type objectType;
		public Type ld;
		public SoundName music;
		public float x, z;
		public Spot(ActivityName name, Type objectType, Type ld, SoundName music, float x, float z)
		{
			this.name = name; this.objectType = objectType; this.ld = ld; this.music = music; this.x = x; this.z = z;
		}
	}

	/// <summary>
	/// The activities form three rows at z = 5, 1 and -3, with x at -5, 0 or 5. Each objectType
	/// must derive from BaseActivityObject and each ld from ActivityLD, because Build casts to
	/// both.
	/// </summary>
	static readonly Spot[] spots =
	{
		new Spot(ActivityName.Orchestra, typeof(OrchestraScene), typeof(OrchestraLD), SoundName.NONE, -5f, 5f),
		new Spot(ActivityName.Yoga, typeof(YogaGameObject), typeof(YogaLD), SoundName.MUSIQUE_ACTIVITE_4, 0f, 5f),
		new Spot(ActivityName.Smoothie, typeof(BaseActivityObject), typeof(SmoothieLD), SoundName.MUSIQUE_ACTIVITE_7, 5f, 5f),
		new Spot(ActivityName.Peche, typeof(PecheGameObject), typeof(PecheLD), SoundName.MUSIQUE_ACTIVITE_6, -5f, 1f),
		new Spot(ActivityName.Boxe, typeof(PunchingBallObject), typeof(BoxeLD), SoundName.MUSIQUE_ACTIVITE_5, 5f, 1f),
		new Spot(ActivityName.Taupe, typeof(BaseActivityObject), typeof(TaupeLD), SoundName.MUSIQUE_ACTIVITE_3, -5f, -3f),
		new Spot(ActivityName.Course, typeof(CourseGameObject), typeof(CourseLD), SoundName.MUSIQUE_ACTIVITE_1, 0f, -3f),
		new Spot(ActivityName.Mongolfiere, typeof(MontgolfiereGameObject), typeof(BalloonLD), SoundName.MUSIQUE_ACTIVITE_2, 5f, -3f),
	};

	/// <summary>Instantiates the island and adds its activities' points of view to the game's POV collection.</summary>
	public static void Place(GameController game)
	{
		// Loads "scene/Island", the path named by this builder's attribute.
		Transform island = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("scene/Island")).transform;
		game.shaderActivityBase = Shader.Find("ActivityBase");
		game.shaderActivitySaturated = Shader.Find("ActivitySaturated");
		// Only the spots get POV items here. The shop is handed to ShopBuilder.Place, and "Nage"
		// gets no item. If a named child is missing, Find returns null and the GetComponent call
		// on it throws.
		foreach (Spot s in spots)
		{
			string n = s.name.ToString();
			game.povs.items.Add(new POVCollectionItem
			{
				name = s.name,
				wide = island.Find("POVs/" + n + "Wide").GetComponent<MapView>(),
				closeup = island.Find("POVs/" + n + "Closeup").GetComponent<MapView>(),
				box = island.Find("HitBoxes/" + n).GetComponent<BoxCollider>(),
			});
		}
		ShopBuilder.Place(game, island);
	}

	public static GameObject Build()
	{
		GameObject root = new GameObject("Island");
		Island island = root.AddComponent<Island>();
		island.islandMaterial = new Material(Shader.Find("Island"));
		island.riverMaterial = new Material(Shader.Find("Water"));
		island.waterMaterial = new Material(Shader.Find("Water"));
		island.waterStart = new Color(0.45f, 0.55f, 0.5f);
		island.waterEnd = new Color(0.3f, 0.75f, 0.9f);
		island.soilEvolution = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		island.plantEvolution = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		// Places twelve deco nodes on a circle of radius 8. For example, i = 3 gives the angle
		// π/2, so that node sits at (0, 0, 8).
		island.deco = new GameObject[12];
		for (int i = 0; i < island.deco.Length; i++)
		{
			float a = i * Mathf.PI * 2f / island.deco.Length;
			island.deco[i] = Child("Deco" + i, root.transform, new Vector3(Mathf.Cos(a) * 8f, 0f, Mathf.Sin(a) * 8f));
		}
		island.counter = Counter(root.transform);

		Child("Sea", root.transform, Vector3.zero).AddComponent<EFFECT_ROTATE>();
		Child("Coins3D", root.transform, Vector3.zero).AddComponent<Coin3DSpawner>();
		Cat(root.transform);

		Transform activities = Child("Activities", root.transform, Vector3.zero).transform;
		Transform boxes = Child("HitBoxes", root.transform, Vector3.zero).transform;
		Transform povs = Child("POVs", root.transform, Vector3.zero).transform;
		foreach (Spot s in spots)
		{
			string n = s.name.ToString();
			Vector3 at = new Vector3(s.x, 0f, s.z);
			// The manager stands at the spot, and its object is its child at the same world
			// position.
			ActivityManager am = Child(n + "Activity", activities, at).AddComponent<ActivityManager>();
			am.activityName = s.name;
			// The asset path is built from the LD type's name: YogaLD loads "activity/LD/YogaLD".
			// If nothing is found, Resources.Load returns null and the cast keeps it null.
			am.activityLDParams = (ActivityLD)Resources.Load("activity/LD/" + s.ld.Name, s.ld);
			am.bgmSoundName = s.music;
			BaseActivityObject o = (BaseActivityObject)Child(n + "Object", am.transform, at).AddComponent(s.objectType);
			o.activityName = s.name;
			MeshRenderer r = o.gameObject.AddComponent<MeshRenderer>();
			// Each object gets its own new material on the ActivityBase shader, so changing one
			// activity's material leaves the others unchanged.
			r.sharedMaterial = new Material(Shader.Find("ActivityBase"));
			o.renderers = new List<MeshRenderer> { r };
			o.smrenderers = new List<SkinnedMeshRenderer>();
			am.activityObject = o;
			// MiniGames.Build is called only after the object, its renderers and the manager's
			// fields are all set.
			MiniGames.Build(s.name, o, am);

			// The wide view is 8 up and 9 back from the spot, and the close-up is 3.5 up and 5
			// back. Both aim one unit above the spot.
			HitBox(n, boxes, at);
			View(n + "Wide", povs, at + new Vector3(0f, 8f, -9f), at);
			View(n + "Closeup", povs, at + new Vector3(0f, 3.5f, -5f), at);
		}
		// "Nage" gets only a hit box carrying a PlaceholderActivity: no manager, object or view.
		HitBox("Nage", boxes, new Vector3(4f, 0f, -7f)).AddComponent<PlaceholderActivity>();
		Vector3 shop = new Vector3(-4f, 0f, -7f);
		HitBox("Boutique", boxes, shop);
		Child("Shop", root.transform, shop);
		View("Boutique", povs, shop + new Vector3(0f, 6f, -7f), shop);
		return root;
	}

	/// <summary>
	/// The node is parented with false and then given a world position, so every position passed
	/// here is in world space. For example, a digit at (1, 1, 1) under the counter at (0, 0, 1)
	/// ends at local (1, 1, 0).
	/// </summary>
	static GameObject Child(string name, Transform parent, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.position = position;
		return go;
	}

	/// <summary>
	/// The box centre is raised 1.5 and the box is 3 high, so for a spot at y = 0 its bottom rests
	/// on the ground.
	/// </summary>
	static GameObject HitBox(string name, Transform parent, Vector3 at)
	{
		GameObject go = Child(name, parent, at + new Vector3(0f, 1.5f, 0f));
		go.layer = LayerMask.NameToLayer("ActivityHitBox");
		go.AddComponent<BoxCollider>().size = new Vector3(3f, 3f, 3f);
		return go;
	}

	/// <summary>A placeholder camera that MapView turns into a point of view looking at the activity.</summary>
	static void View(string name, Transform parent, Vector3 position, Vector3 target)
	{
		// The camera is disabled, so it never renders by itself. The MapView's target is one unit
		// above the point it looks at.
		GameObject go = Child(name, parent, position);
		go.AddComponent<Camera>().enabled = false;
		go.AddComponent<MapView>().cameraPOV.target = target + Vector3.up;
	}

	/// <summary>The day counter: three flip-clock digits (units first) of four plates each.</summary>
	static CounterObject Counter(Transform parent)
	{
		// Digit i sits at x = 1 - i, so the units are at x = 1, the tens at 0 and the hundreds at
		// -1. Each digit's four planes start turned 0, 90, 180 and 270 degrees about x.
		GameObject go = Child("Counter", parent, new Vector3(0f, 0f, 1f));
		CounterObject counter = go.AddComponent<CounterObject>();
		counter.digits = new FlipClockNumber[3];
		for (int i = 0; i < counter.digits.Length; i++)
		{
			FlipClockNumber digit = Child("Digit" + i, go.transform, new Vector3(1f - i, 1f, 1f)).AddComponent<FlipClockNumber>();
			digit.curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			digit.planes = new FlipClockPlane[4];
			for (int p = 0; p < digit.planes.Length; p++)
			{
				digit.planes[p] = Child("Plane" + p, digit.transform, digit.transform.position).AddComponent<FlipClockPlane>();
				digit.planes[p].startRotationV3 = new Vector3(p * 90f, 0f, 0f);
			}
			counter.digits[i] = digit;
		}
		return counter;
	}

	static void Cat(Transform parent)
	{
		// The controller and the model's renderer share one material, whose "_sat" float is set to
		// 0.75.
		GameObject go = Child("Drarelin", parent, new Vector3(2f, 0f, -1f));
		DrarelinController cat = go.AddComponent<DrarelinController>();
		cat.audioSource = go.AddComponent<AudioSource>();
		GameObject model = Child("DrarelinModel", go.transform, go.transform.position);
		cat.drarelinGO = model;
		cat.animator = model.AddComponent<Animator>();
		cat.drarelinMaterial = new Material(Shader.Find("Drarelin"));
		cat.drarelinMaterial.SetFloat("_sat", 0.75f);
		model.AddComponent<MeshRenderer>().sharedMaterial = cat.drarelinMaterial;
	}
}
