/*
 * Editor asset mapping string keys to audio clips, serialized through Odin so the dictionary
 * persists.
 */
using UnityEngine;
using System.Collections.Generic;
using Sirenix.OdinInspector;

[System.Serializable] [CreateAssetMenu(fileName = "New Voice Bank", menuName = "Radio/VoiceBank", order = 1)]
public class VoiceBankScriptableObject : SerializedScriptableObject
{
    public Dictionary<string, AudioClip> assetsDictionary = new Dictionary<string, AudioClip>();
}
