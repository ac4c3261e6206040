/*
 * A serializable pair of a rope length and breakLimit value that can be edited in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class RopeSetting {
    public float length;
    public float breakLimit;
}
