using HarmonyLib;
using REPOChaosDirector.Core;
using UnityEngine;

namespace REPOChaosDirector.Patches
{
    // Запоминаем энергию до PlayerController.Update и после него усиливаем прирост за кадр
    // комбинированным множителем EnergyRegenMultiplier.
    [HarmonyPatch(typeof(PlayerController))]
    internal static class EnergyRegenPatch
    {
        [HarmonyPatch("Update")]
        [HarmonyPrefix]
        private static void Update_Prefix(PlayerController __instance, out float __state)
        {
            // __state carries the energy from before Update into the postfix.
            __state = __instance.EnergyCurrent;
        }

        [HarmonyPatch("Update")]
        [HarmonyPostfix]
        private static void Update_Postfix(PlayerController __instance, float __state)
        {
            if (!EventState.HasAnyEffect) return;
            float amount = 1f;
            foreach (ChaosEvent ev in EventState.Active) amount *= ev.EnergyRegenMultiplier;
            if (amount == 1f) return;

            // Только если энергия за кадр выросла: добавляем прирост * (множитель - 1),
            // но не выше EnergyStart.
            float drain = __instance.EnergyCurrent - __state;
            // Frames where energy fell or stayed the same are left as they are.
            if (drain <= 0f) return;

            // A gain of 2 with a multiplier of 1.5 adds 1, for a total gain of 3. A multiplier
            // below 1 takes back part of the gain. The result never exceeds EnergyStart.
            float desiredDrain = drain * (amount - 1f);
            __instance.EnergyCurrent = Mathf.Min(__instance.EnergyCurrent + desiredDrain, __instance.EnergyStart);
        }
    }
}
