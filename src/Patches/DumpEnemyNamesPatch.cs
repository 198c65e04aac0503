/*
 * After EnemyDirector.AmountSetup runs, logs the names of every non-null entry in its three
 * difficulty enemy lists, read by field name through Traverse, once per process and only when the
 * DumpEnemyNames setting is on.
 */
using HarmonyLib;
using UnityEngine;

namespace REPOChaosDirector.Patches
{
    [HarmonyPatch(typeof(EnemyDirector))]
    internal static class DumpEnemyNamesPatch
    {
        /// <summary>
        /// Static, so the dump happens once for the whole process, not once per director instance.
        /// </summary>
        private static bool _dumped;

        [HarmonyPatch("AmountSetup")]
        [HarmonyPostfix]
        static void AmountSetup_Postfix(EnemyDirector __instance)
        {
            if (_dumped || !Plugin.DumpEnemyNames.Value) return;
            // Set before reading, so lists that come back null are not retried on later calls.
            _dumped = true;

            Traverse tv = Traverse.Create(__instance);
            DumpList("enemiesDifficulty1", tv.Field("enemiesDifficulty1").GetValue<System.Collections.Generic.List<EnemySetup>>());
            DumpList("enemiesDifficulty2", tv.Field("enemiesDifficulty2").GetValue<System.Collections.Generic.List<EnemySetup>>());
            DumpList("enemiesDifficulty3", tv.Field("enemiesDifficulty3").GetValue<System.Collections.Generic.List<EnemySetup>>());

            void DumpList(string label, System.Collections.Generic.List<EnemySetup> list)
            {
                if (list == null) return;
                Plugin.Log.LogInfo($"[ChaosDirector][DumpEnemyNames] === {label} ({list.Count}) ===");
                // Null entries are skipped here but still counted in the header total.
                foreach (EnemySetup e in list)
                    if (e != null) Plugin.Log.LogInfo($"[ChaosDirector][DumpEnemyNames] {e.name}");
            }
        }
    }
}
