// Stand-in for the game's classes; states such as dead or menu open are plain fields the host sets.
using UnityEngine;

public class Character : MonoBehaviour
{
	public LODGroup m_lodGroup = new LODGroup();
	public bool m_lodVisible = true;
	public Vector3 m_originalLocalRef;
	public bool m_dead;

	public bool IsPlayer() => this is Player;
	public bool IsDead() => m_dead;

	public void SetVisible(bool visible) { m_lodVisible = visible; }
}

public class Player : Character
{
	public static Player m_localPlayer;
	public Transform m_head = new Transform();
	public Transform m_eye = new Transform();
	public Ship m_ship;
	public Ragdoll m_ragdoll;
	public bool m_inCutscene, m_placeMode;

	public bool InCutscene() => m_inCutscene;
	public bool InPlaceMode() => m_placeMode;
	public Ship GetControlledShip() => m_ship;
	public Ragdoll GetRagdoll() => m_ragdoll;

	// Whether the build ghost clips into something: this plain one always finds a clip.
	public bool TestGhostClipping(GameObject ghost, float maxPenetration) => true;
}

public class Ship : MonoBehaviour { }
public class Ragdoll : MonoBehaviour { public Vector3 GetAverageBodyPosition() => transform.position; }

public class GameCamera : MonoBehaviour
{
	public Camera m_camera = new Camera(), m_skyCamera = new Camera();
	public bool m_freeFly;
	public float m_distance = 4f, m_minDistance = 1f, m_maxDistance = 6f, m_maxDistanceBoat = 12f, m_zoomSens = 10f;
	public float m_fov = 65f, m_nearClipPlaneMin, m_nearClipPlaneMax;
	public Vector3 m_3rdOffset = new Vector3(0.5f, 0.3f, 0f), m_fpsOffset = new Vector3(0f, 0f, 0.1f);

	private void Awake() { }

	public void UpdateCamera(float dt) { }

	// Free-fly rises one unit a second.
	public void UpdateFreeFly(float dt)
	{
		transform.position = new Vector3(transform.position.x, transform.position.y + dt, transform.position.z);
	}

	public void UpdateCameraShake(float dt) { }

	// m_distance behind the local player's head, plus the third-person offset, facing forward.
	public void GetCameraPosition(float dt, out Vector3 pos, out Quaternion rot)
	{
		Vector3 head = Player.m_localPlayer.m_head.position;
		pos = new Vector3(head.x + m_3rdOffset.x, head.y + m_3rdOffset.y, head.z + m_3rdOffset.z - m_distance);
		rot = new Quaternion(0, 0, 0, 1);
	}
}

public class Chat : MonoBehaviour
{
	public static Chat instance = new Chat();
	public bool m_hasFocus;
	public bool HasFocus() => m_hasFocus;
}

public class Console { public static bool m_visible; public static bool IsVisible() => m_visible; }
public class InventoryGui { public static bool m_visible; public static bool IsVisible() => m_visible; }
public class StoreGui { public static bool m_visible; public static bool IsVisible() => m_visible; }
public class Menu { public static bool m_visible; public static bool IsVisible() => m_visible; }
public class Minimap { public static bool m_open; public static bool IsOpen() => m_open; }

public class MessageHud
{
	public enum MessageType { Center }
	public static MessageHud instance = new MessageHud();
	// The last text shown, for the host to print.
	public string m_lastText;
	public void ShowMessage(MessageType type, string text) { m_lastText = text; }
}
