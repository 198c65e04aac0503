/*
 * Builds a persistent screen-space overlay once: a small labelled box in the top-right corner and,
 * beneath it, a hidden panel listing the active chaos events in tier colours plus three valuable
 * multipliers. Each frame the panel is shown only while the configured key is held. While it is
 * shown, the text is rebuilt only when EventState.Active refers to a different list than the last
 * render.
 */
using System.Collections.Generic;
using System.Text;
using REPOChaosDirector.Core;
using UnityEngine;
using UnityEngine.UI;

namespace REPOChaosDirector.UI
{
    internal class ChaosPanelUI : MonoBehaviour
    {
        /// <summary>
        /// Single instance guarded by EnsureCreated; static so repeat calls find it.
        /// </summary>
        private static ChaosPanelUI _instance;
        private GameObject _panelGO;
        private Text _panelText;
        /// <summary>
        /// The list last rendered, compared by identity, not by contents.
        /// </summary>
        private List<ChaosEvent> _lastRenderedEvents;

        private const float PanelWidth = 360f;
        private const float PanelHeight = 400f;

        public static void EnsureCreated()
        {
            if (_instance != null) return;

            GameObject go = new GameObject("ChaosDirector_Panel");
            // DontDestroyOnLoad keeps the overlay alive across scene loads. AddComponent runs
            // Awake at once, which builds the whole hierarchy.
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<ChaosPanelUI>();
        }

        private static Font GetFont()
        {
            Font font = Resources.GetBuiltinResource<Font>("Arial.ttf");
            if (font == null)
                font = Font.CreateDynamicFontFromOSFont("Arial", 14);
            return font;
        }

        /// <summary>
        /// Returns the code inserted into the rich-text &lt;color=#...&gt; tag; any tier outside
        /// the six cases gets the default.
        /// </summary>
        private static string TierHex(EventTier tier)
        {
            switch (tier)
            {
                case EventTier.VeryGood: return "4CF259";
                case EventTier.Good: return "8CD966";
                case EventTier.Neutral: return "BFBFBF";
                case EventTier.Bad: return "F28C26";
                case EventTier.ReallyBad: return "E62626";
                case EventTier.TooMuchBad: return "8C0DBF";
                default: return "FFFFFF";
            }
        }

        private void Awake()
        {
            Canvas canvas = gameObject.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            // The highest short sort order combined with overrideSorting puts this canvas above
            // overlay canvases of lower order.
            canvas.sortingOrder = short.MaxValue;
            canvas.sortingLayerID = 0;
            canvas.overrideSorting = true;

            CanvasScaler scaler = gameObject.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            // Sizes and offsets below are in units of a 1920x1080 reference and scale with the
            // real screen.
            scaler.referenceResolution = new Vector2(1920f, 1080f);

            gameObject.AddComponent<GraphicRaycaster>();

            Font font = GetFont();

            GameObject iconGO = new GameObject("Icon");
            iconGO.transform.SetParent(transform, false);
            RectTransform iconRect = iconGO.AddComponent<RectTransform>();
            iconRect.anchorMin = new Vector2(1f, 1f);
            iconRect.anchorMax = new Vector2(1f, 1f);
            iconRect.pivot = new Vector2(1f, 1f);
            // The 40x40 box sits 16 units in from the top-right corner.
            iconRect.anchoredPosition = new Vector2(-16f, -16f);
            iconRect.sizeDelta = new Vector2(40f, 40f);
            Image iconBg = iconGO.AddComponent<Image>();
            iconBg.color = new Color(0.1f, 0.1f, 0.12f, 0.9f);

            GameObject iconTextGO = new GameObject("IconText");
            iconTextGO.transform.SetParent(iconGO.transform, false);
            RectTransform iconTextRect = iconTextGO.AddComponent<RectTransform>();
            iconTextRect.anchorMin = Vector2.zero;
            iconTextRect.anchorMax = Vector2.one;
            iconTextRect.offsetMin = Vector2.zero;
            iconTextRect.offsetMax = Vector2.zero;
            Text iconText = iconTextGO.AddComponent<Text>();
            iconText.font = font;
            iconText.fontSize = 20;
            iconText.fontStyle = FontStyle.Bold;
            iconText.alignment = TextAnchor.MiddleCenter;
            iconText.color = Color.white;
            iconText.text = "K";

            _panelGO = new GameObject("Panel");
            _panelGO.transform.SetParent(transform, false);
            RectTransform panelRect = _panelGO.AddComponent<RectTransform>();
            panelRect.anchorMin = new Vector2(1f, 1f);
            panelRect.anchorMax = new Vector2(1f, 1f);
            panelRect.pivot = new Vector2(1f, 1f);
            // An offset of -60 places the panel under the icon box, whose bottom edge is at 16 +
            // 40 = 56.
            panelRect.anchoredPosition = new Vector2(-16f, -60f);
            panelRect.sizeDelta = new Vector2(PanelWidth, PanelHeight);

            Image panelBg = _panelGO.AddComponent<Image>();
            panelBg.color = new Color(0.08f, 0.08f, 0.1f, 0.95f);

            GameObject textGO = new GameObject("Text");
            textGO.transform.SetParent(_panelGO.transform, false);
            RectTransform textRect = textGO.AddComponent<RectTransform>();
            textRect.anchorMin = new Vector2(0f, 1f);
            textRect.anchorMax = new Vector2(1f, 1f);
            textRect.pivot = new Vector2(0f, 1f);
            textRect.anchoredPosition = new Vector2(10f, -8f);
            // With anchors stretched across the panel and the pivot at the left, the offsets come
            // to 10 on the left and -10 on the right. That gives a 340-wide text area that starts
            // 8 below the top and is 380 tall.
            textRect.sizeDelta = new Vector2(-20f, PanelHeight - 20f);

            _panelText = textGO.AddComponent<Text>();
            _panelText.font = font;
            _panelText.fontSize = 15;
            _panelText.alignment = TextAnchor.UpperLeft;
            _panelText.color = Color.white;
            _panelText.supportRichText = true;
            _panelText.horizontalOverflow = HorizontalWrapMode.Wrap;
            // Vertical overflow lets a long event list draw past the panel's bottom instead of
            // being cut off.
            _panelText.verticalOverflow = VerticalWrapMode.Overflow;
            _panelText.text = "";

            // Hidden until Update sees the key held.
            _panelGO.SetActive(false);
        }

        private bool IsHeld()
        {
            return Input.GetKey(Plugin.PanelKey.Value);
        }

        private void Update()
        {
            bool show = IsHeld();

            // SetActive is called only when the state actually changes.
            if (_panelGO != null && _panelGO.activeSelf != show)
                _panelGO.SetActive(show);

            if (show)
                RefreshTextIfNeeded();
        }

        private void RefreshTextIfNeeded()
        {
            List<ChaosEvent> current = EventState.Active;
            // Rebuilds only when the list object changes. Edits inside the same list, or changes
            // to the multipliers alone, do not refresh the text until a different list is
            // assigned.
            if (ReferenceEquals(current, _lastRenderedEvents)) return;
            _lastRenderedEvents = current;

            StringBuilder sb = new StringBuilder();
            // An empty list shows a single notice instead of bullets.
            if (current.Count == 0)
            {
                sb.Append("<color=#BFBFBF>Нет активных событий</color>\n");
            }
            else
            {
                foreach (ChaosEvent ev in current)
                    sb.Append("<color=#").Append(TierHex(ev.Tier)).Append(">• ").Append(ev.PickDisplayName()).Append("</color>\n");
            }

            sb.Append("\n");

            // Values are formatted to two decimals, so 1.2 shows as 1.20.
            sb.Append("<b>Durablity Valuables: ").Append(EventState.ValuableDurabilityDisplay.ToString("0.00")).Append("</b>\n");
            sb.Append("<b>Count Valuables: ").Append(EventState.ValuableCountMultiplier.ToString("0.00")).Append("</b>\n");
            sb.Append("<b>Price Valuables: ").Append(EventState.ValuablePriceMultiplier.ToString("0.00")).Append("</b>");

            _panelText.text = sb.ToString();
        }
    }
}
