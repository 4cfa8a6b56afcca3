/*
 * Replaces every interleaved sample of the AudioSource's buffer with uniform random noise between
 * minus and plus amplitude.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ProceduralWhiteNoise : MonoBehaviour
{
    public float amplitude;

    System.Random rand = new System.Random();
    void OnAudioFilterRead(float[] data, int channels)
    {
        for (int i = 0; i < data.Length; i++)
        {
            data[i] = (float)(rand.NextDouble() * 2f - 1f) * amplitude;
        }
    }
}
