// The host's level scene, built in code as the engine's inspector would wire it, with blank placeholders for art.
// The start and the tests both load levels through it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Level
{
    /// <summary>
    /// Tasks start at four for every level; GameManager.TaskComplete ends the level when the count
    /// reaches 0, and the tests compare TasksLeft against this value.
    /// </summary>
    public const int Tasks = 4;
    /// <summary>
    /// GSF_GameController counts this down by Time.deltaTime, so at full speed 1200 seconds last
    /// 60000 steps of 0.02 s.
    /// </summary>
    public const float Seconds = 1200;
    /// <summary>
    /// Each tag gets its own zone from Zone; Fuel is absent here because it is built separately
    /// under the fuel point.
    /// </summary>
    public static readonly string[] ZoneTags = { "Spawn", "Scrap", "Parking", "Airport", "Sea", "Army", "ParkingFood", "Cement", "CementParking", "Wood", "WoodParking" };

    public GameManager game;
    public GSF_GameController controller;
    public Image fade;
    public LevelManager manager;
    public GameObject fuelpoint;
    /// <summary>
    /// Maps a tag to the one object carrying it, with Zone overwriting by tag; the host's enter and
    /// hit commands and the tests look objects up here.
    /// </summary>
    public readonly Dictionary<string, GameObject> tagged = new Dictionary<string, GameObject>();

    /// <summary>
    /// Builds the scene in code, but nothing runs until the next Engine.Step calls Awake and Start,
    /// which is when a truck gets placed.
    /// </summary>
    public static Level Load(int number)
    {
        // Clears the previous scene's objects, coroutines and contacts, so a reload leaves no old
        // behaviours updating.
        Engine.NewScene();
        // GameManager.End sets the time scale to 0, so without this reset a level loaded after a
        // finished one would never advance.
        Time.timeScale = 1;
        var level = new Level();
        level.game = new GameObject("GameManager").AddComponent<GameManager>();
        level.game.CurrentLevel = number;
        level.game.TasksLeft = Tasks;
        level.controller = new GameObject("GameController").AddComponent<GSF_GameController>();
        level.controller.LevelTime = Seconds;
        var fader = new GameObject("Fader").AddComponent<Fader>();
        level.fade = fader.screen = new GameObject("FadeScreen").AddComponent<Image>();

        level.fuelpoint = new GameObject("FuelPoint");
        // The Fuel zone is parented first so it is child 0 of the fuel point and the mesh is child
        // 1; Program and the tests read the children by these indices.
        level.Zone("Fuel").transform.SetParent(level.fuelpoint.transform);
        new GameObject("FuelPointMesh").AddComponent<MeshRenderer>().transform.SetParent(level.fuelpoint.transform);
        foreach (var tag in ZoneTags)
        {
            level.Zone(tag);
        }
        // These two get no Collider or map item: they serve as bump targets, and the host's enter
        // command refuses them because GetComponent<Collider> gives null.
        level.tagged["Buildnigs"] = new GameObject("Building") { tag = "Buildnigs" };
        level.tagged["TrafficCar"] = new GameObject("TrafficCar") { tag = "TrafficCar" };

        var m = level.manager = new GameObject("LevelManager").AddComponent<LevelManager>();
        m.cam = new GameObject("Camera");
        m.cam.AddComponent<RCC_Camera>();
        m.map = new GameObject("MiniMap");
        m.map.AddComponent<bl_MiniMap>();
        // Eight spawns, one per level, at x = 100·i, so Spawn3 sits at (200, 0, 0) and level n
        // uses spawn[n - 1].
        m.spawn = Enumerable.Range(0, 8).Select(i => new GameObject("Spawn" + (i + 1))).ToArray();
        for (int i = 0; i < m.spawn.Length; i++)
        {
            m.spawn[i].transform.position = new Vector3(100 * i, 0, 0);
        }
        // Each panel starts hidden with its bar disabled; Gauge pairs fulebar1 with the container
        // truck, fulebar2 with the open truck and fulebar3 with the other one.
        m.fuel1 = Panel("Fuel1", out m.fulebar1);
        m.fuel2 = Panel("Fuel2", out m.fulebar2);
        m.fuel3 = Panel("Fuel3", out m.fulebar3);
        m.fulepoint = level.fuelpoint;

        // One parking bar and one hand image are shared by all three trucks.
        var bar = Screen("ParkingBar");
        bar.fillAmount = 0;
        bar.enabled = false;
        var hand = Screen("Hand");
        // Paint is reported as the index in this array of the texture on the body's third
        // material.
        var textures = Enumerable.Range(0, 5).Select(i => new Texture { name = "truck" + i }).ToArray();
        m.openTruck = level.Truck("OpenTruck", textures, bar, hand);
        m.closeTruck = level.Truck("CloseTruck", textures, bar, hand);
        m.containerTruck = level.Truck("ContainerTruck", textures, bar, hand);
        return level;
    }

    /// <summary>The truck that LevelManager placed, or null.</summary>
    public GameObject Truck()
    {
        // Checks in the order container, open, close and gives null when none is active, as in
        // levels 0 and 9.
        return new[] { manager.containerTruck, manager.openTruck, manager.closeTruck }.FirstOrDefault(t => t.activeSelf);
    }

    public Image Gauge(GameObject truck)
    {
        return truck == manager.containerTruck ? manager.fulebar1 : truck == manager.openTruck ? manager.fulebar2 : manager.fulebar3;
    }

    GameObject Zone(string tag)
    {
        var zone = new GameObject(tag + "Zone") { tag = tag };
        // The Collider is what Engine.Enter needs; the MeshRenderer and bl_MiniMapItem give the
        // zone a mesh and a map icon that can be hidden.
        zone.AddComponent<Collider>();
        zone.AddComponent<MeshRenderer>();
        zone.AddComponent<bl_MiniMapItem>();
        return tagged[tag] = zone;
    }

    GameObject Truck(string name, Texture[] textures, Image bar, Image hand)
    {
        var truck = new GameObject(name);
        truck.AddComponent<RCC_CarControllerV3>();
        truck.AddComponent<Rigidbody>();
        var p = truck.AddComponent<Parking>();
        p.truck = textures;
        p.parking = bar;
        p.hand = hand;
        p.fuelpoint = fuelpoint;
        p.con = controller.gameObject;
        p.body = Child(truck, "Body");
        // Three materials with no texture yet, so paint reads as none until index 2 gets one.
        p.body.AddComponent<MeshRenderer>().materials = new[] { new Material(), new Material(), new Material() };
        p.food = Child(truck, "food");
        p.cement = Child(truck, "cement");
        p.wood = Child(truck, "wood");
        p.food.SetActive(false);
        p.cement.SetActive(false);
        p.wood.SetActive(false);
        // Every truck starts inactive; Truck() later finds whichever one was activated.
        truck.SetActive(false);
        return truck;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    static GameObject Panel(string name, out Image bar)
    {
        bar = Screen(name + "Bar");
        bar.enabled = false;
        var panel = new GameObject(name);
        panel.SetActive(false);
        return panel;
    }

    static Image Screen(string name)
    {
        return new GameObject(name).AddComponent<Image>();
    }
}
