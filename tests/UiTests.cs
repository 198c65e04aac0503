/*
 * Tests for the in-game event panel and the level-start banner, driven through a simulated host.
 * Each test calls Host.NewLevel first, sets the K key or level settings, and runs one Engine.Frame
 * before reading the panel's Text or the last GUI label.
 */
using System.Linq;
using REPOChaosDirector.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace REPOChaosDirector.Tests
{
    public class UiTests
    {
        /// <summary>
        /// Single throws unless exactly one Text object is named "Text", so a duplicate panel fails
        /// every test here.
        /// </summary>
        private static Text PanelText() => Object.FindObjectsOfType<Text>().Single(t => t.gameObject.name == "Text");

        [Fact]
        public void Panel_WhileTheKeyIsHeld_ListsEventsInTierColours_ThenTheValuablesFigures()
        {
            Host.NewLevel();
            Host.SetEvents("haste", "carefully");
            Input.SetKey(KeyCode.K, true);

            Engine.Frame(0.1f);

            string[] lines = PanelText().text.Split('\n');
            // The panel counts as shown when the Text's parent object is active.
            Assert.True(PanelText().transform.parent.gameObject.activeSelf);
            Assert.StartsWith("<color=#4CF259>• ", lines[0]);
            // The 17-character prefix "<color=#4CF259>• " and the 8-character "</color>" are
            // stripped, leaving the event name, which must be one of haste's three names.
            Assert.Contains(lines[0].Substring(17, lines[0].Length - 25), new[] { "Haste", "Speed Boost", "Fast & Furious" });
            Assert.StartsWith("<color=#F28C26>• ", lines[1]);
            Assert.Equal($"<b>Durablity Valuables: {EventState.ValuableDurabilityDisplay:0.00}</b>", lines[3]);
            Assert.Equal("<b>Count Valuables: 1.00</b>", lines[4]);
            Assert.Equal($"<b>Price Valuables: {1f + Plugin.BadPricePercent.Value:0.00}</b>", lines[5]);
        }

        [Fact]
        public void Panel_IsHiddenWhileTheKeyIsUp()
        {
            Host.NewLevel();
            Input.SetKey(KeyCode.K, true);
            Engine.Frame(0.1f);

            Input.SetKey(KeyCode.K, false);
            Engine.Frame(0.1f);

            Assert.False(PanelText().transform.parent.gameObject.activeSelf);
        }

        [Fact]
        public void Panel_SaysNoActiveEvents_WhenNoneIsActive()
        {
            Host.NewLevel();
            Input.SetKey(KeyCode.K, true);

            Engine.Frame(0.1f);

            Assert.StartsWith("<color=#BFBFBF>Нет активных событий</color>\n", PanelText().text);
        }

        [Fact]
        public void Banner_AfterTheLevelStart_DrawsTheRolledEventsTitleInItsTierColour()
        {
            Host.NewLevel();
            Host.Settings(1, 1, reallyBad: 1f);
            Host.StartLevel();

            Engine.Frame(0.1f);

            Assert.Equal(EventState.Active.Single().DisplayName, GUI.lastLabelText);
            // The colours are compared as a tuple, so each channel must match exactly.
            Assert.Equal((0.90f, 0.15f, 0.15f, 1f), (GUI.lastLabelColor.r, GUI.lastLabelColor.g, GUI.lastLabelColor.b, GUI.lastLabelColor.a));
        }
    }
}
