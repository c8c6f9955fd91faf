// Stand-in for Rewired's ControllerMap and ActionElementMap: a player's bindings of one controller's
// elements to actions in a category ("Default", "Menu") and layout; the game reads and replaces them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
	public class ControllerMap
	{
		internal readonly List<ActionElementMap> m_aoElementMaps = new List<ActionElementMap>();

		internal ControllerMap(Controller controller, string categoryName, string layoutName)
		{
			this.controller = controller;
			this.categoryName = categoryName;
			this.layoutName = layoutName;
		}

		internal Controller controller { get; private set; }
		public string categoryName { get; private set; }
		public string layoutName { get; private set; }
		public Guid hardwareGuid { get { return controller.hardwareTypeGuid; } }
		public ControllerType controllerType { get { return controller.type; } }

		public ActionElementMap[] GetElementMapsWithAction(string actionName)
		{
			InputAction a = ReInput.mapping.GetAction(actionName);
			return m_aoElementMaps.Where(e => a != null && e.actionId == a.id).ToArray();
		}

		public ActionElementMap GetFirstElementMapWithAction(string actionName)
		{
			return GetElementMapsWithAction(actionName).FirstOrDefault();
		}

		public ActionElementMap GetElementMap(int elementMapId)
		{
			return m_aoElementMaps.FirstOrDefault(e => e.id == elementMapId);
		}

		/// <summary>Binds the element map to a keyboard key (the game asks for no modifier keys); false when the map has no element map of that id.</summary>
		public bool ReplaceElementMap(int elementMapId, int actionId, Pole axisContribution, KeyCode keyCode, ModifierKeyFlags modifierKeyFlags)
		{
			return ReplaceElementMap(elementMapId, actionId, axisContribution, (int)keyCode, ControllerElementType.Button, AxisRange.Full, false);
		}

		/// <summary>Binds the element map to a controller element; false when the map has no element map of that id.</summary>
		public bool ReplaceElementMap(int elementMapId, int actionId, Pole axisContribution, int elementIdentifierId, ControllerElementType elementType, AxisRange axisRange, bool invert)
		{
			ActionElementMap e = GetElementMap(elementMapId);
			if (e == null) return false;
			e.Set(actionId, axisContribution, elementIdentifierId, elementType, axisRange, invert);
			return true;
		}

		internal ActionElementMap CreateElementMap(int actionId, Pole axisContribution, int elementIdentifierId, ControllerElementType elementType, AxisRange axisRange, bool invert)
		{
			ActionElementMap e = new ActionElementMap(this);
			e.Set(actionId, axisContribution, elementIdentifierId, elementType, axisRange, invert);
			m_aoElementMaps.Add(e);
			return e;
		}
	}

	public class ActionElementMap
	{
		static int s_iNextId;

		internal ActionElementMap(ControllerMap map)
		{
			id = s_iNextId++;
			controllerMap = map;
		}

		public int id { get; private set; }
		public ControllerMap controllerMap { get; private set; }
		public int actionId { get; private set; }
		public Pole axisContribution { get; private set; }
		public AxisRange axisRange { get; private set; }
		public ControllerElementType elementType { get; private set; }
		public int elementIdentifierId { get; private set; }
		public string elementIdentifierName { get { return controllerMap.controller.GetElementName(elementIdentifierId); } }
		public KeyCode keyCode { get { return controllerMap.controller.type == ControllerType.Keyboard ? (KeyCode)elementIdentifierId : KeyCode.None; } }
		public bool invert { get; private set; }

		internal void Set(int actionId, Pole axisContribution, int elementIdentifierId, ControllerElementType elementType, AxisRange axisRange, bool invert)
		{
			this.actionId = actionId;
			this.axisContribution = axisContribution;
			this.elementIdentifierId = elementIdentifierId;
			this.elementType = elementType;
			this.axisRange = axisRange;
			this.invert = invert;
		}

		/// <summary>What the element gives its action now: ±1 for a pressed button (by pole), the read part of an axis.</summary>
		internal float Value()
		{
			float f = controllerMap.controller.GetElementValue(elementIdentifierId);
			if (invert) f = -f;
			if (elementType == ControllerElementType.Button) return f == 0f ? 0f : (axisContribution == Pole.Negative ? -1f : 1f);
			if (axisRange == AxisRange.Positive) return Mathf.Max(f, 0f);
			if (axisRange == AxisRange.Negative) return Mathf.Min(f, 0f);
			return f;
		}
	}
}
