/*
 * Serializable sprite animation clip: it lists sprite ids, a total duration and a looping flag. On
 * the first GetEntryAt call it looks up the packed texture entry for every id and caches them, so
 * later frames skip the lookup.
 */
using System;
using UnityEngine;
using Common;

namespace Game
{
  [Serializable]
  public class ObjectAnimationClipData
  {
    [SerializeField]
    private string id;

    [SerializeField]
    private string[] spriteIds;

    [SerializeField]
    private float duration;

    [SerializeField]
    private bool looping;

    /// <summary>
    /// Not serialized. It stays null until the first GetEntryAt call, then holds one entry for each
    /// sprite id, in the same order.
    /// </summary>
    private PackedTextureEntry[] spriteEntries;

    public string Id
    {
      get { return id; }
      set { id = value; }
    }

    public string[] SpriteIds
    {
      get { return spriteIds; }
    }

    public int SpriteCount
    {
      get { return spriteIds.Length; }
    }

    public float Duration
    {
      get { return duration; }
      set { duration = value; }
    }

    public PackedTextureEntry GetEntryAt(int index)
    {
      if (spriteEntries == null)
      {
        // Resolves every id at once, and asserts that each lookup returns an entry.
        ResolveSprites();
      }

      return spriteEntries[index];
    }

    private void ResolveSprites()
    {
      spriteEntries = new PackedTextureEntry[spriteIds.Length];
      for (int n = 0; n < spriteIds.Length; n++)
      {
        string spriteId = spriteIds[n];
        PackedTextureEntry entry = PackedTextureManager.GetPackedTextureEntry(spriteId);
        Assertion.AssertNotNull(entry);

        spriteEntries[n] = entry;
      }
    }

    public float TimePerFrame
    {
      get
      {
        Assertion.Assert(spriteIds.Length > 0);
        // The duration is split evenly across frames; for example, a duration of 1.0 over 4
        // sprites gives 0.25 per frame.
        return duration / spriteIds.Length;
      }
    }

    public bool Looping
    {
      get { return looping; }
    }
  }
}
