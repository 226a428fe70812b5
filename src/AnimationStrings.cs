/*
 * Holds animator parameter names, which NPC uses when it sets movement floats.
 */
using UnityEngine;

public static class AnimationStrings
{
   internal static string xSpeed = "xSpeed";
   internal static string ySpeed = "ySpeed";
   internal static string xZero = "xZero";
   internal static string yZero = "yZero";
}
