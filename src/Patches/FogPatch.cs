/*
 * After every EnvironmentDirector Update, while any active event sets TriggerFog, overwrites its
 * new-fog targets so fog starts at 1 unit and ends at 10 in a grey tint. Without such an event,
 * the fields are left alone.
 */
using HarmonyLib;
using REPOChaosDirector.Core;
using UnityEngine;

namespace REPOChaosDirector.Patches
{
    [HarmonyPatch(typeof(EnvironmentDirector))]
    internal static class FogPatch
    {
        [HarmonyPatch("Update")]
        [HarmonyPostfix]
        private static void Update_Postfix(EnvironmentDirector __instance)
        {
            bool anyFog = false;

            foreach (ChaosEvent evt in EventState.Active)
            {
                if (evt.TriggerFog)
                {
                    anyFog = true;
                    break;
                }
            }

            if (!anyFog)
            {
                return;
            }

            Traverse t = Traverse.Create(__instance);

            t.Field("FogStartDistanceNew").SetValue(1f);
            t.Field("FogEndDistanceNew").SetValue(10f);
            t.Field("FogColorNew").SetValue(new Color(0.55f, 0.55f, 0.58f));
        }
    }
}
