// One test a job of shared/JOBS.md, then the rules they rest on, all through the level scene that the start builds.
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelTests
{
    Level level;
    GameObject truck;
    Parking parking;

    /// <summary>
    /// Replacing SaveData.Instance first makes GameManager.Awake keep this one, so no fuel carries
    /// over from an earlier test; the step runs Awake and Start, so truck and parking are set.
    /// </summary>
    void Load(int number, float fuel = 1f)
    {
        SaveData.Instance = new SaveData(false, 1, 0, fuel, fuel, fuel);
        level = Level.Load(number);
        Engine.Step();
        truck = level.Truck();
        parking = truck?.GetComponent<Parking>();
    }

    static void Steps(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step();
    }

    /// <summary>
    /// Only registers the contact; OnTriggerEnter arrives on the next Step.
    /// </summary>
    void Enter(string tag) => Engine.Enter(truck, level.tagged[tag].GetComponent<Collider>());
    /// <summary>
    /// The zone work and the refuel freeze the truck by making its body kinematic.
    /// </summary>
    bool Frozen => truck.GetComponent<Rigidbody>().isKinematic;
    bool MapShown(string tag) => level.tagged[tag].GetComponent<bl_MiniMapItem>().shown;

    /// <summary>
    /// Level number and the truck it places; the level uses spawn[number - 1].
    /// </summary>
    [Theory]
    [InlineData(1, "ContainerTruck"), InlineData(2, "ContainerTruck"), InlineData(3, "OpenTruck"), InlineData(4, "ContainerTruck")]
    [InlineData(5, "ContainerTruck"), InlineData(6, "CloseTruck"), InlineData(7, "CloseTruck"), InlineData(8, "CloseTruck")]
    public void LevelStartPlacesItsTruckAtItsSpawnWithTheSavedFuel(int number, string name)
    {
        Load(number, 0.5f);
        Assert.Equal(name, truck.name);
        Assert.Equal(level.manager.spawn[number - 1].transform.position, truck.transform.position);
        Assert.Same(truck, level.manager.cam.GetComponent<RCC_Camera>().playerCar);
        Assert.Same(truck, level.manager.map.GetComponent<bl_MiniMap>().m_Target);
        Assert.True(level.Gauge(truck).enabled);
        Assert.Equal(0.5f, level.Gauge(truck).fillAmount);
    }

    /// <summary>
    /// Levels outside 1 to 8 activate no truck and leave all three gauges off.
    /// </summary>
    [Theory]
    [InlineData(0), InlineData(9)]
    public void LevelOutsideOneToEightHasNoTruckAndNoGauge(int number)
    {
        Load(number);
        Assert.Null(truck);
        Assert.False(level.manager.fulebar1.enabled || level.manager.fulebar2.enabled || level.manager.fulebar3.enabled);
    }

    [Fact]
    public void FuelDrainsWithTheEngineOnAndRunningDryLosesTheLevel()
    {
        // With the engine off, three steps take no fuel; the first step with it on takes 0.00002,
        // leaving 0.00008, which at that rate is gone within the next five steps and ends in
        // GameLoose(0).
        Load(3, 0.0001f);
        Steps(3);
        Assert.Equal(0.0001f, level.Gauge(truck).fillAmount);
        truck.GetComponent<RCC_CarControllerV3>().engineRunning = true;
        Engine.Step();
        Assert.Equal(0.00008f, SaveData.Instance.f2, 6);
        Assert.Equal(GameManager.LevelStatus.Playing, level.game.Status);
        Steps(5);
        Assert.Equal(GameManager.LevelStatus.Lost, level.game.Status);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void FuelStopFreezesTheTruckRefillsAndReleasesItWhenFull()
    {
        // The refill adds 0.001 a step, so from 0.95 the tank needs at most 50 refill steps; the
        // 61 steps after the stop begins fill it, release the truck and set fuelComplete.
        Load(6, 0.95f);
        Enter("Fuel");
        while (!parking.isFuel) Engine.Step();
        Assert.True(Frozen);
        Assert.False(level.fuelpoint.transform.GetChild(0).GetComponent<MeshRenderer>().enabled);
        Assert.False(level.fuelpoint.transform.GetChild(1).GetComponent<MeshRenderer>().enabled);
        Assert.False(MapShown("Fuel"));
        float before = level.Gauge(truck).fillAmount;
        Engine.Step();
        Assert.Equal(before + 0.001f, level.Gauge(truck).fillAmount, 5);
        Steps(60);
        Assert.Equal(1f, SaveData.Instance.f3);
        Assert.False(Frozen);
        Assert.False(parking.isFuel);
        Assert.True(level.manager.fuelComplete);
    }

    [Fact]
    public void FuelCarriesOverToTheNextLevel()
    {
        // Level.Load keeps SaveData.Instance, so the fuel left after ten steps of drain is what
        // level 2's gauge shows.
        Load(1);
        truck.GetComponent<RCC_CarControllerV3>().engineRunning = true;
        Steps(10);
        float left = level.Gauge(truck).fillAmount;
        level = Level.Load(2);
        Engine.Step();
        Assert.Equal(left, level.Gauge(level.Truck()).fillAmount);
    }

    [Fact]
    public void PauseHoldsDrainRefillAndZoneWork()
    {
        Load(1, 0.5f);
        var gauge = level.Gauge(truck);
        truck.GetComponent<RCC_CarControllerV3>().engineRunning = true;
        // While paused, Step sends no trigger message, so the Army contact is not even entered and
        // neither the fuel nor the bar moves.
        Time.timeScale = 0;
        Enter("Army");
        Steps(10);
        Assert.Equal(0.5f, gauge.fillAmount);
        Assert.Equal(0f, parking.parking.fillAmount);
        Time.timeScale = 1;
        // The 110 running steps fill the bar and freeze the truck; the 200 paused steps advance no
        // game time, so the cargo stays off until time runs again.
        Steps(110);
        Time.timeScale = 0;
        Steps(200);
        Assert.True(Frozen);
        Assert.False(parking.food.activeSelf);
        Time.timeScale = 1;
        Steps(100);
        Assert.True(parking.food.activeSelf);
        Engine.Exit(truck);
        Enter("Fuel");
        while (!parking.isFuel) Engine.Step();
        float filling = gauge.fillAmount;
        // The refill is held as well while paused.
        Time.timeScale = 0;
        Steps(10);
        Assert.Equal(filling, gauge.fillAmount);
    }

    /// <summary>
    /// Columns: zone tag, expected paint index (-1 for none), the cargo child involved, engine
    /// torque afterwards, tasks left once frozen and tasks left at the end; a torque of 1200 marks
    /// the unloading zones.
    /// </summary>
    [Theory]
    [InlineData("Scrap", 0, null, 800, 3, 3)]
    [InlineData("Airport", 2, null, 800, 4, 3)]
    [InlineData("Sea", 3, null, 800, 4, 3)]
    [InlineData("Army", -1, "food", 800, 4, 3)]
    [InlineData("Cement", -1, "cement", 800, 4, 3)]
    [InlineData("Wood", -1, "wood", 800, 4, 3)]
    [InlineData("Parking", 4, null, 1200, 3, 2)]
    [InlineData("ParkingFood", -1, "food", 1200, 4, 3)]
    [InlineData("CementParking", -1, "cement", 1200, 4, 3)]
    [InlineData("WoodParking", -1, "wood", 1200, 4, 3)]
    public void ZoneWorkLoadsUnloadsOrRepaintsAfterTheFillAndTheWait(string tag, int paint, string cargo, float torque, int tasksAtFill, int tasksAfter)
    {
        Load(1);
        var item = cargo == null ? null : new[] { parking.food, parking.cement, parking.wood }.First(c => c.name == cargo);
        bool unload = torque == 1200;
        // Unloading rows start with the cargo shown and loading rows with it hidden; the check
        // after the work expects the opposite.
        item?.SetActive(unload);
        Enter(tag);
        // After 95 steps the fill is still running, so no task has counted yet.
        Steps(95);
        Assert.Equal(Level.Tasks, level.game.TasksLeft);
        while (!Frozen) Engine.Step();
        Assert.False(MapShown(tag));
        Assert.Equal(tasksAtFill, level.game.TasksLeft);
        // Fifty steps after the freeze the screen is fully black; within 60 more the work is done
        // and the truck free, and the fade clears over the last 50.
        Steps(50);
        Assert.Equal(1f, level.fade.color.a);
        Steps(60);
        var car = truck.GetComponent<RCC_CarControllerV3>();
        Assert.Equal(paint, System.Array.IndexOf(parking.truck, parking.body.GetComponent<MeshRenderer>().materials[2].mainTexture));
        Assert.Equal(!unload, item?.activeSelf ?? !unload);
        Assert.Equal(torque, car.engineTorque);
        // Every zone's work leaves the brake torque at 2500.
        Assert.Equal(2500f, car.brakeTorque);
        Assert.False(Frozen);
        Assert.Equal(tasksAfter, level.game.TasksLeft);
        Steps(50);
        Assert.Equal(0f, level.fade.color.a);
    }

    [Fact]
    public void SpawnZoneCountsItsTaskOnEntry()
    {
        Load(1);
        // The Spawn zone counts its task on the first step, with no fill.
        Enter("Spawn");
        Engine.Step();
        Assert.False(MapShown("Spawn"));
        Assert.Equal(Level.Tasks - 1, level.game.TasksLeft);
    }

    /// <summary>
    /// Building and traffic bumps take ten seconds off the clock and a Scrap zone takes none.
    /// </summary>
    [Theory]
    [InlineData("Buildnigs", 10), InlineData("TrafficCar", 10), InlineData("Scrap", 0)]
    public void BumpsIntoBuildingsAndTrafficTakeTenSeconds(string tag, float taken)
    {
        Load(1);
        float before = level.controller.LevelTime;
        Engine.Collide(truck, level.tagged[tag]);
        Engine.Step();
        // The step's own countdown is also subtracted: from 1199.98 after the loading step, a
        // building bump leaves 1199.98 − 0.02 − 10 = 1189.96.
        Assert.Equal(before - Engine.FixedStep - taken, level.controller.LevelTime, 3);
    }

    [Fact]
    public void LeavingMidRefuelStopsTheRefillAndShowsTheFuelPointAgain()
    {
        Load(1, 0.5f);
        Enter("Fuel");
        while (!parking.isFuel) Engine.Step();
        Steps(5);
        // The step after leaving delivers OnTriggerExit; from then on the gauge holds, the bar is
        // off at 0, and the fuel point and its map icon come back.
        Engine.Exit(truck);
        Engine.Step();
        float left = level.Gauge(truck).fillAmount;
        Steps(5);
        Assert.Equal(left, level.Gauge(truck).fillAmount);
        Assert.False(parking.isFuel || parking.isTrigger || parking.parking.enabled);
        Assert.Equal(0f, parking.parking.fillAmount);
        Assert.True(level.fuelpoint.transform.GetChild(0).GetComponent<MeshRenderer>().enabled);
        Assert.True(MapShown("Fuel"));
    }

    [Fact]
    public void HandShowsWhileTheEngineIsOff()
    {
        // The engine starts off, so the hand shows until the first step with the engine running.
        Load(1);
        Assert.True(parking.hand.enabled);
        truck.GetComponent<RCC_CarControllerV3>().engineRunning = true;
        Engine.Step();
        Assert.False(parking.hand.enabled);
    }

    [Theory]
    [InlineData("Scrap"), InlineData("Fuel")]
    public void NoOtherZoneFillsWhileTheWorkOrRefuelRuns(string tag)
    {
        Load(1, 0.5f);
        Enter(tag);
        while (!Frozen) Engine.Step();
        // A second contact is added without leaving the first, while the truck is frozen.
        Enter("Wood");
        Steps(20);
        Assert.False(parking.parking.enabled);
        Assert.Equal(0f, parking.parking.fillAmount);
    }

    [Fact]
    public void TheLastTaskCompletesTheLevelAndASecondEndIsIgnored()
    {
        Load(1);
        // With one task left the Spawn entry completes the level, and the GameLoose(0) afterwards
        // leaves Complete in place.
        level.game.TasksLeft = 1;
        Enter("Spawn");
        Engine.Step();
        Assert.Equal(GameManager.LevelStatus.Complete, level.game.Status);
        Assert.Equal(0, Time.timeScale);
        level.game.GameLoose(0);
        Assert.Equal(GameManager.LevelStatus.Complete, level.game.Status);
    }

    [Fact]
    public void RunningOutOfLevelTimeLosesTheLevel()
    {
        // Level 9 has no truck, so only the clock can end it: from 0.05 the steps leave 0.03, then
        // 0.01, and the third reaches -0.01 and loses the level.
        Load(9);
        level.controller.LevelTime = 0.05f;
        Steps(2);
        Assert.Equal(GameManager.LevelStatus.Playing, level.game.Status);
        Engine.Step();
        Assert.Equal(GameManager.LevelStatus.Lost, level.game.Status);
        Assert.Equal(0, Time.timeScale);
    }
}
