// The start: loads the level given on the command line and plays the commands typed on standard input through the
// engine stand-in's physics step, printing one status line after each.
using System;
using System.Linq;
using UnityEngine;

// Exactly one integer argument is required; otherwise the usage line is printed and the exit code
// is 1.
if (args.Length != 1 || !int.TryParse(args[0], out int number))
{
    Console.WriteLine("usage: dotnet run --project example -- LEVEL");
    return 1;
}
var level = Level.Load(number);
// The first step runs Awake and Start, so the first status line already shows the placed truck.
Engine.Step();
Console.WriteLine(Status(level));
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // A blank line gives command "" and ends up as an unknown command.
    string command = words.FirstOrDefault() ?? "", arg = string.Join(" ", words.Skip(1));
    var truck = level.Truck();
    int steps = 1;
    // Commands that act on the truck are refused in levels without one, such as 0 or 9.
    if (truck == null && new[] { "engine", "enter", "leave", "hit" }.Contains(command))
    {
        Console.WriteLine("no truck in this level");
        continue;
    }
    if (command == "engine" && (arg == "on" || arg == "off"))
    {
        truck.GetComponent<RCC_CarControllerV3>().engineRunning = arg == "on";
    }
    else if (command == "enter" && level.tagged.TryGetValue(arg, out var zone) && zone.GetComponent<Collider>() is Collider collider)
    {
        // The old contact is marked left before the new one is added, so the next step sends
        // OnTriggerExit for the old zone before OnTriggerEnter for the new one.
        Engine.Exit(truck);
        Engine.Enter(truck, collider);
    }
    else if (command == "enter")
    {
        Console.WriteLine("no zone tagged '" + arg + "'");
        continue;
    }
    else if (command == "leave" && arg == "")
    {
        Engine.Exit(truck);
    }
    else if (command == "hit" && arg != "")
    {
        // An unknown tag gets a new object carrying it, which joins the scene's objects.
        Engine.Collide(truck, level.tagged.TryGetValue(arg, out var other) ? other : new GameObject(arg) { tag = arg });
    }
    else if (command == "wait" && int.TryParse(arg, out steps) && steps >= 0)
    {
    }
    else if ((command == "pause" || command == "resume") && arg == "")
    {
        // While the scale is 0, Step skips FixedUpdate and the trigger and collision messages, and
        // Update sees a deltaTime of 0.
        Time.timeScale = command == "pause" ? 0 : 1;
    }
    else if (command == "level" && int.TryParse(arg, out number))
    {
        // The loop below runs one step after loading, which starts the new level.
        level = Level.Load(number);
    }
    else
    {
        Console.WriteLine("unknown command: " + line);
        continue;
    }
    for (int i = 0; i < steps; i++)
    {
        Engine.Step();
    }
    Console.WriteLine(Status(level));
}
return 0;

static string Status(Level level)
{
    var game = level.game;
    // Objects without a map item give null here and are not counted.
    var shown = level.tagged.Values.Count(o => o.GetComponent<bl_MiniMapItem>()?.shown == true);
    var status = $"level {game.CurrentLevel} | {game.Status} | time {level.controller.LevelTime:0.00} | tasks {game.TasksLeft} | fade {level.fade.color.a:0.00} | map items {shown}";
    var truck = level.Truck();
    if (truck == null)
    {
        return status + " | truck none";
    }
    var p = truck.GetComponent<Parking>();
    var car = truck.GetComponent<RCC_CarControllerV3>();
    // IndexOf gives -1 when the texture is not one of the five, printed as none.
    int paint = Array.IndexOf(p.truck, p.body.GetComponent<MeshRenderer>().materials[2].mainTexture);
    var cargo = string.Join(",", new[] { p.food, p.cement, p.wood }.Where(c => c.activeSelf).Select(c => c.name));
    var gauge = level.Gauge(truck);
    return status + $" | truck {truck.name} | fuel {(gauge.enabled ? gauge.fillAmount.ToString("0.00000") : "hidden")}"
        + $" | engine {(car.engineRunning ? "on" : "off")} | hand {(p.hand.enabled ? "shown" : "hidden")}"
        + $" | bar {(p.parking.enabled ? p.parking.fillAmount.ToString("0.00") : "hidden")} | frozen {(truck.GetComponent<Rigidbody>().isKinematic ? "yes" : "no")}"
        + $" | torque {car.engineTorque} | paint {(paint < 0 ? "none" : "truck[" + paint + "]")} | cargo {(cargo == "" ? "none" : cargo)}"
        + $" | fuel stop {(p.isFuel ? "yes" : "no")} | fuel point {(level.fuelpoint.transform.GetChild(0).GetComponent<MeshRenderer>().enabled ? "shown" : "hidden")}"
        + $" | fuelComplete {(level.manager.fuelComplete ? "yes" : "no")}";
}
