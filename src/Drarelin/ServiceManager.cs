/*
 * Creates, keeps, drives and saves the game's services. A service is built by reflection with this
 * manager as its only constructor argument, taken either from a type parameter or from a
 * ServiceNames key looked up in the static table. Initialize is then called and the service is
 * added to the list. Each frame every service gets CoroutinesCleanup, and the running ones also
 * get Update. App sleep and wake events pass Sleep or Wake to every service and write this manager
 * into the save data. Quitting puts the services to sleep and then saves their state, and
 * destruction saves and destroys each one before clearing the list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

namespace Drarelin
{
    public class ServiceManager : MonoBehaviour
    {

        /// <summary>
        /// Maps a name to the class built for it by StartService(ServiceNames). A name with no
        /// entry cannot be started by name.
        /// </summary>
        public static Dictionary<ServiceNames, Type> servicesClassDictionary;


        [HideInInspector]
        public List<Service> services = new List<Service>();

        public GameController game;


        /// <summary>
        /// Runs once, before the class is first used. Dictionary.Add throws on a repeated key, so
        /// each name may appear only once here.
        /// </summary>
        static ServiceManager()
        {
            Dictionary<ServiceNames, Type> type = new Dictionary<ServiceNames, Type>();
            type.Add(ServiceNames.NotificationService, typeof(NotificationsService));
            type.Add(ServiceNames.SocialService, typeof(SocialService));
            type.Add(ServiceNames.OnlineService, typeof(OnlineService));
            type.Add(ServiceNames.PlayerProfileService, typeof(PlayerProfileService));
            type.Add(ServiceNames.Lang, typeof(LangService));
            type.Add(ServiceNames.Coins, typeof(CoinService));
            type.Add(ServiceNames.Scheduler, typeof(SchedulerService));
            type.Add(ServiceNames.Course, typeof(RunService));
            type.Add(ServiceNames.Montgolfiere, typeof(BalloonService));
            type.Add(ServiceNames.TappeTaupe, typeof(TaupeService));
            type.Add(ServiceNames.YogaService, typeof(YogaService));
            type.Add(ServiceNames.Boxe, typeof(BoxeService));
            type.Add(ServiceNames.Smoothie, typeof(SmoothieService));
            type.Add(ServiceNames.Orchestra, typeof(OrchestraService));
            type.Add(ServiceNames.Peche, typeof(PecheService));
            servicesClassDictionary = type;
        }



        /// <summary>
        /// Falls back to the singleton when no GameController was assigned in the inspector.
        /// </summary>
        void Awake()
        {
            if (game == null)
                game = GameController.instance;
        }



        /// <summary>
        /// Returns null rather than the existing instance when a service of exactly this type is
        /// already listed. Unlike the name-based overload, it neither stores the service on game
        /// nor reorders the list.
        /// </summary>
        public T StartService<T>() where T : Service
        {
            if (isServiceStarted<T>())
            {
                Debug.LogWarning("[Service Manager] service " + typeof(T) + " already started.");
                return null;
            }

            T service = (T)Activator.CreateInstance(typeof(T), new object[] { this });
            service.Initialize();

            services.Add(service);
            return service;
        }

        /// <summary>
        /// Finds an existing service by its name field, not by its type, and returns null without
        /// starting anything when one is found.
        /// </summary>
        public Service StartService(ServiceNames serviceName)
        {
            Service service = GetService<Service>(serviceName, false);

            if (service != null)
            {
                Debug.LogWarning("[Service Manager] service " + serviceName.ToString() + " already started.");
                return null;
            }

            Type type;
            servicesClassDictionary.TryGetValue(serviceName, out type);

            // TryGetValue leaves type null for a name missing from the table, which leads to the
            // error branch.
            if (type != null)
            {
                service = (Service)Activator.CreateInstance(type, new object[] { this });
                service.Initialize();
            }
            else
            {
                Debug.LogError("[ServiceManager] " + serviceName.ToString() + " has no associated class to construct");
                return null;
            }


            // game keeps direct references to these three services, so starting one by name also
            // publishes it there.
            if (service is OnlineService)
                game.onlineService = service as OnlineService;

            else if (service is PlayerProfileService)
                game.playerProfileService = service as PlayerProfileService;

            else if (service is SchedulerService)
                game.scheduleService = service as SchedulerService;


            services.Add(service);
            // OrderBy is a stable sort, so services with equal priority keep the order in which
            // they were started.
            OrderServices();
            return service;
        }

        /// <summary>
        /// Compares exact runtime types, so an instance of a subclass of T does not count as T
        /// being started.
        /// </summary>
        public bool isServiceStarted<T>() where T : Service
        {
            foreach (Service service in services)
            {
                if (service.GetType() == typeof(T))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Searches by exact type. Only when nothing matches and startIfNull is set does it create
        /// the service.
        /// </summary>
        public T GetService<T>(bool startIfNull = true) where T : Service
        {
            foreach (Service service in services)
            {
                if (service.GetType() == typeof(T))
                    return (T)service;
            }

            if (startIfNull)
                return StartService<T>();

            return null;
        }

        /// <summary>
        /// Matches on the service's name. The (T) cast throws when the service found is not a T. A
        /// failed start returns null, and casting that null simply returns null.
        /// </summary>
        public T GetService<T>(ServiceNames serviceName, bool startIfNull = true) where T : Service
        {
            foreach (Service service in services)
            {
                if (service.name == serviceName)
                    return (T)service;
            }

            if (startIfNull)
                return (T)StartService(serviceName);

            return null;
        }




        /// <summary>
        /// Subscribes in Start rather than Awake, so that game has been resolved in Awake first.
        /// </summary>
        void Start()
        {
            game.OnAppActive.AddEventListener(OnAppActive);
        }

        /// <summary>
        /// CoroutinesCleanup runs for stopped services as well, while Update runs only for services
        /// whose running flag is set.
        /// </summary>
        void Update()
        {
            foreach (Service service in services)
            {
                if (service.running)
                {
                    service.Update();
                }
                service.CoroutinesCleanup();

            }
        }


        /// <summary>
        /// The event payload is a boxed bool. false sends every service to sleep and true wakes
        /// them.
        /// </summary>
        void OnAppActive(object active)
        {
            bool isActive = (bool)active;
            if (!isActive)
            {
                OnSleep();
            }
            else
            {
                OnWake();
            }
        }



        /// <summary>
        /// Each service sleeps first, and then this manager is written into the save data, with no
        /// null check on game.save here.
        /// </summary>
        void OnSleep()
        {
            foreach (Service service in services)
            {
                service.Sleep();
            }

            game.save.saveData.SetFromObject(this);
        }

        void OnWake()
        {
            foreach (Service service in services)
            {
                service.Wake();
            }

            if (game != null && game.save != null && game.save.saveData != null)
                game.save.saveData.SetFromObject(this);
        }


        /// <summary>
        /// Services are put to sleep before each one saves its own data.
        /// </summary>
        void OnApplicationQuit()
        {
            OnSleep();
            SaveServiceStates();
        }



        public void ResetSleepTimes()
        {
            foreach (Service service in services)
            {
                service.ResetSleepTime();
            }
        }

        /// <summary>
        /// A linear scan. An empty array returns false.
        /// </summary>
        bool ServiceNamesArrayContains(ServiceNames[] sn, ServiceNames name)
        {
            foreach(ServiceNames s in sn)
            {
                if (s == name)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Services whose name appears in except are skipped. A null except saves every service.
        /// </summary>
        public void SaveServiceStates(ServiceNames[] except = null)
        {
            foreach (Service service in services)
            {
                if (except != null && ServiceNamesArrayContains(except, service.name))
                    continue;

                service.SaveSavedData();
            }
        }

        /// <summary>
        /// Replaces the list with a new sorted copy, so a foreach over services must not be running
        /// while this is called.
        /// </summary>
        public void OrderServices()
        {
            List<Service> newServices = new List<Service>(services);
            services = newServices.OrderBy(x => x.priority).ToList();
        }


        /// <summary>
        /// Loads each service's saved data, skipping the names listed in except.
        /// </summary>
        public void LoadServiceStates(ServiceNames[] except = null)
        {
            foreach (Service service in services)
            {
                if (except != null && ServiceNamesArrayContains(except, service.name))
                    continue;

                service.LoadSavedData();
            }
        }

        /// <summary>
        /// Each service saves and is then destroyed. Clearing the list afterwards means a second
        /// call, such as from OnDestroy, does nothing.
        /// </summary>
        public void Destroy()
        {
            foreach (Service service in services)
            {
                service.SaveSavedData();
                service.Destroy();
            }

            services.Clear();
        }

        void OnDestroy()
        {
            Destroy();
        }
    }

}
