// Stand-in for Unity's SerializeField attribute: marks a private field that the scene sets and Instantiate copies.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
