// Stand-in for Rewired's player, controllers and maps: the keyboard is the only controller, and a map binds keys to actions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        public readonly int id;
        public readonly ControllerHelper controllers;
        /// <summary>
        /// The keyboard is the only controller a player has in this stub, whereas Rewired also
        /// tracks joysticks, mice and custom controllers.
        /// </summary>
        internal readonly Controller keyboard = new Controller(ControllerType.Keyboard, 0);

        internal Player(int id)
        {
            this.id = id;
            controllers = new ControllerHelper(this);
        }

        public bool GetButtonDown(string actionName)
        {
            return Bindings(actionName).Any(e => Input.GetKeyDown(e.keyCode) && !InputMapper.Default.Consumed(e.keyCode));
        }

        public bool GetButton(string actionName)
        {
            return Bindings(actionName).Any(e => Input.GetKey(e.keyCode));
        }

        /// <summary>+1 for each held positive key, -1 for each held negative key, clamped to [-1, 1].</summary>
        public float GetAxis(string actionName)
        {
            float value = 0f;
            foreach (ActionElementMap e in Bindings(actionName))
                if (Input.GetKey(e.keyCode)) value += e.axisContribution == Pole.Positive ? 1f : -1f;
            return Math.Clamp(value, -1f, 1f);
        }

        /// <summary>The bindings of the action in the enabled maps.</summary>
        IEnumerable<ActionElementMap> Bindings(string actionName)
        {
            InputAction action = ReInput.FindAction(actionName);
            if (action == null) throw new ArgumentException("Unknown Rewired action: " + actionName);
            return keyboard.maps.Where(m => m.enabled).SelectMany(m => m.AllMaps).Where(e => e.actionId == action.id).ToList();
        }

        public class ControllerHelper
        {
            readonly Player player;
            internal Controller lastActive;
            public readonly MapHelper maps;

            internal ControllerHelper(Player player)
            {
                this.player = player;
                maps = new MapHelper(player);
            }

            /// <summary>The controller that last had a key go down, or null before any did.</summary>
            public Controller GetLastActiveController()
            {
                return lastActive;
            }

            public Controller GetController(ControllerType type, int controllerId)
            {
                Controller k = player.keyboard;
                return type == k.type && controllerId == k.id ? k : null;
            }

            public class MapHelper
            {
                public readonly ControllerMapEnabler mapEnabler;

                internal MapHelper(Player player)
                {
                    mapEnabler = new ControllerMapEnabler(player);
                }

                public ControllerMap GetMap(Controller controller, string categoryName, string layoutName)
                {
                    return controller == null ? null : controller.FindMap(categoryName, layoutName);
                }
            }
        }
    }

    public class Controller
    {
        public readonly ControllerType type;
        public readonly int id;
        internal readonly List<ControllerMap> maps = new List<ControllerMap>();

        internal Controller(ControllerType type, int id)
        {
            this.type = type;
            this.id = id;
        }

        internal ControllerMap FindMap(string categoryName, string layoutName)
        {
            return maps.FirstOrDefault(m => m.categoryName == categoryName && m.layoutName == layoutName);
        }
    }

    /// <summary>Turns whole map categories on or off by the rule sets in its list.</summary>
    public class ControllerMapEnabler
    {
        readonly Player player;
        public readonly List<RuleSet> ruleSets = new List<RuleSet>();

        internal ControllerMapEnabler(Player player)
        {
            this.player = player;
        }

        public void Apply()
        {
            foreach (RuleSet rs in ruleSets)
            {
                if (rs == null) continue;
                foreach (ControllerMap map in player.keyboard.maps)
                    if (map.categoryName == rs.categoryName) map.enabled = rs.enable;
            }
        }

        public class RuleSet
        {
            public string categoryName;
            public bool enable;
        }
    }

    /// <summary>The bindings of one controller for one category and layout.</summary>
    public class ControllerMap
    {
        internal readonly Controller controller;
        public readonly string categoryName;
        public readonly string layoutName;
        public bool enabled;
        public readonly List<ActionElementMap> AllMaps = new List<ActionElementMap>();

        internal ControllerMap(Controller controller, string categoryName, string layoutName)
        {
            this.controller = controller;
            this.categoryName = categoryName;
            this.layoutName = layoutName;
        }

        public ControllerType controllerType { get { return controller.type; } }

        public bool DeleteElementMap(int elementMapId)
        {
            ActionElementMap e = AllMaps.FirstOrDefault(m => m.id == elementMapId);
            if (e == null) return false;
            AllMaps.Remove(e);
            return true;
        }

        internal ActionElementMap Add(int actionId, Pole pole, KeyCode key)
        {
            ActionElementMap e = new ActionElementMap(ReInput.nextElementMapId++, actionId, pole, key);
            AllMaps.Add(e);
            return e;
        }
    }

    /// <summary>One binding: a key that drives an action (for an axis, in one direction).</summary>
    public class ActionElementMap
    {
        public readonly int id;
        public readonly int actionId;
        public readonly Pole axisContribution;
        public readonly KeyCode keyCode;

        internal ActionElementMap(int id, int actionId, Pole axisContribution, KeyCode keyCode)
        {
            this.id = id;
            this.actionId = actionId;
            this.axisContribution = axisContribution;
            this.keyCode = keyCode;
        }

        /// <summary>The key's name in words: "R", "Up Arrow", "Space", "1" for Alpha1.</summary>
        public string elementIdentifierName
        {
            get
            {
                string name = keyCode.ToString();
                if (name.StartsWith("Alpha")) return name.Substring(5);
                StringBuilder words = new StringBuilder();
                for (int i = 0; i < name.Length; i++)
                {
                    if (i > 0 && char.IsUpper(name[i]) && char.IsLower(name[i - 1])) words.Append(' ');
                    words.Append(name[i]);
                }
                return words.ToString();
            }
        }
    }
}
