/*
 * Greys out a UI object by toggling a lock-sprite overlay. Lock creates the overlay once and shows
 * it. Unlock hides it, and a later Lock reuses it.
 */
using UnityEngine;
using System.Collections.Generic;

public class LockedView : MonoBehaviour
{
    public Sprite lockTexture;
    public bool isLocking
    {
        // The view counts as locked only when the overlay exists and is active itself.
        get { return uiTexture != null && uiTexture.gameObject.activeSelf; }
    }

    [HideInInspector] public Color lockedColor = new Color(0.4f, 0.4f, 0.4f, 1f);

    private UnityEngine.UI.Image uiTexture;
    private RectTransform[] widgets;
    private Dictionary<RectTransform, Color> widgetOriginalColors;

    public void Lock()
    {
        if (widgets == null)
        {
            // Passing true includes inactive children. This collection happens only on the first
            // Lock.
            widgets = GetComponentsInChildren<RectTransform>(true);
            widgetOriginalColors = new Dictionary<RectTransform, Color>();

            foreach (var widget in widgets)
            {
            }
        }

        foreach (var widget in widgets)
        {
        }

        // The overlay is built only once and is then reused.
        if (uiTexture == null)
        {
            GameObject go = new GameObject();
            go.transform.SetParent(transform);
            go.transform.localPosition = Vector3.zero;

            uiTexture = go.AddComponent<UnityEngine.UI.Image>();
            go.name = "lockTexture";
            uiTexture.sprite = lockTexture;
            // The overlay takes the sprite's pixel size, and its scale is then reset to one.
            uiTexture.SetNativeSize();

            uiTexture.gameObject.transform.localScale = Vector3.one;

            // The layer is copied so the overlay is drawn by the same camera as this object.
            uiTexture.gameObject.layer = gameObject.layer;
        }

        uiTexture.gameObject.SetActive(true);
    }

    public void Unlock()
    {
        if (widgets != null) 
        {
            foreach (var widget in widgets)
            {
            }
        }

        if (uiTexture != null)
            uiTexture.gameObject.SetActive(false);
    }
}
