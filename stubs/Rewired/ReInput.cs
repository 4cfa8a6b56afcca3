// Stand-in for Rewired (the input library): players, actions and keyboard maps read from UnityEngine.Input.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Rewired
{
    public enum InputActionType { Axis, Button }
    public enum Pole { Positive, Negative }
    public enum AxisRange { Full, Positive, Negative }
    public enum ControllerType { Keyboard }

    public class InputAction
    {
        public int id;
        public string name;
        public InputActionType type;
        public string descriptiveName;
        public string positiveDescriptiveName;
        public string negativeDescriptiveName;
    }

    /// <summary>
    /// The entry point. The start calls Configure with the text of data/input.json before any
    /// behaviour asks for a player; bindings saved by userDataStore are loaded back then.
    /// </summary>
    public static class ReInput
    {
        public static readonly PlayerHelper players = new PlayerHelper();
        public static readonly MappingHelper mapping = new MappingHelper();
        public static readonly UserDataStore userDataStore = new UserDataStore();

        internal static Config config;
        internal static List<InputAction> actions = new List<InputAction>();
        internal static Player player;
        internal static int nextElementMapId;

        static ReInput()
        {
            Engine.PreUpdate += OnPreUpdate;
            Engine.Resetting += OnResetting;
        }

        /// <summary>Reads the actions, default keyboard bindings and rule sets from JSON.</summary>
        public static void Configure(string json)
        {
            // Rewired has no such method: it takes its actions, maps and rule sets from a Rewired
            // Input Manager in the scene, and this stub reads them from JSON instead.
            config = JsonConvert.DeserializeObject<Config>(json);
            actions = new List<InputAction>();
            nextElementMapId = 0;
            // Only one player, with id 0, exists here, while Rewired also has the System player
            // and as many players as its Input Manager defines.
            player = new Player(0);
            foreach (Config.Category category in config.categories)
                player.keyboard.maps.Add(new ControllerMap(player.keyboard, category.name, "Default") { enabled = category.enabledAtStart });
            foreach (Config.ActionData a in config.actions)
            {
                InputAction action = new InputAction
                {
                    id = actions.Count,
                    name = a.name,
                    type = a.type,
                    descriptiveName = a.descriptiveName,
                    positiveDescriptiveName = a.positiveDescriptiveName,
                    negativeDescriptiveName = a.negativeDescriptiveName
                };
                actions.Add(action);
                ControllerMap map = player.keyboard.FindMap(a.category, "Default");
                foreach (string key in a.keys ?? new List<string>()) map.Add(action.id, Pole.Positive, ParseKey(key));
                foreach (string key in a.negativeKeys ?? new List<string>()) map.Add(action.id, Pole.Negative, ParseKey(key));
            }
            userDataStore.Load(player, player.keyboard);
        }

        internal static Player RequirePlayer()
        {
            if (player == null) throw new InvalidOperationException("Rewired is not configured: call ReInput.Configure first.");
            return player;
        }

        internal static InputAction FindAction(string name)
        {
            return actions.FirstOrDefault(a => a.name == name);
        }

        internal static KeyCode ParseKey(string name)
        {
            return (KeyCode)Enum.Parse(typeof(KeyCode), name);
        }

        /// <summary>Every keyboard key, without None.</summary>
        internal static readonly KeyCode[] KeyboardKeys = Enum.GetValues(typeof(KeyCode)).Cast<KeyCode>().Where(k => k != KeyCode.None).ToArray();

        static void OnPreUpdate()
        {
            if (player == null) return;
            if (KeyboardKeys.Any(Input.GetKeyDown)) player.controllers.lastActive = player.keyboard;
            InputMapper.Default.Poll();
        }

        static void OnResetting()
        {
            config = null;
            actions = new List<InputAction>();
            player = null;
            nextElementMapId = 0;
            InputMapper.Default = new InputMapper();
        }

        internal class Config
        {
            public List<Category> categories = new List<Category>();
            public List<RuleSetData> ruleSets = new List<RuleSetData>();
            public List<ActionData> actions = new List<ActionData>();

            public class Category
            {
                public string name;
                public bool enabledAtStart;
            }

            public class RuleSetData
            {
                public string name;
                public string category;
                public bool enable;
            }

            public class ActionData
            {
                public string name;
                public InputActionType type;
                public string category;
                public string descriptiveName;
                public string positiveDescriptiveName;
                public string negativeDescriptiveName;
                public List<string> keys;
                public List<string> negativeKeys;
            }
        }
    }

    public class PlayerHelper
    {
        public Player GetPlayer(int playerId)
        {
            Player player = ReInput.RequirePlayer();
            return playerId == player.id ? player : null;
        }
    }

    public class MappingHelper
    {
        public InputAction GetAction(string actionName)
        {
            return ReInput.FindAction(actionName);
        }

        /// <summary>A fresh copy of the named rule set from the configuration, or null.</summary>
        public ControllerMapEnabler.RuleSet GetControllerMapEnablerRuleSetInstance(string name)
        {
            ReInput.RequirePlayer();
            ReInput.Config.RuleSetData data = ReInput.config.ruleSets.FirstOrDefault(r => r.name == name);
            if (data == null) return null;
            return new ControllerMapEnabler.RuleSet { categoryName = data.category, enable = data.enable };
        }

        /// <summary>
        /// The keys bound to the action's positive pole in the keyboard maps right now (enabled or
        /// not), in map order. Pressing the first one performs the action.
        /// </summary>
        public List<KeyCode> KeysFor(string actionName)
        {
            InputAction action = ReInput.FindAction(actionName);
            if (action == null) throw new ArgumentException("Unknown Rewired action: " + actionName);
            return ReInput.RequirePlayer().keyboard.maps
                .SelectMany(m => m.AllMaps)
                .Where(e => e.actionId == action.id && e.axisContribution == Pole.Positive)
                .Select(e => e.keyCode)
                .ToList();
        }
    }

    /// <summary>Keeps a controller's bindings in PlayerPrefs, so a remap survives a restart.</summary>
    public class UserDataStore
    {
        public void SaveControllerData(int playerId, ControllerType controllerType, int controllerId)
        {
            Player player = ReInput.players.GetPlayer(playerId);
            Controller controller = player?.controllers.GetController(controllerType, controllerId);
            if (controller == null) return;
            List<SavedMap> saved = controller.maps.Select(m => new SavedMap
            {
                category = m.categoryName,
                layout = m.layoutName,
                bindings = m.AllMaps.Select(e => new SavedBinding
                {
                    action = ReInput.actions[e.actionId].name,
                    pole = e.axisContribution,
                    key = e.keyCode.ToString()
                }).ToList()
            }).ToList();
            PlayerPrefs.SetString(Key(player, controller), JsonConvert.SerializeObject(saved));
            PlayerPrefs.Save();
        }

        internal void Load(Player player, Controller controller)
        {
            string json = PlayerPrefs.GetString(Key(player, controller), "");
            if (json == "") return;
            foreach (SavedMap savedMap in JsonConvert.DeserializeObject<List<SavedMap>>(json))
            {
                ControllerMap map = controller.FindMap(savedMap.category, savedMap.layout);
                if (map == null) continue;
                map.AllMaps.Clear();
                foreach (SavedBinding b in savedMap.bindings)
                {
                    InputAction action = ReInput.FindAction(b.action);
                    if (action != null) map.Add(action.id, b.pole, ReInput.ParseKey(b.key));
                }
            }
        }

        static string Key(Player player, Controller controller)
        {
            return "Rewired.Player" + player.id + "." + controller.type + controller.id;
        }

        class SavedMap
        {
            public string category;
            public string layout;
            public List<SavedBinding> bindings;
        }

        class SavedBinding
        {
            public string action;
            public Pole pole;
            public string key;
        }
    }
}
