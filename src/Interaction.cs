using Ludiq;
using Ludiq.Reflection;
using System;
using UnityEngine;

[Serializable]
public class Interaction
{
    [SerializeField]
    protected Type type;

    [SerializeField]
    private GameObject targetObject;

    [SerializeField]
    [Filter(Methods = true)]
    private UnityMember targetMethod;

    [SerializeField]
    private Argument[] methodArgs;

    [SerializeField]
    private AnimatorParameter animatorParameter;

    /// <summary>
    /// Type.None does nothing. Event passes each Argument's bool, string, int or object value, as its
    /// type says.
    /// </summary>
    public void Invoke()
    {
        if (type == Type.None)
        {
        }
        else if (type == Type.Animation)
        {
            animatorParameter.SetTrigger();
        }
        else if (type == Type.Event)
        {
            // An Event with a null methodArgs array throws here. An empty array invokes with no
            // arguments.
            object[] args = new object[methodArgs.Length];
            for (int i = 0; i < methodArgs.Length; i++)
            {
                Argument arg = methodArgs[i];
                args[i] = arg.IsBool ? arg.boolValue : arg.IsString ? arg.stringValue : arg.IsInt ? arg.intValue : (object)arg.objectReferenceValue;
            }
            // invokes the targetMethod with the provided args
            targetMethod.Invoke(args);
        }
    }

    public enum Type
    {
        None,
        Event,
        Animation
    }
}
