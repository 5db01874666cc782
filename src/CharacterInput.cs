/*
 * Maps named actions to rebindable KeyCodes and answers Unity's Input queries by action name. Each
 * query finds its action by a linear scan of actionsList on the exact name string. An unknown
 * name, or a binding of KeyCode.None, reads as not pressed. The movement and helper methods are
 * thin wrappers over these name queries. Bindings can also be read by list index, which ties such
 * callers to the list's order.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterInput : MonoBehaviour
{
    public static CharacterInput instance;

    /// <summary>
    /// Serializable so actionsList and its entries can be edited and saved in the Inspector.
    /// </summary>
    [System.Serializable]
    public class ActionInput
    {
        public string actionName;
        public KeyCode actionKey;

        public ActionInput()
        {
        }

        public ActionInput(string _actionName, KeyCode _actionKey)
        {
            actionName = _actionName;
            actionKey = _actionKey;
        }
    }

    // The order matches PauseUI.keyBindingsInSettings, which rebinds by index.
    public List<ActionInput> actionsList = new List<ActionInput>()
    {
        new ActionInput("Up", KeyCode.W),
        new ActionInput("Down", KeyCode.S),
        new ActionInput("Left", KeyCode.A),
        new ActionInput("Right", KeyCode.D),
        new ActionInput("Inventory", KeyCode.Tab),
        new ActionInput("Jump", KeyCode.Space),
        new ActionInput("Interact", KeyCode.E),
        new ActionInput("Click", KeyCode.Mouse0),
        new ActionInput("Build Menu", KeyCode.B),
        new ActionInput("Pause Menu", KeyCode.Escape),
        new ActionInput("Slot 1", KeyCode.Alpha1),
        new ActionInput("Slot 2", KeyCode.Alpha2),
        new ActionInput("Slot 3", KeyCode.Alpha3),
        new ActionInput("Slot 4", KeyCode.Alpha4),
        new ActionInput("Slot 5", KeyCode.Alpha5),
        new ActionInput("Slot 6", KeyCode.Alpha6),
        new ActionInput("Slot 7", KeyCode.Alpha7),
        new ActionInput("Slot 8", KeyCode.Alpha8),
        new ActionInput("Slot 9", KeyCode.Alpha9),
        new ActionInput("Slot 0", KeyCode.Alpha0),
        new ActionInput("Dash", KeyCode.LeftShift),
        new ActionInput("Quick Stack", KeyCode.LeftControl),
        new ActionInput("Copy Build", KeyCode.Mouse2),
        new ActionInput("No Snap Build", KeyCode.LeftAlt),
        new ActionInput("Hide UI", KeyCode.F1),
        new ActionInput("Record Gif", KeyCode.F2),
        new ActionInput("Photo Mode", KeyCode.F3),
        new ActionInput("Down (Photo Mode)", KeyCode.LeftControl),
        new ActionInput("Hide UI Photo Mode", KeyCode.H),
        new ActionInput("Pause Photo Mode", KeyCode.P),
        new ActionInput("Take Screenshot", KeyCode.F12),
        new ActionInput("Hook", KeyCode.None),
        new ActionInput("Lean Left", KeyCode.None),
        new ActionInput("Lean Right", KeyCode.None),
        new ActionInput("Zoom", KeyCode.None)
    };

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Returns the first entry with that exact name, or null. With duplicate names, later entries
    /// are never reached. "Down" and "Down (Photo Mode)" are separate names. Both that action and
    /// "Quick Stack" default to LeftControl, so both report pressed together.
    /// </summary>
    private ActionInput GetAction(string _actionName)
    {
        for (int i = 0; i < actionsList.Count; i++)
        {
            if (actionsList[i].actionName == _actionName) return actionsList[i];
        }
        return null;
    }

    /// <summary>
    /// There is no range check. The index follows the list order, e.g. 7 is Click on Mouse0.
    /// </summary>
    public KeyCode GetActionKeyCode(int _index)
    {
        return actionsList[_index].actionKey;
    }

    public bool GetKeyState_Down(string _actionName)
    {
        ActionInput action = GetAction(_actionName);
        // True only on the frame the key goes down.
        return action != null && action.actionKey != KeyCode.None && Input.GetKeyDown(action.actionKey);
    }

    // _warnIfMissing reports action names that have no binding.
    public bool GetKeyState_Pressed(string _actionName, bool _warnIfMissing = false)
    {
        // Only a missing name can warn; a name bound to KeyCode.None returns false silently.
        ActionInput action = GetAction(_actionName);
        if (action == null)
        {
            if (_warnIfMissing) Debug.LogWarning("No key bound to action: " + _actionName);
            return false;
        }
        return action.actionKey != KeyCode.None && Input.GetKey(action.actionKey);
    }

    public bool GetKeyState_Up(string _actionName)
    {
        ActionInput action = GetAction(_actionName);
        return action != null && action.actionKey != KeyCode.None && Input.GetKeyUp(action.actionKey);
    }

    // Right wins over Left and Up over Down, as in the photo-mode flight.
    public float GetHorizontalMovementInput()
    {
        if (GetKeyState_Pressed("Right")) return 1f;
        if (GetKeyState_Pressed("Left")) return -1f;
        return 0f;
    }

    public float GetVerticalMovementInput()
    {
        if (GetKeyState_Pressed("Up")) return 1f;
        if (GetKeyState_Pressed("Down")) return -1f;
        return 0f;
    }

    /// <summary>
    /// Hook, both Lean actions and Zoom default to KeyCode.None, so these return false until a key
    /// is bound.
    /// </summary>
    public bool IsHookButtonDown()
    {
        return GetKeyState_Down("Hook");
    }

    public bool IsLeanLeftButtonBeingPressed()
    {
        return GetKeyState_Pressed("Lean Left");
    }

    public bool IsLeanRightButtonBeingPressed()
    {
        return GetKeyState_Pressed("Lean Right");
    }

    public bool IsZoomButtonBeingPressed()
    {
        return GetKeyState_Pressed("Zoom");
    }
}
