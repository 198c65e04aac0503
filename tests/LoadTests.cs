/*
 * Checks plug-in loading as a whole. It reads the log of the single Host.Load and the config file
 * it writes, checks that the panel object exists, and checks that every Harmony patch class had
 * each of its patch methods applied under the plug-in's GUID.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using HarmonyLib;
using REPOChaosDirector.UI;
using UnityEngine;
using Xunit;

namespace REPOChaosDirector.Tests
{
    public class LoadTests
    {
        [Fact]
        public void Load_BindsEverySetting_CreatesPanel_AppliesEveryPatchClass()
        {
            string log = Host.Load();

            Assert.Contains($"v{Plugin.PluginVersion} loaded.", log);
            Assert.DoesNotContain("Error", log);

            string[] lines = File.ReadAllLines(Path.Combine("BepInEx", "config", Plugin.PluginGuid + ".cfg"));
            // Counts Plugin's public ConfigEntry<> fields by reflection and expects one "key =
            // value" line for each in the config file, so an entry that is declared but not bound,
            // or bound but not declared, changes the count.
            int settings = typeof(Plugin).GetFields().Count(f => f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(ConfigEntry<>));
            Assert.Equal(settings, lines.Count(l => l.Contains(" = ")));
            Assert.Contains("[Debug]", lines);
            Assert.Contains("DumpEnemyNames = False", lines);

            Assert.NotNull(Object.FindObjectOfType<ChaosPanelUI>());

            var patchClasses = typeof(Plugin).Assembly.GetTypes().Where(t => t.GetCustomAttribute<HarmonyPatch>() != null).ToList();
            // The fixed count of 19 means any patch class added or removed also changes this
            // test's result.
            Assert.Equal(19, patchClasses.Count);
            foreach (System.Type patchClass in patchClasses)
            {
                System.Type target = patchClass.GetCustomAttribute<HarmonyPatch>().info.declaringType;
                foreach (MethodInfo patch in AccessTools.GetDeclaredMethods(patchClass).Where(m => m.GetCustomAttribute<HarmonyPatch>() != null))
                {
                    // Resolves the method named in each method-level HarmonyPatch attribute on the
                    // class-level target type; one of its prefixes or postfixes must be this very
                    // method, owned by PluginGuid.
                    HarmonyLib.Patches info = Harmony.GetPatchInfo(AccessTools.Method(target, patch.GetCustomAttribute<HarmonyPatch>().info.methodName));
                    Assert.Contains(info.Prefixes.Concat(info.Postfixes), p => p.PatchMethod == patch && p.owner == Plugin.PluginGuid);
                }
            }
        }
    }
}
