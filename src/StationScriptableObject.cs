/*
 * Editor asset for a station: an id, a localized name stored through Odin, three colors, a logo
 * sprite, a bubble style asset and an audio mixer.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using UnityEngine.Audio;

[CreateAssetMenu(fileName = "New Station", menuName = "Radio/Station", order = 1)]
public class StationScriptableObject : SerializedScriptableObject
{
    public string id;
    [NonSerialized, OdinSerialize] public LocalizedField name;
    public Color colorDark;
    public Color colorBase;
    public Color colorLight;
    public Sprite logo;
    public BubbleStyleScriptableObject bubbleStyle;
    public AudioMixer mixer;
}
