/*
 * Picks, by activity name, the game's part that adds its objects under the activity's object and
 * fills the manager's shared fields; a name without a case adds nothing.
 */
using Drarelin;

/// <summary>
/// Each mini-game's own objects in the scene, under its activity's object: one part a game, in
/// the file named after it.
/// </summary>
public static partial class MiniGames
{
	public static void Build(ActivityName name, BaseActivityObject activityObject, ActivityManager manager)
	{
		// The parts cast activityObject to their own game's type, so a name paired with another
		// game's object throws an invalid cast.
		switch (name)
		{
			case ActivityName.Course: Course(activityObject, manager); break;
			case ActivityName.Mongolfiere: Balloon(activityObject, manager); break;
			case ActivityName.Boxe: Boxe(activityObject, manager); break;
			case ActivityName.Yoga: Yoga(activityObject, manager); break;
			case ActivityName.Orchestra: Orchestra(activityObject, manager); break;
			case ActivityName.Peche: Peche(activityObject, manager); break;
		}
	}

	/// <summary>
	/// These are partial declarations without bodies; if no part gives one a body, the compiler
	/// drops its call in Build.
	/// </summary>
	static partial void Course(BaseActivityObject activityObject, ActivityManager manager);
	static partial void Balloon(BaseActivityObject activityObject, ActivityManager manager);
	static partial void Boxe(BaseActivityObject activityObject, ActivityManager manager);
	static partial void Yoga(BaseActivityObject activityObject, ActivityManager manager);
	static partial void Orchestra(BaseActivityObject activityObject, ActivityManager manager);
	static partial void Peche(BaseActivityObject activityObject, ActivityManager manager);
}
