// The host's part, and no more. As the mod manager: read Info.json in the mod folder (this program's own
// output folder, where the build puts the mod), load the assembly it names, call its EntryMethod with a
// ModEntry and toggle the mod on. As the game: load the stand-in's small level in the state that the words on
// the command line name, pause, then read standard input a line at a time and print the screen after each:
//   a line of key names (UpArrow Return Escape ...) is one frame with those keys down; an empty line, a frame
//   click NAME     clicks the button that the screen names NAME
//   drag NAME DX   drags that handle by DX
//   type NAME TEXT ends an edit of that input field with TEXT
//   off            unpauses, toggles the mod off and pauses again
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityModManagerNet;

var folder = AppContext.BaseDirectory;
var manifest = JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, "Info.json"))).RootElement;
string Read(string key) => manifest.GetProperty(key).GetString();

var entry = new UnityModManager.ModEntry(new UnityModManager.ModInfo { Id = Read("Id") }, folder);
var entryMethod = Read("EntryMethod");
var dot = entryMethod.LastIndexOf('.');
Assembly.LoadFrom(Path.Combine(folder, Read("AssemblyName"))).GetType(entryMethod[..dot]).GetMethod(entryMethod[(dot + 1)..]).Invoke(null, [entry]);
entry.OnToggle(entry, true);

var controller = StandInLevel.Load(args);
controller.pauseMenu.Show();
Console.Write(StandIn.Print());

T Named<T>(string name) => StandIn.Find(name) is { } found ? found.GetComponent<T>() : throw new ArgumentException("nothing on the screen is named " + name);

for (string line; (line = Console.ReadLine()) != null;)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        switch (words.FirstOrDefault())
        {
            case "click":
                Named<Button>(words[1]).onClick.Invoke();
                break;
            case "drag":
                Named<IDragHandler>(words[1]).OnDrag(new PointerEventData { delta = new Vector2(float.Parse(words[2]), 0f) });
                break;
            case "type":
                var field = Named<InputField>(words[1]);
                field.text = string.Join(" ", words.Skip(2));
                field.onEndEdit.Invoke(field.text);
                break;
            case "off":
                controller.pauseMenu.Hide();
                entry.OnToggle(entry, false);
                controller.pauseMenu.Show();
                break;
            default:
                StandIn.Frame(words.Select(Enum.Parse<KeyCode>).ToArray());
                break;
        }
    }
    catch (Exception e) when (e is ArgumentException or NullReferenceException or IndexOutOfRangeException or FormatException)
    {
        Console.WriteLine("? " + e.Message);
    }
    Console.WriteLine("--- " + line);
    Console.Write(StandIn.Print());
}
