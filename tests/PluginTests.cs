/*
 * Loads the plug-in through AddComponent after writing a config file by hand, then plays frames
 * through the game camera's update and checks the camera, player and HUD afterwards. Frame is the
 * only driver: it sets the input the camera reads, clears the HUD text and updates once with a 0.5
 * s step. The constructor gives each test a new camera and local player at a head height of 1.8.
 */
using System;
using System.IO;
using System.Linq;
using HarmonyLib;
using UnityEngine;
using Xunit;
using Patch = FirstPerson.Patches.FirstPerson;

// Loaded once, as the loader does; the patches are global, so each test resets the state.
public class PluginTests
{
	static readonly string ConfigPath = Path.Combine(AppContext.BaseDirectory, "BepInEx", "config", FirstPerson.Main.GUID + ".cfg");
	/// <summary>
	/// Static initializers run in textual order, so ConfigPath is set before Load uses it.
	/// </summary>
	static readonly FirstPerson.Main Plugin = Load();

	static FirstPerson.Main Load()
	{
		Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
		// The file already holds 75 before the plug-in binds, so a Default FOV of 75 shows that
		// the written value was taken.
		File.WriteAllText(ConfigPath, "[General]\nDefault FOV = 75\n");
		return new GameObject().AddComponent<FirstPerson.Main>();
	}

	readonly GameCamera camera;
	readonly Player player = new Player();

	public PluginTests()
	{
		// Reading Plugin forces the one static load before any test acts.
		Assert.NotNull(Plugin);
		Patch.isFirstPerson = Menu.m_visible = Chat.instance.m_hasFocus = false;
		camera = new GameObject().AddComponent<GameCamera>();
		Player.m_localPlayer = player;
		player.m_head.position = new Vector3(0, 1.8f, 0);
	}

	void Frame(KeyCode key = KeyCode.None, float scroll = 0f)
	{
		Input.m_keyDown = key;
		Input.m_scrollWheel = scroll;
		MessageHud.instance.m_lastText = null;
		camera.UpdateCamera(0.5f);
	}

	[Fact]
	public void LoadWritesConfigTakesEditedValueAndPatches()
	{
		string text = File.ReadAllText(ConfigPath);
		foreach (string line in new[] { "[General]", "# Toggle first person mode.", "ToggleKey = F6", "Default FOV = 75", "RaiseKey = UpArrow", "LowerKey = DownArrow" })
			Assert.Contains(line, text);
		Assert.Equal(75f, FirstPerson.Main.defaultFov.Value);
		Assert.Equal(4, Harmony.GetAllPatchedMethods().Count());
	}

	[Fact]
	public void ToggleKeyEntersAndLeavesRestoringOffsetsFromEnteringAndLimitsFromAwake()
	{
		Vector3 offset = camera.m_3rdOffset, fpsOffset = camera.m_fpsOffset;
		camera.m_maxDistance = 20f;
		Frame(KeyCode.F6);
		Assert.True(Patch.isFirstPerson);
		// The camera must sit above the player's head height of 1.8.
		Assert.Equal(1.95f, camera.transform.position.y, 4);
		Assert.Equal(75f, camera.m_camera.fieldOfView);
		Assert.Equal(Vector3.zero, player.m_eye.localScale);
		Assert.Equal(Vector3.zero, camera.m_3rdOffset);
		Assert.Equal(0f, camera.m_zoomSens);
		Frame(KeyCode.F6);
		Assert.False(Patch.isFirstPerson);
		Assert.Equal(offset, camera.m_3rdOffset);
		Assert.Equal(fpsOffset, camera.m_fpsOffset);
		// The 20 set before entering comes back as 6, the value the camera had after Awake.
		Assert.Equal(6f, camera.m_maxDistance);
		Assert.Equal(65f, camera.m_skyCamera.fieldOfView);
		Assert.Equal(1f, player.m_head.localScale.y);
		// Without a local player, the toggle key must not enter first person.
		Player.m_localPlayer = null;
		Frame(KeyCode.F6);
		Assert.False(Patch.isFirstPerson);
	}

	[Fact]
	public void FovKeysChangeFovAndShowMessage()
	{
		Frame(KeyCode.F6);
		Frame(KeyCode.UpArrow);
		Assert.Equal(76f, camera.m_fov);
		Assert.StartsWith("Changed fov to: 76", MessageHud.instance.m_lastText);
		Frame(KeyCode.DownArrow);
		Assert.Equal(75f, camera.m_fov);
		Assert.Equal(76f, camera.m_camera.fieldOfView);
		Assert.Equal(76f, camera.m_skyCamera.fieldOfView);
	}

	[Fact]
	public void FovKeysDoNothingInThirdPersonOrWithChatFocusOrMenuOpen()
	{
		Frame(KeyCode.UpArrow);
		// In third person the raise key leaves the field of view at 65.
		Assert.Equal(65f, camera.m_fov);
		Frame(KeyCode.F6);
		Chat.instance.m_hasFocus = true;
		Frame(KeyCode.UpArrow);
		Chat.instance.m_hasFocus = false;
		Menu.m_visible = true;
		Frame(KeyCode.UpArrow);
		// The 75 from the config survives frames with chat focus and with the menu open, and no
		// message is shown.
		Assert.Equal(75f, camera.m_fov);
		Assert.Null(MessageHud.instance.m_lastText);
	}

	[Fact]
	public void ScrollZoomsClampedAndCameraTakesGameCameraPosition()
	{
		// LookAt gives a rotation that GetCameraPosition's identity rotation must replace.
		camera.transform.LookAt(new Vector3(5, 0, 0));
		Frame(scroll: 0.1f);
		// A scroll of 0.1 times a zoom sensitivity of 10 moves the distance from 4 to 3.
		Assert.Equal(3f, camera.m_distance, 4);
		camera.GetCameraPosition(0.5f, out Vector3 pos, out Quaternion rot);
		Assert.Equal(pos, camera.transform.position);
		Assert.Equal(rot, camera.transform.rotation);
		Frame(scroll: 1f);
		// 3 − 10 clamps to 0, not to m_minDistance of 1; −1 then gives 0 + 10, which clamps to
		// m_maxDistance of 6.
		Assert.Equal(0f, camera.m_distance);
		Frame(scroll: -1f);
		Assert.Equal(6f, camera.m_distance);
		player.m_ship = new Ship();
		Frame(scroll: -1f);
		// With a ship, 6 + 10 clamps to m_maxDistanceBoat of 12.
		Assert.Equal(12f, camera.m_distance);
	}

	[Fact]
	public void OnDeathCameraFacesRagdollInEitherMode()
	{
		player.m_dead = true;
		player.m_ragdoll = new Ragdoll();
		player.m_ragdoll.transform.position = new Vector3(3, 0, 0);
		Frame();
		Assert.Equal(1f, camera.transform.forward.x, 4);
		// Resetting the rotation stops the second check from passing on the first frame's
		// rotation.
		camera.transform.rotation = new Quaternion(0, 0, 0, 1);
		Frame(KeyCode.F6);
		Assert.Equal(1f, camera.transform.forward.x, 4);
	}

	[Fact]
	public void FreeFlyRunsOnlyItsOwnUpdateAndIgnoresToggle()
	{
		camera.m_freeFly = true;
		Frame(KeyCode.F6);
		Assert.False(Patch.isFirstPerson);
		// Free-fly climbs 1 unit a second, so Frame's 0.5 s step gives a y of 0.5.
		Assert.Equal(new Vector3(0, 0.5f, 0), camera.transform.position);
	}

	[Fact]
	public void PlayerStaysVisibleOthersHideAndShowThroughLodPoint()
	{
		Character other = new Character { m_originalLocalRef = new Vector3(0, 1, 0) };
		player.SetVisible(false);
		other.SetVisible(false);
		Assert.True(player.m_lodVisible);
		Assert.False(other.m_lodVisible);
		// The reference point is moved far away to hide another character; the player stays
		// visible.
		Assert.Equal(new Vector3(999999, 999999, 999999), other.m_lodGroup.localReferencePoint);
		other.SetVisible(true);
		Assert.Equal(other.m_originalLocalRef, other.m_lodGroup.localReferencePoint);
	}

	[Fact]
	public void BuildGhostClippingTestIsSkipped()
	{
		// The plain method always returns true, so false shows the call was skipped.
		Assert.False(player.TestGhostClipping(null, 0f));
	}
}
