// Stand-in for Odin's Sirenix.Serialization: the OdinSerialize marker that the engine stand-in treats like SerializeField.
using System;

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class OdinSerializeAttribute : Attribute
    {
    }
}
