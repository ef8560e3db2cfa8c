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
}
