/*
 * Before each EnemyNavMeshAgent runs Awake, the NavMeshAgent on the same object has its speed and
 * acceleration multiplied by the product of all active events' EnemySpeedMultiplier values.
 */
using HarmonyLib;
using REPOChaosDirector.Core;
using UnityEngine;
using UnityEngine.AI;

namespace REPOChaosDirector.Patches
{
    // Prefix на EnemyNavMeshAgent.Awake: масштабируем скорость и ускорение NavMeshAgent врага.
    [HarmonyPatch(typeof(EnemyNavMeshAgent))]
    internal static class EnemySpeedPatch
    {
        [HarmonyPatch("Awake")]
        [HarmonyPrefix]
        private static void Awake_Prefix(EnemyNavMeshAgent __instance)
        {
            if (!EventState.HasAnyEffect) return;
            float mult = 1f;
            foreach (ChaosEvent ev in EventState.Active) mult *= ev.EnemySpeedMultiplier;
            if (mult == 1f) return;

            NavMeshAgent agent = __instance.GetComponent<NavMeshAgent>();
            // Objects without a NavMeshAgent are left alone.
            if (agent == null) return;
            // Both values get the same factor: 0.5 turns speed 4 into 2 and acceleration 8 into 4.
            agent.speed *= mult;
            agent.acceleration *= mult;
        }
    }
}
