// Stands in for Unity's Input System: an action fires when a host sets its control.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem;

public class InputAction
{
    public event Action<CallbackContext> performed, canceled;
    readonly string binding;

    public InputAction(string binding) => this.binding = binding;

    public void Enable() => InputSystem.enabled.Add(this);

    public void Disable() => InputSystem.enabled.Remove(this);

    internal void Set(string path, object value)
    {
        if (path == binding)
            (value == null ? canceled : performed)?.Invoke(new CallbackContext { value = value });
    }

    public struct CallbackContext
    {
        internal object value;

        /// <summary>
        /// On canceled, unboxing null throws here for structs. Unity gives default.
        /// </summary>
        public TValue ReadValue<TValue>() => (TValue)value;
    }
}

public static class InputSystem
{
    internal static readonly HashSet<InputAction> enabled = new HashSet<InputAction>();

    // A value presses or moves the control at the path; null lets it go.
    public static void Set(string path, object value) => enabled.ToList().ForEach(a => a.Set(path, value));
}
