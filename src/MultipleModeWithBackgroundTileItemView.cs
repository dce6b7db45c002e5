/*
 * Adds a sprite background to the multiple-mode tile view that callers can scale, tint and show or
 * hide, and it keeps the last mode name passed to SetMode so CurrentMode can report it.
 */
using UnityEngine;

using Common;

namespace Game
{
  public class MultipleModeWithBackgroundTileItemView : MultipleModeTileItemView
  {
    [SerializeField]
    private SpriteRenderer background;

    private string currentMode;

    /// <summary>
    /// Filled on first read of SelfTransform and reused after that, so the transform lookup runs
    /// only once.
    /// </summary>
    private Transform selfTransform;
    public Transform SelfTransform
    {
      get
      {
        if (selfTransform == null)
        {
          selfTransform = transform;
        }

        return selfTransform;
      }
    }

    public SpriteRenderer Background
    {
      get
      {
        return background;
      }

      set
      {
        background = value;
      }
    }

    public void ScaleBackgroundSizeFromCenter(float width, float height)
    {
      // The X and Y scale of the background's transform are set separately, so width and height
      // can differ.
      background.transform.SetXScale(width);
      background.transform.SetYScale(height);
    }

    public void SetBackgroundColor(Color color)
    {
      background.color = color;
    }

    public Color BackgroundColor
    {
      get { return background.color; }
    }

    public void SetQuadActive(bool active)
    {
      QuadGameObject.SetActive(active);
    }

    public void SetBackgroundActive(bool active)
    {
      background.gameObject.SetActive(active);
    }

    public override void SetMode(string modeName)
    {
      base.SetMode(modeName);
      // Stored only after the base class has switched modes, so CurrentMode is null until the
      // first SetMode call.
      currentMode = modeName;
    }

    public string CurrentMode
    {
      get { return currentMode; }
    }
  }
}
