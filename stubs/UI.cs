// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems) and TextMesh Pro's text: written from this game's calls, not Unity's code; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
  public delegate void UnityAction();
  public delegate void UnityAction<T0>(T0 arg0);

  public class UnityEvent
  {
    readonly List<UnityAction> listeners = new();
    public void AddListener(UnityAction call) => listeners.Add(call);
    public void Invoke() => listeners.ToList().ForEach(l => l());
  }

  public class UnityEvent<T0>
  {
    readonly List<UnityAction<T0>> listeners = new();
    public void AddListener(UnityAction<T0> call) => listeners.Add(call);
    public void Invoke(T0 arg0) => listeners.ToList().ForEach(l => l(arg0));
  }
}

namespace UnityEngine.EventSystems
{
  public interface IEventSystemHandler { }
  public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
  public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
  public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
  public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
  public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

  public class PointerEventData
  {
    public enum InputButton { Left, Right, Middle }
    public InputButton button;
  }

  public static class ExecuteEvents
  {
    // the event reaches every handler on the first object, going up from root, that has one; that object is returned
    public static GameObject ExecuteHierarchy<T>(GameObject root, PointerEventData eventData, Action<T, PointerEventData> callback) where T : IEventSystemHandler
    {
      for (Transform t = root.transform; t != null; t = t.parent)
      {
        T[] handlers = t.gameObject.components.OfType<T>().Where(h => h is not Behaviour b || b.isActiveAndEnabled).ToArray();
        if (handlers.Length == 0) continue;
        foreach (T h in handlers) callback(h, eventData);
        return t.gameObject;
      }
      return null;
    }
  }
}

namespace UnityEngine.UI
{
  public class Image : Behaviour
  {
    public Sprite sprite;
    public Color color = new Color(1f, 1f, 1f, 1f);
  }

  public class Text : Behaviour
  {
    public string text = "";
  }

  public struct SpriteState
  {
    public Sprite selectedSprite, highlightedSprite, pressedSprite, disabledSprite;
  }

  public class Selectable : Behaviour
  {
    public bool interactable = true;
  }

  public class Button : Selectable, IPointerClickHandler
  {
    public UnityEvent onClick = new();
    public SpriteState spriteState;

    public void OnPointerClick(PointerEventData eventData)
    {
      // Any mouse button triggers onClick here; Unity's Button reacts only to the left button.
      if (interactable && isActiveAndEnabled) onClick.Invoke();
    }
  }

  public class Toggle : Selectable, IPointerClickHandler
  {
    bool on;
    public UnityEvent<bool> onValueChanged = new();

    public bool isOn
    {
      get => on;
      set
      {
        if (value == on) return;
        on = value;
        onValueChanged.Invoke(value);
      }
    }

    public void SetIsOnWithoutNotify(bool value) => on = value;

    public void OnPointerClick(PointerEventData eventData)
    {
      // Any mouse button flips the toggle here; Unity's Toggle reacts only to left clicks.
      if (interactable && isActiveAndEnabled) isOn = !isOn;
    }
  }

  public class Slider : Selectable
  {
    float current;
    public float minValue, maxValue = 1f;
    public UnityEvent<float> onValueChanged = new();

    public float value
    {
      get => current;
      set
      {
        float v = Math.Clamp(value, minValue, maxValue);
        if (v == current) return;
        current = v;
        onValueChanged.Invoke(v);
      }
    }

    public void SetValueWithoutNotify(float input) => current = Math.Clamp(input, minValue, maxValue);
  }
}

namespace TMPro
{
  public class TextMeshProUGUI : UnityEngine.Behaviour
  {
    public string text = "";
  }
}
