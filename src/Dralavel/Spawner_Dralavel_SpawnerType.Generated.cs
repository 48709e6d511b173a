/*
 * Declares SpawnerType, a serializable enum naming the spawner kinds: roads, vehicles, scenery,
 * coins, effects and tutorial markers.
 */
using UnityEngine;
using Dralavel;

namespace Dralavel
{
    [System.Serializable]
    public enum SpawnerType
    {
        /// <summary>
        /// Null takes the value 0, so it is the default of any unset SpawnerType.
        /// </summary>
        Null,
        Road,
        Bus,
        Car,
        AirSpace,
        Tree,
        Goal,
        TrafficSignal,
        Truck,
        TrainRoad,
        Train,
        House,
        Taxi,
        BuildingSpace,
        Cliff,
        River,
        BilliardsRoad,
        BilliardsTrainRoad,
        ThreeLineRoad,
        MeshMaker,
        FanMaker,
        HorizontalRoad,
        Coin,
        CoinEffect,
        Roundabout,
        ObstacleSpawner,
        PraiseEffect,
        BigCoinEffect,
        Tutorial_start,
        Tutorial_end,
        Bridge,
        Ground,
        Waterway,
        SideRoad,
        RailRoad,
        Highway,
        /// <summary>
        /// Values count up implicitly, so adding new members after this one keeps every earlier
        /// integer value unchanged.
        /// </summary>
        HighwayRoad,
    }
}
