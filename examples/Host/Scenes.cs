/*
 * Builds each scene in code when it is loaded. Register maps four scene names to builder methods.
 * Each builder creates its roots inactive, adds components and sets their serialized fields, then
 * activates them, so the components start with their fields already in place. BuildBoot also
 * builds the Content and every UI panel, and Wire fills each panel's empty serialized UI fields
 * with named child objects. Game and UITest therefore depend on Boot having run first to set
 * Content.Current. Label turns field names into those child names, which are the names Session's
 * commands look up.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static InheritHost.Fields;

namespace InheritHost
{
    /// <summary>
    /// The scenes, built in code as Unity's scene files would hold them: each root built inactive,
    /// its serialized fields set, then activated.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Each type becomes one child of the Boot root, named after the type, in this order.
        /// </summary>
        private static readonly Type[] Panels =
        {
            typeof(MainMenuUI), typeof(MetaTreeUI), typeof(SettingsUI), typeof(InitialCompileUI), typeof(InGameHUD),
            typeof(PauseUI), typeof(CodeEditorUI), typeof(DeathUI), typeof(VictoryUI), typeof(TransitionUI),
            typeof(LootPopupUI), typeof(TooltipUI)
        };

        public static void Register()
        {
            StandIn.RegisterScene("Boot", BuildBoot);
            // MainMenu gets only a scene context object and no other roots.
            StandIn.RegisterScene("MainMenu", () => Context(SceneType.MainMenu));
            StandIn.RegisterScene("Game", BuildGame);
            StandIn.RegisterScene("UITest", BuildUITest);
        }

        private static void BuildBoot()
        {
            Content content = Content.Build();

            GameObject boot = Root("Boot", typeof(RectTransform));
            boot.AddComponent<UIManager>();
            boot.AddComponent<GameManager>();
            // The meta manager gets the nodes in Content's order, which is also the order of the
            // node buttons built below.
            Set(boot.AddComponent<MetaProgressionManager>(), new { _allNodes = content.Nodes });
            // The compilation defaults are Warrior, IMovable and Walk.
            Set(boot.AddComponent<CompilationManager>(), new { _defaultClass = content.Warrior, _defaultInterface = content.Movable, _defaultImplementation = content.Walk });
            boot.AddComponent<InputController>();

            foreach (Type type in Panels)
            {
                Component panel = Child(type.Name, boot.transform).AddComponent(type);
                // The popup prefab is set before Wire, which leaves non-null fields alone, so Wire
                // does not replace it with a blank child.
                if (panel is LootPopupUI) Set(panel, new { _popupPrefab = content.PopupPrefab });
                Wire(panel);
            }

            // Passing true includes inactive objects; the whole Boot tree is still inactive at
            // this point.
            Component initial = boot.GetComponentInChildren<InitialCompileUI>(true);
            // Moves each step's prompt, dropdown and button under that step's root object, so
            // showing or hiding the root shows or hides them together.
            Nest(initial, "_classStepRoot", "_classPromptText", "_classDropdown", "_classConfirmButton");
            Nest(initial, "_interfaceStepRoot", "_interfacePromptText", "_implDropdown", "_implConfirmButton");

            MetaTreeUI tree = boot.GetComponentInChildren<MetaTreeUI>(true);
            Nest(tree, "_selectionPanel", "_nodeNameText", "_nodeDescText", "_nodeCostText", "_purchaseButton");
            // Wire has already filled _nodesContainer with a child Transform.
            Transform nodes = (Transform)Get(tree, "_nodesContainer");
            for (int i = 0; i < content.Nodes.Length; i++)
            {
                // A fresh copy per iteration. Without it every lambda would capture the single
                // loop variable, and every button would select index Nodes.Length.
                int index = i;
                Child(content.Nodes[i].NodeName, nodes).AddComponent<Button>().onClick
                    .AddListener(() => MetaProgressionManager.Instance.SelectNodeInUI(index));
            }

            // Activated last, so every component wakes with its fields and children already set.
            boot.SetActive(true);
        }

        private static void BuildGame()
        {
            Context(SceneType.Game);
            GameObject run = Root("RunManager");
            // The floors come from Content.Current, which BuildBoot set.
            Set(run.AddComponent<RunManager>(), new { _floors = Content.Current.Floors });
            run.SetActive(true);
            Player();
        }

        private static void BuildUITest()
        {
            Context(SceneType.UITest);
            Player();
            GameObject spawner = Root("EnemySpawner");
            // The first six enemies, which is every enemy except KernelPanic.
            Set(spawner.AddComponent<SimpleEnemySpawner>(), new { _enemies = Content.Current.Enemies.Take(6).ToArray() });
            spawner.SetActive(true);
        }

        private static void Context(SceneType type)
        {
            GameObject go = Root("SceneContext");
            Set(go.AddComponent<SceneContext>(), new { _sceneType = type });
            go.SetActive(true);
        }

        private static void Player()
        {
            GameObject player = Root("Player");
            player.tag = "Player";
            player.AddComponent<SpriteRenderer>().sprite = Content.Current.Blank;
            player.AddComponent<PlayerController>();
            player.SetActive(true);
        }

        private static GameObject Root(string name, params Type[] components)
        {
            GameObject go = new GameObject(name, components);
            // Built inactive so callers can add components and set fields before anything wakes;
            // each caller activates the object itself.
            go.SetActive(false);
            return go;
        }

        private static GameObject Child(string name, Transform parent)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            // Passing false keeps the child's local position, rotation and scale instead of
            // preserving its world placement.
            go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>Gives each UI field of a component its own child object, named after the field.</summary>
        private static void Wire(Component component)
        {
            // Walks from the component's own type up through its base types and stops before
            // UIPanel or MonoBehaviour, so fields declared there are never wired. DeclaredOnly
            // makes each field appear once, at the level that declares it.
            for (Type t = component.GetType(); t != typeof(UIPanel) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only [SerializeField] fields that are still null get filled, which leaves
                    // fields set beforehand, such as the popup prefab, untouched.
                    if (!field.IsDefined(typeof(SerializeField)) || field.GetValue(component) != null) continue;
                    Type type = field.FieldType;
                    string name = Label(field.Name);

                    if (type == typeof(GameObject))
                        field.SetValue(component, Child(name, component.transform));
                    else if (type == typeof(Transform))
                        field.SetValue(component, Child(name, component.transform).transform);
                    else if (typeof(Component).IsAssignableFrom(type))
                        field.SetValue(component, WiredChild(name, type, component.transform));
                    else if (type.IsArray && typeof(Component).IsAssignableFrom(type.GetElementType()))
                    {
                        // An array of components gets five elements, each on its own child
                        // numbered from 1; a field _interfaceSlots, for example, yields Interface1
                        // to Interface5.
                        Array slots = Array.CreateInstance(type.GetElementType(), 5);
                        for (int i = 0; i < slots.Length; i++)
                            slots.SetValue(WiredChild($"{name}{i + 1}", type.GetElementType(), component.transform), i);
                        field.SetValue(component, slots);
                    }
                }
            }
        }

        private static Component WiredChild(string name, Type type, Transform parent)
        {
            // The new child is wired too, so a field whose type has serialized UI fields of its
            // own gets a full subtree.
            Component child = Child(name, parent).AddComponent(type);
            Wire(child);
            return child;
        }

        private static void Nest(Component component, string parentField, params string[] childFields)
        {
            // The parent field must hold a GameObject and each child field a Component; otherwise
            // the cast throws.
            Transform parent = ((GameObject)Get(component, parentField)).transform;
            foreach (string field in childFields)
                ((Component)Get(component, field)).transform.SetParent(parent);
        }

        /// <summary>_classConfirmButton → ClassConfirm.</summary>
        public static string Label(string fieldName)
        {
            // Trace: _classConfirmButton loses its underscore, then its Button suffix, giving
            // classConfirm and finally ClassConfirm. Suffixes are tried in the listed order, so a
            // later suffix can still be stripped after an earlier one. The length check keeps a
            // name that is nothing but a suffix, such as Text, whole.
            string name = fieldName.TrimStart('_');
            foreach (string suffix in new[] { "Button", "Text", "Dropdown", "Slider", "Toggle", "Root", "Container", "Slots" })
            {
                if (name.EndsWith(suffix) && name.Length > suffix.Length)
                    name = name.Substring(0, name.Length - suffix.Length);
            }
            return char.ToUpperInvariant(name[0]) + name.Substring(1);
        }
    }
}
