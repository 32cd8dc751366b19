// The start: does the loader's and the game's part, one line of standard input a frame.
using System;
using System.Globalization;
using UnityEngine;

// AddComponent calls Awake and Start by reflection, so the plug-in's own start-up runs here,
// before its config path is printed.
FirstPerson.Main main = new GameObject().AddComponent<FirstPerson.Main>();
System.Console.WriteLine("config: " + main.Config.ConfigFilePath);
GameCamera camera = new GameObject().AddComponent<GameCamera>();
// The player is made the local player at once, because GetCameraPosition reads the head of
// Player.m_localPlayer.
Player player = Player.m_localPlayer = new GameObject().AddComponent<Player>();
player.m_head.position = new Vector3(0f, 1.8f, 0f);
Character other = new GameObject().AddComponent<Character>();

string line;
// Each input line is one frame: a key name, "scroll" with an amount, or one of the commands below.
while ((line = System.Console.ReadLine()) != null)
{
	string[] words = line.Trim().Split(' ');
	// The HUD text is cleared each frame so that only a message shown during this frame is
	// printed; gave holds a command's own output.
	string gave = MessageHud.instance.m_lastText = null;
	// A word that names no KeyCode gives None, so no key is down; "F6" gives KeyCode.F6.
	Input.m_keyDown = Enum.TryParse(words[0], out KeyCode key) ? key : KeyCode.None;
	// "scroll 0.1" sets the wheel to 0.1 for this frame only; invariant parsing keeps the decimal
	// point whatever the locale.
	Input.m_scrollWheel = words[0] == "scroll" ? float.Parse(words[1], CultureInfo.InvariantCulture) : 0f;
	switch (words[0])
	{
		case "chat": Chat.instance.m_hasFocus ^= true; break;
		case "menu": Menu.m_visible ^= true; break;
		case "ship": player.m_ship = player.m_ship ? null : new Ship(); break;
		// The dead flag is flipped, and a ragdoll exists only while the player is dead.
		case "die": player.m_ragdoll = (player.m_dead ^= true) ? new Ragdoll() : null; break;
		case "freefly": camera.m_freeFly ^= true; break;
		case "hide":
			player.SetVisible(false);
			other.SetVisible(false);
			gave = $"player visible {player.m_lodVisible}, other visible {other.m_lodVisible}";
			break;
		case "build": gave = player.TestGhostClipping(null, 0f) ? "clip" : "no clip"; break;
	}
	camera.UpdateCamera(0.02f);
	// A command's output wins over a HUD message, and newlines are flattened so each frame prints
	// as one line.
	gave ??= MessageHud.instance.m_lastText?.Replace("\n", " ");
	System.Console.WriteLine($"{(FirstPerson.Patches.FirstPerson.isFirstPerson ? "first" : "third")} person, fov {camera.m_fov}, camera {camera.transform.position} facing {camera.transform.forward}, distance {camera.m_distance}, head {player.m_head.localScale}{(gave == null ? "" : " | " + gave)}");
}
