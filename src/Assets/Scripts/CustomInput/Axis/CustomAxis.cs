/*
 * A named axis whose reading is the sum of a script-set Value and Unity's Input axis of the same
 * name; AllAxis lets touch controls publish axes by name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CustomInput
{
    public class CustomAxis
    {
        public static Dictionary<string, CustomAxis> AllAxis = new Dictionary<string, CustomAxis>();
        public float Value;
        private readonly string _name;

        public CustomAxis(string name)
        {
            _name = name;
        }

        public float GetAxisValue()
        {
            return Value + Input.GetAxis(_name);
        }
    }
}
