/*
 * Shows one event title as a framed banner near the top centre of the screen using the
 * immediate-mode GUI. Announce sets the title, tier colour and a 6-second timer, Update counts the
 * timer down, and OnGUI draws while time remains, fading over the last 1.5 seconds.
 */
using REPOChaosDirector.Core;
using UnityEngine;

namespace REPOChaosDirector.UI
{
    internal class EventBannerUI : MonoBehaviour
    {
        private static EventBannerUI _instance;
        private string _title;
        private float _timer;
        private Color _tierColor = Color.white;

        private const float ShowSeconds = 6f;
        private const float FadeSeconds = 1.5f;

        private GUIStyle _titleStyle;
        private Texture2D _fillTexture;

        public static void EnsureCreated()
        {
            if (_instance != null) return;

            GameObject go = new GameObject("ChaosDirector_EventBanner");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<EventBannerUI>();
        }

        /// <summary>
        /// A new announcement overwrites the current one and restarts the timer. A null event is
        /// ignored, but the object is still created.
        /// </summary>
        public static void Announce(ChaosEvent chaosEvent)
        {
            EnsureCreated();

            if (chaosEvent == null)
                return;

            _instance._title = chaosEvent.DisplayName;
            _instance._tierColor = TierColor(chaosEvent.Tier);
            _instance._timer = ShowSeconds;
        }

        private static Color TierColor(EventTier tier)
        {
            switch (tier)
            {
                case EventTier.VeryGood: return new Color(0.30f, 0.95f, 0.35f);
                case EventTier.Good: return new Color(0.55f, 0.85f, 0.40f);
                case EventTier.Neutral: return new Color(0.75f, 0.75f, 0.75f);
                case EventTier.Bad: return new Color(0.95f, 0.55f, 0.15f);
                case EventTier.ReallyBad: return new Color(0.90f, 0.15f, 0.15f);
                case EventTier.TooMuchBad: return new Color(0.55f, 0.05f, 0.75f);
                default: return Color.white;
            }
        }

        private void Update()
        {
            // The timer stops decreasing once it reaches or passes zero, and OnGUI then draws
            // nothing.
            if (_timer > 0f)
                _timer -= Time.deltaTime;
        }

        private void OnGUI()
        {
            if (_timer <= 0f || string.IsNullOrEmpty(_title))
                return;

            if (_fillTexture == null)
                _fillTexture = Texture2D.whiteTexture;

            if (_titleStyle == null)
            {
                // Built lazily here because GUI.skin may only be used from inside OnGUI.
                _titleStyle = new GUIStyle(GUI.skin.label)
                {
                    fontSize = 26,
                    alignment = TextAnchor.MiddleCenter,
                    fontStyle = FontStyle.Bold,
                    wordWrap = false
                };
            }

            // Full opacity until the last 1.5 s, then linear: 0.75 s left gives alpha 0.5.
            float alpha = _timer < FadeSeconds ? _timer / FadeSeconds : 1f;

            Color originalColor = GUI.color;

            // Text width plus 80 of padding, clamped to 320..900.
            float titleWidth = Mathf.Clamp(_titleStyle.CalcSize(new GUIContent(_title)).x + 80f, 320f, 900f);
            float titleH = 54f;
            float borderThickness = 3f;

            float x = (Screen.width - titleWidth) / 2f;
            float y = Screen.height * 0.10f;

            GUI.color = new Color(_tierColor.r, _tierColor.g, _tierColor.b, alpha);
            // The tier-coloured rectangle is 3 larger on each side and drawn first; the dark box
            // drawn over it leaves a 3-wide coloured frame.
            GUI.DrawTexture(new Rect(x - borderThickness, y - borderThickness, titleWidth + borderThickness * 2f, titleH + borderThickness * 2f), _fillTexture);
            GUI.color = new Color(0.05f, 0.05f, 0.06f, 0.92f * alpha);
            GUI.DrawTexture(new Rect(x, y, titleWidth, titleH), _fillTexture);

            GUI.color = new Color(_tierColor.r, _tierColor.g, _tierColor.b, alpha);
            GUI.Label(new Rect(x, y, titleWidth, titleH), _title, _titleStyle);

            // Restoring GUI.color keeps other OnGUI drawing from inheriting the tint.
            GUI.color = originalColor;
        }
    }
}
