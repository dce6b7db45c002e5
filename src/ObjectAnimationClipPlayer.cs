/*
 * Plays an ObjectAnimationClipData on an ObjectTileItemView with a state machine: Begin resets the
 * frame counter, Change shows the next sprite, Wait holds it for the clip's time per frame, and
 * HasMore chooses the next frame, a restart, or Done. Play sets the clip and callback and starts
 * at Begin. After that, Update must be called repeatedly to move the machine forward. Done runs
 * the finish callback, and IsDone reports whether the machine has reached it.
 */
using System;

using Common;
using Common.Fsm;
using Common.Fsm.Action;

namespace Game
{
  public class ObjectAnimationClipPlayer
  {
    private readonly ObjectTileItemView view;
    private readonly Common.Fsm.Fsm fsm = new Common.Fsm.Fsm("ObjectAnimationClipPlayer", false);

    private ObjectAnimationClipData clip;

    private const string BEGIN = "Begin";
    private const string FINISHED = "Finished";
    private const string YES = "Yes";
    private const string NO = "No";
    private const string RESTART = "Restart";

    private Action onFinish;

    /// <summary>
    /// Kept as a field so IsDone can compare it with the current state.
    /// </summary>
    private FsmState done;

    private int frameIndex = 0;


    public ObjectAnimationClipPlayer(ObjectTileItemView view)
    {
      this.view = view;

      PrepareFsm();
    }

    public void Play(ObjectAnimationClipData clip, Action onFinish)
    {
      this.clip = clip;
      this.onFinish = onFinish;
      fsm.Start(BEGIN);
    }

    private void PrepareFsm()
    {
      FsmState begin = fsm.AddState(BEGIN);
      FsmState set = fsm.AddState("Change");
      FsmState wait = fsm.AddState("Wait");
      FsmState hasMore = fsm.AddState("HasMore");
      done = fsm.AddState("Done");

      begin.AddAction(new FsmDelegateAction(begin, (FsmState owner) => {
        frameIndex = -1;    // will increment once before we start anyway

        // for now always expect at least one sprite in the animation
        Assertion.Assert(clip.SpriteCount > 0);

        owner.SendEvent(FINISHED);
      }));


      set.AddAction(new FsmDelegateAction(set, (FsmState owner) => {

        // Incremented before the sprite is set, so the first pass shows frame 0.
        ++frameIndex;

        view.SetSprite(clip.GetEntryAt(frameIndex));

        owner.SendEvent(FINISHED);
      }));

      // Sends FINISHED once the wait time has passed on the "WorldTimeline" timeline, which moves
      // the machine on to HasMore.
      TimedWaitAction timedWait = new TimedWaitAction(wait, "WorldTimeline", FINISHED);
      wait.AddAction(new FsmDelegateAction(wait, (FsmState owner) => {
        // Re-initialised every time Wait is entered, so each frame waits the clip's current
        // TimePerFrame.
        timedWait.Init(clip.TimePerFrame);
      }));
      wait.AddAction(timedWait);

      hasMore.AddAction(new FsmDelegateAction(hasMore, (FsmState owner) => {
        // With 3 sprites and frameIndex 2, the test 3 < 3 fails, so the machine restarts if the
        // clip loops and otherwise finishes.
        if ((frameIndex + 1) < clip.SpriteCount)
        {
          owner.SendEvent(YES);
        }
        else if (clip.Looping)
        {
          owner.SendEvent(RESTART);
        }
        else
        {
          owner.SendEvent(NO);
        }
      }));

      // Done has no outgoing transitions, so the machine stays there until Play starts it again.
      done.AddAction(new FsmDelegateAction(done, (FsmState owner) => {
        if (onFinish != null)
        {
          onFinish();
        }
      }));

      // hook up transitions
      begin.AddTransition(FINISHED, set);
      set.AddTransition(FINISHED, wait);
      wait.AddTransition(FINISHED, hasMore);
      hasMore.AddTransition(YES, set);
      hasMore.AddTransition(NO, done);
      // A loop goes back through Begin rather than Change, so frameIndex is reset to -1 and the
      // next frame shown is 0.
      hasMore.AddTransition(RESTART, begin);
    }

    public void Update()
    {
      fsm.Update();
    }

    public bool IsDone()
    {
      return fsm.GetCurrentState() == done;
    }
  }
}
