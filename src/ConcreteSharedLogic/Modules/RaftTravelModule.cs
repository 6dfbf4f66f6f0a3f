/*
 * Runs the raft's trips between islands. StartTravelTo looks up a route from the current island,
 * pays its energy unless a fast trip was paid for, and stores the from and to islands with start
 * and end timestamps. Arrival is not scheduled: CheckArrival runs whenever GetIsTravel or
 * StartTravelTo is called, and once the end time has passed it clears the travel flag, records
 * statistics and pushes the end-of-trip and island events. SetFastTravel must come before
 * StartTravelTo to make the next trip instant.
 */
using System;
using System.Linq;
using ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.Core;
using SharedLogic.SharedLogic.src.Core;

namespace ConcreteSharedLogic.Modules
{
    public class RaftTravelModule : ModuleBase<RaftTravelPositions>
    {
        public const string StartIsland = "island_home";
        /// <summary>
        /// A trip lasts Distance * 1000 timestamp units; distance 30 gives 30000, which GetTimeLeft
        /// shows as 30 seconds.
        /// </summary>
        public const long MillisecondsPerDistance = 1000L;

        /// <summary>
        /// Lives outside the serialized state; set by SetFastTravel and used up by the next trip
        /// that starts.
        /// </summary>
        private bool _fastTravel;

        public RaftTravelModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        public bool GetIsTravel()
        {
            // Reading the flag can itself end a trip and push the arrival events.
            CheckArrival();
            return State.IsTravel;
        }

        public string GetToTravel()
        {
            return State.To;
        }

        public string GetFromTravel()
        {
            return State.From;
        }

        public Route TravelRoute()
        {
            return GetRoute(State.From, State.To);
        }

        public Route TravelRoute(string destination)
        {
            // Starts from To, the island the raft is at or heading to.
            return GetRoute(State.To, destination);
        }

        public Route GetRoute(string from, string to)
        {
            var routes = Definitions.GetAll<Route>();
            // Routes are searched both ways, so one definition serves a trip in either direction.
            return routes.FirstOrDefault(r => r.From == from && r.To == to)
                   ?? routes.FirstOrDefault(r => r.From == to && r.To == from);
        }

        [SharedLogicCommand]
        internal bool SetFastTravel(int energyNeeded)
        {
            // The fast-travel energy is spent here, so StartTravelTo then skips the route's own
            // cost.
            if (State.IsTravel || !SharedLogic.Get<EnergyModule>().SpendEnergy(energyNeeded))
            {
                return false;
            }

            _fastTravel = true;
            return true;
        }

        [SharedLogicCommand]
        internal bool StartTravelTo(string destination)
        {
            var route = TravelRoute(destination);
            // Refused while travelling, toward the current island, or with no route; no energy is
            // spent then.
            if (GetIsTravel() || destination == State.To || route == null)
            {
                return false;
            }

            if (!_fastTravel && !SharedLogic.Get<EnergyModule>().SpendEnergy(route.EnergyNeeded))
            {
                return false;
            }

            var now = SharedTime.GetTimestamp();
            // From becomes the island being left before To takes the destination.
            State.From = State.To;
            State.To = destination;
            State.IsTravel = true;
            State.StartTravelTime = now;
            // A fast trip ends at its start time, so the CheckArrival below finishes it within
            // this same call.
            State.EndTravelTime = _fastTravel ? now : now + route.Distance * MillisecondsPerDistance;
            _fastTravel = false;
            SharedLogic.EventManager.PushEvent(new RaftTravelStateChangedEvent(true));
            CheckArrival();
            return true;
        }

        public float GetTimeLeft()
        {
            if (!GetIsTravel())
            {
                return 0f;
            }

            // Timestamp units left, divided by 1000 to give seconds, never negative.
            return Math.Max(0L, State.EndTravelTime - SharedTime.GetTimestamp()) / 1000f;
        }

        protected override void MakeDefaultStateProtected()
        {
            State = new RaftTravelPositions { From = StartIsland, To = StartIsland };
        }

        private void CheckArrival()
        {
            // A trip ends once the current timestamp reaches EndTravelTime.
            if (!State.IsTravel || SharedTime.GetTimestamp() < State.EndTravelTime)
            {
                return;
            }

            State.IsTravel = false;
            // After arrival From and To both name the island reached.
            State.From = State.To;
            var statistic = SharedLogic.Get<StatisticModule>();
            // The last island is kept by its scene's name, as the raft that leaves an island keeps it.
            statistic.StoreTempStats(TemporaryStats.LastIsland, Definitions.GetAll<Island>().First(i => i.Id == State.To).SceneName);
            // First() above requires an Island definition whose Id equals To; one Travel statistic
            // is then counted for that island.
            statistic.StoreStatitic(ActionType.Travel, State.To, 1);
            SharedLogic.EventManager.PushEvent(new RaftTravelStateChangedEvent(false));
            SharedLogic.EventManager.PushEvent(new IslandReachedEvent(State.To));
        }
    }
}
