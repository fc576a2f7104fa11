/*
 * Plays the counter cinematic for the virtual days that passed since the startup day count in
 * args[0], then switches to StateNavigate when the cinematic reports its end.
 */
using UnityEngine;


namespace Drarelin
{
    public class StateCounterCinematic : GameState
    {

        private CounterObject counter;
        private SchedulerService scheduler;
        private int lastStartupTotalDays;

        public StateCounterCinematic()
        {

        }

        public override void Initialize()
        {
            base.Initialize();

            lastStartupTotalDays = (int)args[0];

            scheduler = game.services.GetService<SchedulerService>(true);
            counter = Island.instance.counter;
            // E.g. 12 virtual days passed now and 9 at last startup give a 3-day cinematic.
            var days = game.scheduleService.GetVirtualDaysPassed() - lastStartupTotalDays;
            counter.LaunchCinematic(days, OnEndIntroCinematic);

        }



        private void OnEndIntroCinematic()
        {
            game.SwitchToState<StateNavigate>();
        }




        public override void Destroy()
        {
            base.Destroy();
        }
    }
}
