/*
 * Editor asset for a character: an id, a localized name stored through Odin serialization instead
 * of Unity's, and dark and light colors.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;

[CreateAssetMenu(fileName = "New Character", menuName = "Radio/Character", order = 1)]
public class CharacterScriptableObject : SerializedScriptableObject
{
    public string id;
    [NonSerialized, OdinSerialize]
    public LocalizedField name;
    public Color colorDark;
    public Color colorLight;
}
