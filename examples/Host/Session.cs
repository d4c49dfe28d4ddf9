/*
 * Drives the game headlessly. Start resets the world, registers the scenes, loads Boot, runs half
 * a second of frames and returns the screen as text. Do parses one typed command, acts on a
 * visible control, advances time and prints the screen again. Look and Find both go through
 * VisiblePanels, so a command can reach only what Look shows as usable. Time passes only through
 * Run, in fixed steps of 1/60 s.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace InheritHost
{
    /// <summary>The host's part: starts the world, runs frames, takes typed commands and prints the screen.</summary>
    public static class Session
    {
        public const float FrameTime = 1f / 60f;
        /// <summary>
        /// Time run after any command that changes the screen, 24 frames at 1/60 s, so its effects
        /// show before the screen is printed.
        /// </summary>
        public const float SettleSeconds = 0.4f;

        public static string Start(int? seed = null)
        {
            StandIn.Reset();
            // Seeds UnityEngine.Random, which FloorGenerator uses for its picks; with no seed the
            // random state is left as it is.
            if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
            Scenes.Register();
            SceneManager.LoadScene("Boot");
            // Half a second, 30 frames, gives the Boot scene time to start before the first screen
            // is printed.
            Run(0.5f);
            return Look();
        }

        public static void Run(float seconds)
        {
            // The frame count is rounded, so 0.4 s gives 24 frames and anything under half a frame
            // gives none, which is why Hold asks for at least one frame.
            for (int i = 0; i < Mathf.RoundToInt(seconds / FrameTime); i++)
                StandIn.Step(FrameTime);
        }

        /// <summary>One typed command, then the screen.</summary>
        public static string Do(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return Look();
            try
            {
                switch (words[0].ToLowerInvariant())
                {
                    // The remaining words are joined, so a control whose name contains spaces can
                    // be clicked by typing the name as several words.
                    case "click": Find<Button>(string.Join(" ", words.Skip(1))).onClick.Invoke(); break;
                    // A missing word raises IndexOutOfRangeException and a bad number raises
                    // FormatException; both are reported below along with the screen.
                    case "select": Find<TMP_Dropdown>(words[1]).value = int.Parse(words[2]); break;
                    case "slide": Find<Slider>(words[1]).value = Number(words[2]); break;
                    case "toggle": Find<Toggle>(words[1]).isOn = words[2] == "on"; break;
                    // Keys are joined with +, as in hold a+w 0.5. Hold and wait already run their
                    // own time, so they skip the settle step.
                    case "hold": Hold(words[1].Split('+'), Number(words[2])); return Look();
                    case "press": Hold(new[] { words[1] }, FrameTime); break;
                    case "wait": Run(Number(words[1])); return Look();
                    case "scene": SceneManager.LoadScene(words[1]); break;
                    case "look": return Look();
                    default: return $"Unknown command '{words[0]}'.\n" + Look();
                }
            }
            catch (Exception e) when (e is InvalidOperationException || e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                // Only the exception types named in the filter reach here; any other exception
                // leaves Do.
                return e.Message + "\n" + Look();
            }
            Run(SettleSeconds);
            return Look();
        }

        private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        private static void Hold(string[] keys, float seconds)
        {
            // Keys stay down for at least one frame and are then released.
            foreach (string key in keys) Keyboard.current[key].SetDown(true);
            Run(Math.Max(seconds, FrameTime));
            foreach (string key in keys) Keyboard.current[key].SetDown(false);
        }

        /// <summary>
        /// A panel counts as visible when its object is active in the hierarchy and its CanvasGroup
        /// alpha is above zero.
        /// </summary>
        private static UIPanel[] VisiblePanels() =>
            StandIn.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<UIPanel>())
                .Where(p => p != null && p.GetComponent<CanvasGroup>().alpha > 0f).ToArray();

        private static T Find<T>(string name) where T : Selectable
        {
            // Only panels whose CanvasGroup is interactable are searched, and within them only
            // interactable controls. Names match ignoring case, and the first panel in object
            // order wins.
            foreach (UIPanel panel in VisiblePanels().Where(p => p.GetComponent<CanvasGroup>().interactable))
            {
                T found = panel.GetComponentsInChildren<T>().FirstOrDefault(c => c.interactable && string.Equals(c.name, name, StringComparison.OrdinalIgnoreCase));
                if (found != null) return found;
            }
            throw new InvalidOperationException($"No {typeof(T).Name} '{name}' can be used on this screen.");
        }

        public static string Look()
        {
            StringBuilder sb = new StringBuilder();
            foreach (UIPanel panel in VisiblePanels())
            {
                bool usable = panel.GetComponent<CanvasGroup>().interactable;
                sb.AppendLine($"[{panel.GetType().Name}]");
                foreach (Component c in panel.GetComponentsInChildren<Component>())
                {
                    // A control is marked unusable when its panel is not interactable, or when it
                    // is a Selectable that is not interactable itself. Components that are not
                    // Selectables never get the mark.
                    string state = usable && (c as Selectable)?.interactable != false ? "" : " (can't use)";
                    switch (c)
                    {
                        // Empty texts are skipped, and every line after a text's first is indented
                        // beneath it.
                        case TMP_Text text when text.text.Length > 0:
                            sb.AppendLine($"  {text.name}: {text.text.Replace("\n", "\n    ")}");
                            break;
                        case Button _:
                            sb.AppendLine($"  <{c.name}>{state}");
                            break;
                        case TMP_Dropdown dropdown:
                            // The selected option is shown in brackets; with value 1 and options
                            // A, B and C this prints A | [B] | C.
                            sb.AppendLine($"  {c.name}: " + string.Join(" | ", dropdown.options.Select((o, i) => i == dropdown.value ? $"[{o.text}]" : o.text)) + state);
                            break;
                        case Slider slider:
                            sb.AppendLine($"  {c.name}: {slider.value.ToString("0.00", CultureInfo.InvariantCulture)}{state}");
                            break;
                        case Toggle toggle:
                            sb.AppendLine($"  {c.name}: {(toggle.isOn ? "on" : "off")}{state}");
                            break;
                    }
                }
            }
            sb.AppendLine("[World]");
            // Every active object with an enabled SpriteRenderer is listed with its position, the
            // z coordinate dropped.
            foreach (GameObject go in StandIn.Objects.Where(o => o.activeInHierarchy))
            {
                SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
                if (sprite != null && sprite.enabled)
                    sb.AppendLine($"  {go.name} {(Vector2)go.transform.position}");
            }
            return sb.ToString().TrimEnd();
        }
    }
}
