// Stand-in for the Behavior Designer runtime's shared variables: SharedVariable, SharedVariable<T>, SharedBool / Int /
// Float / String / Object. A task field bound to a behaviour variable holds that variable itself.
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class SharedVariable
    {
        public string Name { get; set; }
        public bool IsShared { get; set; }
        public abstract Type ValueType { get; }
        public abstract object GetValue();
        public abstract void SetValue(object value);
    }

    public abstract class SharedVariable<T> : SharedVariable
    {
        [SerializeField] protected T mValue;

        public T Value { get => mValue; set => mValue = value; }
        public override Type ValueType => typeof(T);
        public override object GetValue() => mValue;

        public override void SetValue(object value)
        {
            if (value is T t || value == null) mValue = value == null ? default : (T)value;
            else mValue = (T)Convert.ChangeType(value, typeof(T));
        }

        public override string ToString() => mValue == null ? "(null)" : mValue.ToString();
    }

    [Serializable]
    public class SharedBool : SharedVariable<bool>
    {
        public static implicit operator SharedBool(bool value) => new SharedBool { mValue = value };
    }

    [Serializable]
    public class SharedInt : SharedVariable<int>
    {
        public static implicit operator SharedInt(int value) => new SharedInt { mValue = value };
    }

    [Serializable]
    public class SharedFloat : SharedVariable<float>
    {
        public static implicit operator SharedFloat(float value) => new SharedFloat { mValue = value };
    }

    [Serializable]
    public class SharedString : SharedVariable<string>
    {
        public static implicit operator SharedString(string value) => new SharedString { mValue = value };
    }

    [Serializable]
    public class SharedObject : SharedVariable<UnityEngine.Object>
    {
        public static implicit operator SharedObject(UnityEngine.Object value) => new SharedObject { mValue = value };
    }
}
