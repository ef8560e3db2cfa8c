/*
 * Holds shared enums for menu pages, app state, control mode and input kind, plus a few helpers.
 * Shuffle reorders a list in place at random. GetBrightness gives the value that FBUIButton tests
 * against 0.5 to pick black or white text.
 */
using System.Collections.Generic;
using UnityEngine;

namespace StaticData
{
    public enum MenuPageType
    {
        NOT_SET, Main, History, Settings, Sound, Controls, Game_Over
    }

    public enum State
    {
        ERROR, Game, Menu
    }

    public enum ControlMode
    {
        NOT_SET, Touch, Drag
    }

    public enum InputType
    {
        NOT_SET, Mouse, MouseDown, MouseOver, MouseUp
    }

    public static class Data
    {
        // The angles of a floor's eight places
        public static List<float> FloorPieceRotations = new List<float>() { 0, 45, 90, 135, 180, 225, 270, 315 };

        /// <summary>
        /// Shuffles in place with Fisher–Yates. The integer Random.Range excludes its upper bound,
        /// so i + 1 lets an item stay in its own slot.
        /// </summary>
        public static void Shuffle<T>(List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                T item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
        }

        // Perceived brightness, from 0 (black) to 1 (white)
        public static float GetBrightness(Color color)
        {
            // These are the Rec. 601 luma weights, so pure green (0.587) counts as far brighter
            // than pure blue (0.114).
            return 0.299f * color.r + 0.587f * color.g + 0.114f * color.b;
        }
    }
}
