/*
 * Drives a door sprite through a four-state machine: Closed, OpenAnimation, Opened and
 * CloseAnimation. Open sends the OPEN event, and each animation state plays its clip and sends
 * FINISHED through TransitionToNextState. Opened runs a timed wait of 1.0 on the WorldTimeline
 * that sends FINISHED to start closing. The staffOnly flag picks the clips and, while the door is
 * closed, the sprite. Update ticks the machine, which the timed wait depends on.
 */
using Common;
using Common.Fsm;
using Common.Fsm.Action;
using UnityEngine;

namespace Game {
    [System.Obsolete]
    public class DoorTileItemView : AnimatedObjectTileItemView {

		[SerializeField]
		private string[] staffOnlySpriteIds;

        private Fsm fsm;

        private const string CLOSED = "Closed";
        private const string OPEN = "Open";
        private const string FINISHED = "Finished";

        private const string OPEN_CLIP = "Open";
        private const string CLOSE_CLIP = "Close";
		private const string OPEN_CLIP_STAFF_ONLY = "OpenStaffOnly";
		private const string CLOSE_CLIP_STAFF_ONLY = "CloseStaffOnly";

        private FsmState closed;
        private FsmState opened;

        protected override void Awake() {
            base.Awake();

            PrepareFsm();
        }

        private void PrepareFsm() {
            // Built once in Awake; Init starts it in Closed each time the view is initialized.
            fsm = new Fsm( gameObject.name + ".DoorTileItemView", false );
            closed = fsm.AddState( CLOSED );
            FsmState open = fsm.AddState( "OpenAnimation" );
            opened = fsm.AddState( "Opened" );
            FsmState close = fsm.AddState( "CloseAnimation" );

            closed.AddAction( new FsmDelegateAction( closed, ( owner ) => {
                UpdateView();
            } ) );

            open.AddAction( new FsmDelegateAction( open, ( owner ) => {
                PlayAnimation( staffOnly ? OPEN_CLIP_STAFF_ONLY : OPEN_CLIP, TransitionToNextState );
            } ) );

            TimedWaitAction timedWaitAction = new TimedWaitAction( opened, "WorldTimeline", FINISHED );
            timedWaitAction.Init( 1.0f );
            opened.AddAction( timedWaitAction );

            close.AddAction( new FsmDelegateAction( close, ( owner ) => {
                PlayAnimation( staffOnly ? CLOSE_CLIP_STAFF_ONLY : CLOSE_CLIP, TransitionToNextState );
            } ) );

            closed.AddTransition( OPEN, open );
            open.AddTransition( FINISHED, opened );
            // An OPEN event while already opened moves back into Opened instead of replaying the
            // open clip.
            opened.AddTransition( OPEN, opened );
            opened.AddTransition( FINISHED, close );
            close.AddTransition( FINISHED, closed );
        }

        public override void Init(TileItem tileItem, string tileLayer) {
            base.Init(tileItem, tileLayer);

            fsm.Start( CLOSED );
        }

        public void Open() {
            FsmState currentState = fsm.GetCurrentState();

            // Requests that arrive during either animation are dropped, so a door that is opening
            // or closing finishes its clip first.
            if ( currentState == closed || currentState == opened ) {
                fsm.SendEvent( OPEN );
            }
        }

        public override void Update() {
            base.Update();

            fsm.Update();
        }

        public void UpdateView( bool staffOnly ) {
            this.staffOnly = staffOnly;
            UpdateView();
        }

        private void UpdateView() {
            // Sprite changes apply only while the door is closed. Closed's entry action calls
            // UpdateView again, so a flag set during an animation shows once the door is shut.
            if ( fsm.GetCurrentState() != closed ) {
                return;
            }

			if ( staffOnly ) {
				SetSprite( ResolveStaffOnlySpriteId() );
			}
			else {
				SetSprite( ResolveSpriteId( TileItem ) );
			}
        }

		private string ResolveStaffOnlySpriteId() {
			// Needs one sprite per orientation, indexed by Orientation.Index. RIGHT flips the view
			// 180 degrees around Y, and every other orientation resets that flip.
			Assertion.Assert( staffOnlySpriteIds.Length == 4 );
			
			string spriteId = staffOnlySpriteIds[TileItem.Orientation.Index];
			
			if (TileItem.Orientation == ObjectOrientation.RIGHT) {
				ViewObject.transform.eulerAngles = new Vector3( 0, 180, 0 );
			}
			else {
				ViewObject.transform.eulerAngles = new Vector3( 0, 0, 0 );
			};
			
			return spriteId;
		}

        private void TransitionToNextState() {
            fsm.SendEvent( FINISHED );
        }

        bool staffOnly = false;
    }
}
