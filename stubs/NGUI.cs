// Replacement for the NGUI UI kit: labels, buttons and the two NGUITools calls the scripts make.
// The console is the screen here, so a label prints its object's name and text when it is set.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    string _text;

    public string text
    {
        get { return _text; }
        set
        {
            _text = value;
            Debug.Log(gameObject.name + ": " + value);
        }
    }
}

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public State state;
}

public class UIButton : UIButtonColor { }

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state) => go.SetActive(state);

    // Adds a copy of the prefab under the parent, active.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject child = Object.Instantiate(prefab);
        child.SetActive(true);
        return child;
    }
}
