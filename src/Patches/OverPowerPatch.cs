/*
 * Before EnemyHealth.Hurt, multiplies the damage by the product of the active events'
 * PlayerDamageDealtMultiplier, whatever the damage source. 10 damage under 1.5 becomes 15, and
 * small hits can round to 0.
 */
using HarmonyLib;
using REPOChaosDirector.Core;
using UnityEngine;

namespace REPOChaosDirector.Patches
{
    [HarmonyPatch(typeof(EnemyHealth))]
    internal static class OverPowerPatch
    {
        [HarmonyPatch("Hurt")]
        [HarmonyPrefix]
        private static void Hurt_Prefix(ref int _damage)
        {
            if (!EventState.HasAnyEffect)
            {
                return;
            }

            float totalMult = 1f;

            foreach (ChaosEvent evt in EventState.Active)
            {
                totalMult *= evt.PlayerDamageDealtMultiplier;
            }

            if (totalMult == 1f)
            {
                return;
            }

            _damage = Mathf.RoundToInt(_damage * totalMult);
        }
    }
}
