// Stand-in for NGUI, the game's UI asset: labels, sprites, sliders, toggles and tweens, with nothing drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text;
    public Color color = Color.white;
    public Color effectColor = Color.black;
}

public class UISprite : MonoBehaviour
{
    public float alpha = 1f;
}

public class UISlider : MonoBehaviour
{
    public float value;
}

// Toggles of one group (other than 0) exclude each other; a click turns the toggle on and calls what the scene bound to it.
public class UIToggle : MonoBehaviour
{
    public int group;
    public List<Action> onChange = new List<Action> ();
    bool state;

    public bool value {
        get { return state; }
        set {
            state = value;
            if (value && group != 0)
                foreach (UIToggle other in FindObjectsOfType<UIToggle> ())
                    if (other != this && other.group == group)
                        other.state = false;
        }
    }

    void OnClick ()
    {
        value = true;
        foreach (Action action in onChange)
            action ();
    }
}

// A tween plays forward or, toggled, back; the stand-in keeps only which way.
public class UITweener : MonoBehaviour
{
    public bool forward = true;
    public void Toggle () { forward = !forward; }
}

public class TweenPosition : UITweener { }

public class TweenAlpha : UITweener { }
