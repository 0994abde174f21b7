/*
 * Sets every state of a legacy Animation component to play forward from time zero or backward from
 * its end, through one shared routine that both direction helpers call.
 */
using UnityEngine;

public class AnimUtils
{
    public enum AnimDir
    {
        FORWARD = 1,
        BACKWARD = -1
    }
    public static void SetForward(Animation anim, string animName)
    {
        SetAnimationDir(anim, AnimDir.FORWARD);
    }

    public static void SetBackward(Animation anim, string animName)
    {
        SetAnimationDir(anim, AnimDir.BACKWARD);
    }

    public static void SetAnimationDir(Animation anim, AnimDir dir)
    {
        if (anim == null)
        {
            Debug.LogError("No animation");
            return;
        }
        // Iterating an Animation yields each AnimationState; backward play needs time set to the
        // clip length, because speed -1 starting at time 0 would have nothing to play.
        foreach (AnimationState animState in anim)
        {
            if (dir == AnimDir.FORWARD)
            {
                animState.speed = 1;
                animState.time = 0;
            }
            else
            {
                animState.speed = -1;
                animState.time = animState.length;
            }
        }
    }
}
