/*
 * Drives orientation-specific clip playback for an object view. Init picks the animation set whose
 * orientation text matches the tile item's orientation, builds its clip lookup, and can auto-play
 * one clip. PlayAnimation queues a new player for each request. Update advances only the player at
 * the head of the queue and dequeues it once done, so queued clips run one after another.
 * ResetStates drops every queued player.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Common;


namespace Game
{
  public class AnimatedObjectTileItemView : ObjectTileItemView
  {
    [Serializable]
    public class ObjectAnimationData
    {
      [SerializeField]
      private string orientation;

      [SerializeField]
      private ObjectAnimationClipData[] clips;

      private readonly Dictionary<string, ObjectAnimationClipData> clipMap = new Dictionary<string, ObjectAnimationClipData>();

      public string Orientation { get { return orientation; } set { orientation = value; } }

      public ObjectAnimationClipData[] Clips { get { return clips; } set { clips = value; } }

      /// <summary>
      /// Builds the id-to-clip map. A later clip with the same Id overwrites an earlier one.
      /// </summary>
      public void Load()
      {
        for (var i = 0; i < clips.Length; i++)
        {
          var clip = clips[i];
          clipMap[clip.Id] = clip;
        }
      }

      public ObjectAnimationClipData FindClip(string id)
      {
        return clipMap.Find(id);
      }
    }

    [SerializeField]
    private ObjectAnimationData[] animations;

    [SerializeField]
    private string autoPlayClip;
    
    private readonly Queue<ObjectAnimationClipPlayer> playerQueue = new Queue<ObjectAnimationClipPlayer>();

    private ObjectAnimationData loadedAnimation;

    public ObjectAnimationData LoadedAnimation { get { return loadedAnimation; } }

    /// <summary>
    /// If no set matches the orientation, loadedAnimation stays null and any later PlayAnimation
    /// call trips its assertion.
    /// </summary>
    private void LoadAnimation(TileItem tileItem)
    {
      loadedAnimation = FindAnimationData(tileItem.Orientation);
      loadedAnimation?.Load();
    }

    private ObjectAnimationData FindAnimationData(ObjectOrientation orientation)
    {
      for (var i = 0; i < animations.Length; i++)
      {
        if (animations[i].Orientation.EqualsFast(orientation.TextId))
          return animations[i];
      }
      return null;
    }

    public override void Init(TileItem tileItem, string tileLayer)
    {
      base.Init(tileItem, tileLayer);
      LoadAnimation(tileItem);
      if (!string.IsNullOrEmpty(autoPlayClip))
        PlayAnimation(autoPlayClip, null);
    }

    /// <summary>
    /// Both the loaded set and the named clip are asserted. onFinish is handed to the player.
    /// </summary>
    public override void PlayAnimation(string clip, Action onFinish)
    {
      Assertion.AssertNotNull(loadedAnimation);
      var animData = loadedAnimation.FindClip(clip);
      Assertion.AssertNotNull(animData);

      var newPlayer = new ObjectAnimationClipPlayer(this);

      newPlayer.Play(animData, onFinish);
      playerQueue.Enqueue(newPlayer);
    }

    public override void ResetStates()
    {
      base.ResetStates();
      playerQueue.Clear();
    }

    /// <summary>
    /// Only one player advances per frame. The next queued player starts advancing on the frame
    /// after the head finishes.
    /// </summary>
    public virtual void Update()
    {
      if (playerQueue.Count <= 0)
        return;
      var player = playerQueue.Peek();
      player.Update();
      if (player.IsDone())
        playerQueue.Dequeue();
    }

    public bool IsPlaying { get { return playerQueue.Count > 0; } }

    public ObjectAnimationData[] Animations { get { return animations; } }
  }
}
