/*
 * Base for game services: it holds the shared GameController and ServiceManager, a priority and
 * lifecycle flags, and tracks the coroutines it starts. Run marks the service running and wakes
 * it; Wake and Sleep stamp times and save. Saving raises OnPreSaveData, hands the object to the
 * save store, then raises OnPostSaveData; loading mirrors this with the load hooks. Coroutines run
 * on the ServiceManager inside a wrapper that flags when they finish, and CoroutinesCleanup stops
 * and drops the dead ones.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace Drarelin
{
	public class Service
	{
		/**
		 * Define priority values in this map depending on
		 * services requiring to be loaded before others.
		 * Lower values is higher priority.
		 **/
		public static Dictionary<ServiceNames, int> servicePriorities = new Dictionary<ServiceNames, int>
		{
			{ ServiceNames.OnlineService, -100 },
			{ ServiceNames.PlayerProfileService, -90 },
			{ ServiceNames.Lang, -80 },
			{ ServiceNames.Coins, -70 },
			{ ServiceNames.NotificationService, - 60},
			{ ServiceNames.Scheduler, -50 },
			{ ServiceNames.SocialService, -40 }
		};
		/// <summary>
		/// Set in Initialize from servicePriorities, or 0 when the name has no entry.
		/// </summary>
		public int priority;

		public ServiceNames name;

		public GameController game;

		public ServiceManager serviceManager;

		/// <summary>
		/// Marked for saving; stamped by Sleep, Wake and ResetSleepTime.
		/// </summary>
		[SaveableProperty]
		public DateTime lastSleepTime = DateTime.UtcNow;
		[SaveableProperty]
		public DateTime lastWakeTime = DateTime.UtcNow;

		public DateTime initTime;

		public bool running;
		public bool awake;

		/// <summary>
		/// wrapper is what runs on the ServiceManager and coroutine is the caller's; alive turns
		/// false when the coroutine finishes or is stopped.
		/// </summary>
		public class CoroutineWrapper
		{
			public IEnumerator wrapper;
			public IEnumerator coroutine;
			public bool alive = true;
			public Action onComplete;
		}

		protected List<CoroutineWrapper> coroutines = new List<CoroutineWrapper>();
		/// <summary>
		/// Scratch list, so entries are not removed from coroutines while it is being iterated.
		/// </summary>
		protected List<CoroutineWrapper> coroutinesgc = new List<CoroutineWrapper>();

		public Service(ServiceManager serviceManager) {
			this.serviceManager = serviceManager;
			game = GameController.instance;
		}

		public delegate void ServiceDataHooks();
		public event ServiceDataHooks OnPreLoadData;
		public event ServiceDataHooks OnPreSaveData;
		public event ServiceDataHooks OnPostLoadData;
		public event ServiceDataHooks OnPostSaveData;

		public virtual void Initialize() {
			initTime = DateTime.UtcNow;
			if (servicePriorities.ContainsKey (name)) {
				priority = servicePriorities [name];
			} else {
				priority = 0;
			}
		}

		public virtual void Run() {
			running = true;
			awake = true;
			Wake ();
		}

		public virtual void Update() {
		}

		public void CoroutinesCleanup() {
			foreach (CoroutineWrapper c in coroutines) {
				if (!c.alive) {
					serviceManager.StopCoroutine (c.wrapper);
					coroutinesgc.Add (c);
				}
			}
			if (coroutinesgc.Count > 0) {
				foreach (CoroutineWrapper c in coroutinesgc) {
					coroutines.Remove (c);
				}
				coroutinesgc.Clear ();
			}
		}

		/// <summary>
		/// Waits for the inner coroutine plus one end of frame before marking it dead and calling
		/// onComplete.
		/// </summary>
		IEnumerator CoroutineWrap(CoroutineWrapper cd) {
			cd.alive = true;
			yield return cd.coroutine;
			yield return new WaitForEndOfFrame();
			cd.alive = false;
			if (cd.onComplete != null) {
				cd.onComplete ();
			}
		}

		public Coroutine StartCoroutine(IEnumerator c, Action onComplete = null) {
			CoroutineWrapper coroutineWrapper = new CoroutineWrapper ();
			coroutineWrapper.onComplete = onComplete;
			coroutineWrapper.coroutine = c;
			coroutineWrapper.wrapper = CoroutineWrap(coroutineWrapper);
			coroutines.Add (coroutineWrapper);
			return serviceManager.StartCoroutine(coroutineWrapper.wrapper);
		}

		public void StopAllCoroutines(bool doComplete = false) {
			foreach (CoroutineWrapper c in coroutines) {
				StopCoroutine(c.coroutine, doComplete);
			}
		}
		/// <summary>
		/// Only flags matching entries, and runs onComplete when doComplete is set; the actual stop
		/// happens in CoroutinesCleanup.
		/// </summary>
		public void StopCoroutine(IEnumerator refc, bool doComplete = false) {
			foreach (CoroutineWrapper c in coroutines) {
				if (c.coroutine == refc) {
					c.alive = false;
					if (doComplete && c.onComplete != null) {
						c.onComplete ();
					}
				}
			}
		}

		public virtual void Stop() {
			running = false;
			StopAllCoroutines ();
			Sleep ();
		}

		public virtual void Sleep() {
			lastSleepTime = DateTime.UtcNow;
			SaveSavedData ();
			awake = false;
		}

		public virtual void Wake() {
			lastWakeTime = DateTime.UtcNow;
			SaveSavedData ();
			awake = true;
		}

		public virtual void ResetSleepTime() {
			lastSleepTime = lastWakeTime = DateTime.UtcNow;
			SaveSavedData ();
		}

		/// <summary>
		/// Clears all data-hook subscribers, then flags, stops and removes every tracked coroutine.
		/// </summary>
		public virtual void Destroy() {
			OnPreLoadData = null;
			OnPreSaveData = null;
			OnPostLoadData = null;
			OnPostSaveData = null;
			StopAllCoroutines ();
			CoroutinesCleanup ();
			coroutines.Clear ();
		}

		/// <summary>
		/// The pre-load hook runs before stored values are applied, and the post-load hook runs
		/// after.
		/// </summary>
		public virtual void LoadSavedData() {
			if (OnPreLoadData != null) {
				OnPreLoadData ();
			}
			game.save.saveData.GetForObject(this);
			if (OnPostLoadData != null) {
				OnPostLoadData ();
			}
		}

		public virtual void SaveSavedData() {
			if (OnPreSaveData != null) {
				OnPreSaveData ();
			}
			ToMemory ();
			if (OnPostSaveData != null) {
				OnPostSaveData ();
			}
		}

		public void ToMemory() {
			game.save.saveData.SetFromObject(this);
		}

		protected void log(string str) {
		}

	}
}
