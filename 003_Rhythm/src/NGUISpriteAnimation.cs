/*
 * Serializable NGUI sprite animation data: each frame has a sprite name, frame value, position
 * offset and flip flag, grouped into named sets with loop and time-scale flags; playback happens
 * elsewhere.
 */
using UnityEngine;
using System;

[System.Serializable]
public class NGUISpriteAnimationParam
{
    public string       spriteName;
    public int          frame;
    public Vector3      addPosition;
    public bool         isFlip;

    public NGUISpriteAnimationParam()
    {
        addPosition = Vector3.zero;
        isFlip		= false;
    }
}


[System.Serializable]
public class NGUISpriteAnimationSet
{
    public string                                       name;
    public NGUISpriteAnimationParam[]                   animParam;
    public bool                                         isLoop;
    public bool                                         isTimeScale = true;

    public NGUISpriteAnimationSet()
    {
    }
}
