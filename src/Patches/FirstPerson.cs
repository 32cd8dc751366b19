/*
 * Harmony patches that switch the game camera between its third-person view and a view placed at
 * the local player's head. The shared static fields carry the mode flag, the camera settings saved
 * on entering first person, and the distance and zoom defaults captured when GameCamera wakes. The
 * UpdateCamera postfix handles the toggle key, the FOV keys and scroll zoom, then positions the
 * camera each frame. Two prefixes keep player bodies from being hidden and skip ghost clipping
 * tests.
 */
using HarmonyLib;
using UnityEngine;

namespace FirstPerson.Patches
{
    [HarmonyPatch]
    public static class FirstPerson
    {
        public static bool isFirstPerson = false;
        public static Vector3 old_Offset = Vector3.zero;
        public static Vector3 old_fps = Vector3.zero;
        /// <summary>
        /// These fallbacks apply only until the GameCamera.Awake postfix overwrites them.
        /// </summary>
        public static float zoomSens = 10f;
		public static float minDist = 1f;
		public static float maxDist = 8f;

		//keep the player's body visible
		[HarmonyPatch(typeof(Character), "SetVisible")]
		public static class DisableHide
		{
			/// <summary>
			/// Every path returns false, so the game's SetVisible never runs and this body replaces
			/// it. Hiding moves the LOD reference point to a distant position. Showing restores the
			/// original reference point.
			/// </summary>
			private static bool Prefix(ref Character __instance, bool visible)
			{
				if(__instance.m_lodGroup == null)
				{
					return false;
				}
				if(__instance.m_lodVisible == visible)
				{
					return false;
				}
				// A hide request for any character whose IsPlayer is true is dropped, so the body
				// stays drawn around the camera.
				if(__instance.IsPlayer() && !visible)
				{
					return false;
				}
				__instance.m_lodVisible = visible;
				if(__instance.m_lodVisible)
				{
					__instance.m_lodGroup.localReferencePoint = __instance.m_originalLocalRef;
					return false;
				}
				__instance.m_lodGroup.localReferencePoint = new Vector3(999999, 999999, 999999);
				return false;
			}
		}

		[HarmonyPatch(typeof(Player), "TestGhostClipping")]
		public static class TestClipping
		{
			/// <summary>
			/// Returning false means the original TestGhostClipping is always skipped.
			/// </summary>
			private static bool Prefix(ref Player __instance, ref GameObject ghost, ref float maxPenetration)
			{
				return false;
			}
		}

		//edit camera defaults
		[HarmonyPatch(typeof(GameCamera), "Awake")]
		public static class EditDefaults
		{
			/// <summary>
			/// This runs after Awake, so these are the camera's own values, which toggling back to
			/// third person restores.
			/// </summary>
			private static void Postfix(ref GameCamera __instance)
			{
				minDist = __instance.m_minDistance;
				maxDist = __instance.m_maxDistance;
				zoomSens = __instance.m_zoomSens;
			}
		}


		//this is where the magic begins
		[HarmonyPatch(typeof(GameCamera), "UpdateCamera")]
		public static class TestFPS
		{
			/// <summary>
			/// This runs after the game's UpdateCamera. In free-fly mode it returns early, so none
			/// of the first-person logic runs.
			/// </summary>
			private static void Postfix(ref GameCamera __instance, float dt)
			{
				if (__instance.m_freeFly)
				{
					__instance.UpdateFreeFly(dt);
					__instance.UpdateCameraShake(dt);
					return;
				}
				Player localPlayer = Player.m_localPlayer;
				// The toggle needs a local player, whose head it scales.
				if (localPlayer && Input.GetKeyDown(Main.toggleKey.Value))
				{
					isFirstPerson = !isFirstPerson;

					if(isFirstPerson)
					{
						//save old settings and apply first person settings
						old_Offset = __instance.m_3rdOffset;
						// Only the offsets are saved here. Distances and zoom sensitivity come
						// from the Awake capture instead.
						old_fps = __instance.m_fpsOffset;
						__instance.m_3rdOffset = Vector3.zero;
						__instance.m_fpsOffset = Vector3.zero;
						__instance.m_minDistance = 0f;
						__instance.m_maxDistance = 0f;
						// With both distances and zoom sensitivity at 0, scrolling cannot move the
						// camera.
						__instance.m_zoomSens = 0f;
						__instance.m_nearClipPlaneMax = 0.02f;
						__instance.m_nearClipPlaneMin = 0.01f;
						__instance.m_fov = Main.defaultFov.Value;

						// A zero scale collapses the head and eye meshes, so they do not block the
						// view.
						localPlayer.m_head.localScale = Vector3.zero;
						localPlayer.m_eye.localScale = Vector3.zero;
					}
					else
					{
						//revert settings and change bacc
						__instance.m_3rdOffset = old_Offset;
						__instance.m_fpsOffset = old_fps;
						__instance.m_minDistance = minDist;
						__instance.m_maxDistance = maxDist;
						__instance.m_zoomSens = zoomSens;
						// The FOV is reset to a fixed 65 rather than a saved value, so FOV key
						// changes do not carry over into third person.
						__instance.m_fov = 65f;

						localPlayer.m_head.localScale = new Vector3(1, 1, 1);
						localPlayer.m_eye.localScale = new Vector3(1, 1, 1);
					}
				}

				//fix weird fov bug
				__instance.m_camera.fieldOfView = __instance.m_fov;
				// Copying m_fov onto both cameras every frame lets FOV key presses take effect
				// immediately.
				__instance.m_skyCamera.fieldOfView = __instance.m_fov;

				if(localPlayer)
				{
					if (!Chat.instance || !Chat.instance.HasFocus())
					{
						// FOV keys and scroll zoom only work when chat has no focus and none of
						// these screens or modes is active.
						if (!Console.IsVisible() && !InventoryGui.IsVisible() && !StoreGui.IsVisible() && !Menu.IsVisible() && !Minimap.IsOpen() && !localPlayer.InCutscene() && !localPlayer.InPlaceMode())
						{
							if (isFirstPerson)
							{
								//config
								if(Input.GetKeyDown(Main.raiseFov.Value))
								{
									// Each press changes the FOV by 1, for example from the
									// default 90 to 91. The config value is not changed. If both
									// keys are pressed in the same frame, raise wins.
									__instance.m_fov += 1f;
									MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, string.Format("Changed fov to: {0}\n<size=10>Remeber to update default in config.</size>", __instance.m_fov));
								}
								else if(Input.GetKeyDown(Main.lowerFov.Value))
								{
									__instance.m_fov -= 1f;
									MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, string.Format("Changed fov to: {0}\n<size=10>Remeber to update default in config.</size>", __instance.m_fov));
								}
							}
							else
							{
								//zoom like normal
								float axis = Input.GetAxis("Mouse ScrollWheel");
								// For example, a scroll axis of 0.1 with zoomSens 10 lowers the
								// distance by 1. The result is then clamped to 0 to max, using the
								// boat maximum while steering a ship.
								__instance.m_distance -= axis * __instance.m_zoomSens;
								float maxDistance = (localPlayer.GetControlledShip() != null) ? __instance.m_maxDistanceBoat : __instance.m_maxDistance;
								__instance.m_distance = Mathf.Clamp(__instance.m_distance, 0f, maxDistance);
							}
						}
					}
					//funny death camera thing
					if(localPlayer.IsDead() && localPlayer.GetRagdoll())
					{
						Vector3 averageBodyPosition = localPlayer.GetRagdoll().GetAverageBodyPosition();
						// A dead player with a ragdoll keeps the camera's position and only turns
						// it toward the ragdoll's average body position.
						__instance.transform.LookAt(averageBodyPosition);
					}
					//position for fps
					else if(isFirstPerson)
					{
						Vector3 head = localPlayer.m_head.position;
						// The camera sits 0.15 above the head. Rotation is left as the game's
						// UpdateCamera set it.
						__instance.transform.position = new Vector3(head.x, head.y + 0.15f, head.z);
					}
					//normal position thing
					else
					{
						Vector3 pos;
						Quaternion rot;
						__instance.GetCameraPosition(dt, out pos, out rot);
						__instance.transform.position = pos;
						__instance.transform.rotation = rot;
					}
					// Shake is applied after positioning in all three branches. It is skipped when
					// there is no local player.
					__instance.UpdateCameraShake(dt);
				}
			}
		}
	}
}
