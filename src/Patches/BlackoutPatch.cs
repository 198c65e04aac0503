/*
 * When any active chaos event sets TriggerFullBlackout, a postfix on LightManager.Update starts
 * that manager's own light-off and emission-off coroutines. It then stores the current
 * EventState.RollId so they are not started again.
 */
using System.Collections;
using HarmonyLib;
using REPOChaosDirector.Core;
using UnityEngine;

namespace REPOChaosDirector.Patches
{
    // TriggerFullBlackout — полное отключение света. Запускается один раз на каждый ролл событий
    // (EventState.RollId): корутины LightManager.TurnOffLights и TurnOffEmissions не перезапускаются каждый кадр.
    [HarmonyPatch(typeof(LightManager))]
    internal static class BlackoutPatch
    {
        /// <summary>
        /// Starts at -1, so the first roll that carries a blackout event triggers.
        /// </summary>
        private static int _lastTriggeredRollId = -1;

        [HarmonyPatch("Update")]
        [HarmonyPostfix]
        private static void Update_Postfix(LightManager __instance)
        {
            // The roll ID is stored only after a blackout event is found, so in a roll without one
            // this scan repeats every frame.
            if (_lastTriggeredRollId == EventState.RollId) return;

            bool anyTriggered = false;
            foreach (ChaosEvent ev in EventState.Active)
            {
                if (ev.TriggerFullBlackout)
                {
                    anyTriggered = true;
                    break;
                }
            }
            if (!anyTriggered) return;

            _lastTriggeredRollId = EventState.RollId;

            Traverse trav = Traverse.Create(__instance);
            // Traverse calls the private method and returns its enumerator; starting it on
            // __instance ties both routines to that LightManager.
            IEnumerator lightsRoutine = (IEnumerator)trav.Method("TurnOffLights").GetValue();
            __instance.StartCoroutine(lightsRoutine);
            IEnumerator emissionsRoutine = (IEnumerator)trav.Method("TurnOffEmissions").GetValue();
            __instance.StartCoroutine(emissionsRoutine);
        }
    }
}
