/*
 * Sets the named animation state's playback speed once, when the component starts.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimationSpeed : MonoBehaviour {
    public string statename = "defaulto";
    public float speed = 0.5f;
    public string clipname = "idle";
    public virtual void Start() {
        animation[statename].speed = speed;
    }
}
