/*
 * Turns one text command at a time into input for the running game, or into a text report of what
 * the game shows. Execute splits a line into at most three words, checks the word count and parses
 * any numbers, then dispatches. Touch, drag and release move one simulated finger, kept in the
 * touching and finger fields; each step is fed to EngineHost and followed by a frame. Click,
 * toggle, choose and type look a UI control up by name across the scene's roots and act on it
 * directly. Wait runs the engine for a number of seconds, and screen builds the report. Any line
 * that fails its checks gets Usage back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using ObroVik;
using RenvoBex;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// A player's input, one command a line, and what the screen shows.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Execute returns this for an unknown first word, a wrong word count or a number that does
        /// not parse, so every malformed line gets the same help text.
        /// </summary>
        public const string Usage = "usage: touch X Y | drag X Y | release | key space | click NAME | toggle NAME | choose NAME N | type NAME TEXT | wait SECONDS | screen";

        /// <summary>
        /// Holds the roots, managers and objects that Find and Screen read. It is set once in the
        /// constructor.
        /// </summary>
        readonly Scene scene;
        /// <summary>
        /// Drag only works while touching is true. Touch sets both fields, Drag moves finger, and
        /// Release clears touching but leaves finger at the last point.
        /// </summary>
        bool touching;
        Vector3 finger;

        public Commands(Scene scene)
        {
            this.scene = scene;
        }

        /// <summary>
        /// Runs one command and returns what it prints (game messages go to the console as they happen).
        /// </summary>
        public string Execute(string line)
        {
            // A split limit of three keeps everything after the second word in one piece. So "type
            // Name hello world" gives w = {type, Name, "hello world"}, and text with spaces
            // reaches Type intact. It also means "touch 1 2 3" gives w[2] = "2 3", which fails Num
            // and ends at Usage.
            string[] w = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # return the empty string, so a script can carry
            // notes without output.
            if (w.Length == 0 || w[0].StartsWith("#"))
                return string.Empty;
            float x, y;
            switch (w[0])
            {
                case "touch":
                    if (w.Length == 3 && Num(w[1], out x) && Num(w[2], out y))
                        return Touch(x, y);
                    break;
                case "drag":
                    if (w.Length == 3 && Num(w[1], out x) && Num(w[2], out y))
                        return Drag(x, y);
                    break;
                case "release":
                    if (w.Length == 1)
                        return Release();
                    break;
                case "key":
                    KeyCode key;
                    // The parse ignores case, so "key space" maps to KeyCode.Space. KeyCode.None
                    // is refused explicitly.
                    if (w.Length == 2 && Enum.TryParse(w[1], true, out key) && key != KeyCode.None)
                        return Key(key);
                    break;
                case "click":
                    if (w.Length == 2)
                        return Click(w[1]);
                    break;
                case "toggle":
                    if (w.Length == 2)
                        return FlipToggle(w[1]);
                    break;
                case "choose":
                    int n;
                    // N is only parsed here. Choose checks it against the drop list's option
                    // count.
                    if (w.Length == 3 && int.TryParse(w[2], out n))
                        return Choose(w[1], n);
                    break;
                case "type":
                    // Only the field name is required. With no third word the field is set to the
                    // empty string.
                    if (w.Length >= 2)
                        return Type(w[1], w.Length == 3 ? w[2] : string.Empty);
                    break;
                case "wait":
                    // Negative or unparsable seconds fall through to Usage. Zero is accepted.
                    if (w.Length == 2 && Num(w[1], out x) && x >= 0)
                    {
                        EngineHost.Run(x);
                        return string.Empty;
                    }
                    break;
                case "screen":
                    if (w.Length == 1)
                        return Screen();
                    break;
            }
            // Reached when a known word had the wrong shape, and when the first word matched no
            // case.
            return Usage;
        }

        static bool Num(string s, out float v)
        {
            // The invariant culture makes "0.5" mean one half whatever the machine's locale.
            // NumberStyles.Float allows a sign, a decimal point and an exponent.
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
        }

        // ---- input: world points become screen touches, each applied in a frame ----

        Vector2 ScreenPoint(Vector3 world)
        {
            // Maps a world point to a screen point through the tagged main camera. Converting to
            // Vector2 drops the depth.
            return Camera.main.WorldToScreenPoint(world);
        }

        string Touch(float x, float y)
        {
            // A second touch while a finger is down first lifts the old finger with an Ended
            // phase, so two Began phases are never fed back to back.
            if (touching)
                Release();
            finger = new Vector3(x, y, 0);
            touching = true;
            // Each phase is fed and then one frame is run, so the game handles it before the next
            // command is read.
            EngineHost.FeedTouch(TouchPhase.Began, ScreenPoint(finger));
            EngineHost.Frame();
            return "finger down at " + Point(finger);
        }

        // The finger slides there in short steps, one a frame, so the spinner sweeps the way between.
        string Drag(float x, float y)
        {
            if (!touching)
                return "no finger down: touch X Y first";
            Vector3 target = new Vector3(x, y, 0);
            Vector3 from = finger;
            // The step count is the distance divided by 0.2 world units, rounded up, with a
            // minimum of one. From (0,0) to (1,0) that is 5 steps. To (0.05,0) it is 1 step. A
            // drag to the current point still sends one Moved phase.
            int steps = Math.Max(1, (int)Math.Ceiling((target - from).magnitude / 0.2f));
            for (int i = 1; i <= steps; i++)
            {
                // Each step interpolates from the saved start by i/steps instead of adding
                // increments, so the last step lands exactly on the target.
                finger = from + (target - from) * ((float)i / steps);
                EngineHost.FeedTouch(TouchPhase.Moved, ScreenPoint(finger));
                EngineHost.Frame();
            }
            return "finger at " + Point(finger);
        }

        string Release()
        {
            if (!touching)
                return "no finger down";
            // touching is cleared first. finger is left unchanged, so the Ended phase and the
            // message both use the last point.
            touching = false;
            EngineHost.FeedTouch(TouchPhase.Ended, ScreenPoint(finger));
            EngineHost.Frame();
            return "finger up at " + Point(finger);
        }

        string Key(KeyCode key)
        {
            EngineHost.FeedKey(key);
            EngineHost.Frame();
            EngineHost.Frame();
            return "pressed " + key;
        }

        // ---- UI controls, by NAME, PARENT/CHILD, or the name of the row that holds the control ----

        T Find<T>(string name) where T : Component
        {
            // Keeps the first inactive match so Unusable can say "not shown" rather than "no such
            // control". It is returned only when no active match exists, and it stays null when
            // nothing matches at all.
            T hidden = null;
            foreach (GameObject root in scene.roots)
            {
                // Passing true includes inactive objects. Roots are searched in the order they
                // were built.
                foreach (T c in root.GetComponentsInChildren<T>(true))
                {
                    Transform t = c.transform, p = t.parent;
                    // A control matches by its own name, by "Parent/Child", or by its parent's
                    // name alone. For the Plus button under row PlusMinusPanelmaxHealth, all three
                    // of "Plus", "PlusMinusPanelmaxHealth/Plus" and "PlusMinusPanelmaxHealth"
                    // match.
                    bool match = t.name == name || (p != null && (p.name + "/" + t.name == name || p.name == name));
                    if (!match)
                        continue;
                    if (c.gameObject.activeInHierarchy)
                        return c;
                    hidden = hidden ?? c;
                }
            }
            return hidden;
        }

        static string Unusable(Component c, string kind, string name)
        {
            // Returns null when the control can be used, otherwise the message to print. Checks
            // run in order: missing, then not shown, then disabled.
            if (c == null)
                return "no " + kind + " named " + name;
            if (!c.gameObject.activeInHierarchy)
                return name + " is not shown";
            // The cast assumes every caller passes a Behaviour-derived component, as the four UI
            // control types here are.
            if (!((Behaviour)c).enabled)
                return name + " is disabled";
            return null;
        }

        string Click(string name)
        {
            Button b = Find<Button>(name);
            string no = Unusable(b, "button", name);
            if (no != null)
                return no;
            b.Press();
            return "clicked " + name;
        }

        string FlipToggle(string name)
        {
            Toggle t = Find<Toggle>(name);
            string no = Unusable(t, "toggle", name);
            if (no != null)
                return no;
            // In Unity UI, setting isOn raises onValueChanged, so listeners added by Scene's Tog
            // run as if the player had tapped the toggle.
            t.isOn = !t.isOn;
            return name + " is " + (t.isOn ? "on" : "off");
        }

        string Choose(string name, int n)
        {
            Dropdown d = Find<Dropdown>(name);
            string no = Unusable(d, "drop list", name);
            if (no != null)
                return no;
            // With 4 options, only 0 to 3 pass, and a failing N reports "0..3".
            if (n < 0 || n >= d.options.Count)
                return name + " has options 0.." + (d.options.Count - 1);
            // Unity's Dropdown raises onValueChanged only when the value actually changes.
            // Choosing the option already selected therefore notifies nothing.
            d.value = n;
            return name + " chose " + d.options[d.value].text;
        }

        string Type(string name, string text)
        {
            InputField f = Find<InputField>(name);
            string no = Unusable(f, "input field", name);
            if (no != null)
                return no;
            // Assigning text does not end an edit. onEndEdit is invoked by hand with the same text
            // so listeners see a finished entry.
            f.text = text;
            f.onEndEdit.Invoke(text);
            return name + " now reads " + f.text;
        }

        // ---- the screen ----

        static string Point(Vector3 v)
        {
            // Two decimals in the invariant culture: (1.234, -0.5) prints "(1.23, -0.50)".
            return "(" + v.x.ToString("0.00", CultureInfo.InvariantCulture) + ", " + v.y.ToString("0.00", CultureInfo.InvariantCulture) + ")";
        }

        static string Number(float v)
        {
            // Up to two decimals with trailing zeros dropped: 1.5 gives "1.5", 2.0 gives "2",
            // 0.126 gives "0.13".
            return v.ToString("0.##", CultureInfo.InvariantCulture);
        }

        static string Name(GameObject go)
        {
            // Unity appends "(Clone)" to instantiated copies. Removing it shows a spawned enemy or
            // effect under its prefab's name.
            return go.name.Replace("(Clone)", string.Empty);
        }

        string Screen()
        {
            // Each section ends with AppendLine. The final TrimEnd drops the last line break.
            var s = new StringBuilder();
            TTDataHolder data = scene.data;
            PlayerState player = scene.player;
            s.Append("state ").Append(scene.flow.state).Append(" | score ").Append(scene.score.Score)
                .Append(" | previous ").Append(scene.score.PreviousScore).Append(" | coins ").Append(TTBehaviour.Coins)
                .Append(" | health ").Append(Number(player.Health)).Append('/').Append(Number(data.currentGeneralData.maxHealth))
                .Append(" | level ").Append(Level()).Append(" | time scale ").Append(Number(Time.timeScale)).AppendLine();

            // The animator may be null; the model and spin blend then print "none" and "-".
            Animator spin = scene.spinner.GetComponent<SpinAbility>().spinAnimator;
            s.Append("spinner ").Append(Point(scene.spinner.transform.position)).Append(" | model ")
                .Append(spin == null ? "none" : Name(spin.gameObject)).Append(" | spin blend ")
                .Append(spin == null ? "-" : Number(spin.GetFloat("Speed"))).Append(" | magnet size ")
                .Append(Number(scene.magnet.transform.localScale.x)).Append(" | dial ").Append(Number(scene.speedMeter.currentAngle))
                .Append(" deg, flash ").Append(Number(scene.speedMeter.bg.color.a)).AppendLine();

            TTSkinsManager skins = scene.skins;
            s.Append("skin selected ").Append(skins.selectedSkinData == null ? "none" : skins.selectedSkinData.skinName)
                .Append(" | shown in menu ").Append(skins.displayedSkinData == null ? "none" : skins.displayedSkinData.skinName)
                .AppendLine();

            var boosts = new List<string>();
            if (player.isMagnetBoostActive)
                boosts.Add("magnet");
            if (player.isExtraLifeBoostActive)
                boosts.Add("extra life");
            if (player.isDoubleCoinBoostActive)
                boosts.Add("double coins");
            s.Append("boosts: ").Append(boosts.Count == 0 ? "none" : string.Join(", ", boosts)).AppendLine();

            var list = new List<string>();
            foreach (GameObject e in scene.enemyManager.activeEnemies)
            {
                if (e == null)
                    continue;
                Transform body = e.transform.Find("EnemyObject");
                // An enemy is "dying" when its collide behaviour says so. Otherwise it is "out"
                // when its EnemyObject child is active, and "shadow" when it is not. Scene builds
                // each enemy with that body inactive.
                string state = e.GetComponent<EnemyCollideBehaviour>().dying ? "dying" : body.gameObject.activeSelf ? "out" : "shadow";
                Transform shield = body.Find("Shield");
                if (shield != null && shield.gameObject.activeInHierarchy)
                    state += ", shield up";
                list.Add(Name(e) + " " + Point(e.transform.position) + " " + state);
            }
            s.Append("enemies: ").Append(list.Count == 0 ? "none" : string.Join("; ", list)).AppendLine();

            list.Clear();
            // FindObjectsOfType returns only active objects. An effect that has switched itself
            // off therefore drops out of the list.
            foreach (ThrownSpearBehaviour t in UnityEngine.Object.FindObjectsOfType<ThrownSpearBehaviour>())
                list.Add("spear " + Point(t.transform.position));
            foreach (ThrownBombBehaviour t in UnityEngine.Object.FindObjectsOfType<ThrownBombBehaviour>())
                list.Add("bomb " + Point(t.transform.position));
            foreach (ExplosionBehaviour t in UnityEngine.Object.FindObjectsOfType<ExplosionBehaviour>())
                list.Add("explosion " + Point(t.transform.position));
            foreach (ParticleEffect t in UnityEngine.Object.FindObjectsOfType<ParticleEffect>())
            {
                // Explosions also carry a ParticleEffect. They are skipped here because the loop
                // above has already listed them.
                if (t.GetComponent<ExplosionBehaviour>() == null)
                    list.Add(Name(t.gameObject) + " " + Point(t.transform.position));
            }
            s.Append("shots and effects: ").Append(list.Count == 0 ? "none" : string.Join("; ", list)).AppendLine();

            list.Clear();
            foreach (RewardHolder r in UnityEngine.Object.FindObjectsOfType<RewardHolder>())
            {
                string state = r.IsCollectible() ? "lying" : "not collectible";
                // rewardImage being inactive is reported as blinked off, while the reward itself
                // can still be lying.
                if (!r.rewardImage.activeSelf)
                    state += ", blinked off";
                list.Add(Name(r.gameObject) + " " + r.value + " " + Point(r.transform.position) + " " + state);
            }
            s.Append("rewards: ").Append(list.Count == 0 ? "none" : string.Join("; ", list)).AppendLine();

            list.Clear();
            // Iterating a Transform walks its direct children. Only names starting with BG are
            // kept, which leaves out the Left, Right, Up and Down anchors Scene adds.
            foreach (Transform t in scene.background.transform)
            {
                if (t.name.StartsWith("BG"))
                    list.Add(Name(t.gameObject) + " " + Point(t.position));
            }
            s.Append("background: ").Append(string.Join("; ", list)).Append(" | tween test ").Append(Name(scene.sphere1))
                .Append(' ').Append(Point(scene.sphere1.transform.position)).Append(" turned ")
                .Append(Number(scene.sphere1.transform.eulerAngles.z)).AppendLine();

            GsdkSupport gsdk = scene.gsdk;
            // bannersAds is cast to its concrete banner class to read its shown flag.
            s.Append("signed in ").Append(gsdk.socialService.IsAuthenticated ? "yes" : "no").Append(" | banner ")
                .Append(((TabTale.Publishing.BannerAds)gsdk.bannersAds).shown ? "shown" : "hidden").Append(" | last URL ")
                .Append(Application.lastOpenedUrl ?? "none").AppendLine();

            list.Clear();
            var buttons = new List<Button>();
            var toggles = new List<string>();
            // Without the includeInactive argument, GetComponentsInChildren skips inactive
            // objects, so these lists hold only what is on screen.
            foreach (GameObject root in scene.roots)
            {
                foreach (Text t in root.GetComponentsInChildren<Text>())
                    list.Add(Path(t.transform) + ": " + t.text);
                foreach (InputField f in root.GetComponentsInChildren<InputField>())
                    list.Add(Path(f.transform) + ": [" + f.text + "]");
                buttons.AddRange(root.GetComponentsInChildren<Button>());
                foreach (Toggle t in root.GetComponentsInChildren<Toggle>())
                    toggles.Add(Path(t.transform) + (t.isOn ? " on" : " off"));
                foreach (Dropdown d in root.GetComponentsInChildren<Dropdown>())
                    toggles.Add(Path(d.transform) + " = " + d.options[d.value].text);
            }
            // A name that two buttons share is shown with its parent, the way click takes it.
            s.Append("buttons: ").Append(string.Join(", ", buttons.ConvertAll(b =>
                (buttons.FindAll(o => o.name == b.name).Count > 1 ? Path(b.transform) : b.name) + (b.enabled ? "" : " (disabled)")))).AppendLine();
            // The switches line is omitted when no toggle or drop list is active. The buttons line
            // is always written, even when empty.
            if (toggles.Count > 0)
                s.Append("switches: ").Append(string.Join(", ", toggles)).AppendLine();
            // Texts and input fields come last, one per indented line.
            foreach (string t in list)
                s.Append("  ").Append(t).AppendLine();
            return s.ToString().TrimEnd();
        }

        static string Path(Transform t)
        {
            // Uses the same "Parent/Child" form that Find accepts.
            return t.parent == null ? t.name : t.parent.name + "/" + t.name;
        }

        string Level()
        {
            ScriptableLevel level = scene.data.currentLevel;
            List<ScriptableLevel> levels = scene.data.levelsData.levels;
            // "final" when the current level is the level manager's finalLevel, otherwise its
            // 1-based position: the second of two levels shows "2 of 2". A level not in the list
            // has IndexOf -1 and shows "0 of N".
            string which = level == scene.levelManager.finalLevel ? "final" : (levels.IndexOf(level) + 1) + " of " + levels.Count;
            // A null level shows a pass score of 0.
            return which + " (pass at " + (level == null ? 0 : level.scoreToPass) + ")";
        }
    }
}
