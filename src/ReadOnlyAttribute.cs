/*
 * Empty PropertyAttribute subclass that carries no data; its type alone marks fields.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
}
