/*
 * Plays a list of actor motions one after another. Run stores the actor, target, list and
 * completion delegate, caches the target's local position as an anchor, then starts the first
 * step. Each step asks the actor to tween and hands it OnEndMotion as the callback, which advances
 * the index and runs the next step. When the index passes the end of the list, the completion
 * delegate fires once and is cleared. Every tween duration is 0.2 seconds minus the constructor
 * value divided by 100, so a value of 5 gives 0.15 seconds.
 */
using UnityEngine;
using LitJson;

public class ActorMotionManager
{
    /// <summary>
    /// Steps that RunMotionAt can dispatch; each value maps to one motion method below.
    /// </summary>
    public enum MOTION
    {
        BACK_ALPHA = 0,
        FRONT_ENEMY_ALPHA,
        ALPHAOFF,
        ALPHAON_MY,
        EVA_START,
        EVA_END,
        ALPHAON_TARGET,
        MOVE_BACK
    }

    public delegate void onCompleteMotion();

    private IActor _target;
    private IActor _actor;
    private MOTION[] _list;
    private int _motionIdx = 0;
    private onCompleteMotion _completeFn;
	/// <summary>
	/// Subtracted, as hundredths of a second, from the 0.2 second base duration of every motion; 10
	/// gives 0.1 seconds.
	/// </summary>
	private int sendback;
    private Vector3 _targetLoc;

	public ActorMotionManager(int isSendBack)
	{
		sendback = isSendBack;
	}

    /// <summary>
    /// Resets the index to zero, so one instance can be reused for a new sequence. _targetLoc is
    /// only written when target is non-null, so a null target keeps the location from the previous
    /// run.
    /// </summary>
    public void Run(IActor actor, IActor target, MOTION[] list, onCompleteMotion completeFn)
    {
        _list = list;
        _target = target;
        _actor = actor;
        _motionIdx = 0;
        _completeFn = completeFn;

		if( target != null)
		{
			if( target is MonoBehaviour)
			{
	       		// For the boss flag, the anchor is shifted 215 left and 50 down from the target's
	       		// local position; for example, (300, 100, 0) becomes (85, 50, 0).
	       		if( target.isHogeBoss)
				{
					Vector3 po = ((MonoBehaviour)target).gameObject.transform.localPosition;
					_targetLoc = new Vector3( po.x -215, po.y - 50, po.z );
	       		}
				else
				{
	        		_targetLoc = ((MonoBehaviour)target).gameObject.transform.localPosition;
    	   		}
			}
			else
			{
				// A target that is not a scene component has no transform to read, so the origin
				// is used.
				_targetLoc = Vector3.zero;
			}
       	}

        RunNextMotion();
    }

    /// <summary>
    /// Reads the entry at the current index and then increments it, so the next call sees the
    /// following entry. The completion delegate is nulled after use, so a repeated call past the
    /// end does nothing.
    /// </summary>
    private void RunNextMotion()
    {
        if (_list.Length <= _motionIdx)
        {
            if (_completeFn != null)
            {
                _completeFn();
                _completeFn = null;
            }
            return;
        }

        RunMotionAt(_list[_motionIdx++]);
    }

    /// <summary>
    /// Callback passed to every actor motion. Turning the tween off, zeroing its delay and turning
    /// it on again clears any start delay it carried. Steps that skip their motion pass null here
    /// to advance straight away.
    /// </summary>
    void OnEndMotion(UITweener tween)
    {
        if (tween != null)
        {
            tween.enabled = false;
            tween.delay = 0;
            tween.enabled = true;
        }
        RunNextMotion();
    }

    private void RunMotionAt(MOTION motion)
    {
        // Setting the index to int.MaxValue makes RunNextMotion treat the list as exhausted. It
        // then fires the completion delegate and skips every remaining step.
        if (_actor.isDead)
        {
            _motionIdx = int.MaxValue;
            RunNextMotion();
            return;
        }

        switch (motion)
        {
            case MOTION.BACK_ALPHA:
                BackAlpha();
                break;
            case MOTION.FRONT_ENEMY_ALPHA:
                FontEnemyAlpha();
                break;
            case MOTION.ALPHAOFF:
                AlphaOff();
                break;
            case MOTION.ALPHAON_MY:
                AlphaOnMy();
                break;
            case MOTION.EVA_START:
                EvaStart();
                break;
            case MOTION.EVA_END:
                EvaEnd();
                break;
            case MOTION.ALPHAON_TARGET:
                AlphaOnTarget();
                break;
            case MOTION.MOVE_BACK:
                MoveBack();
                break;
        }
    }

    /// <summary>
    /// Moves the point diagonally by dest on both x and y: toward positive for the back side,
    /// negative otherwise. It then sets z from y. Example: (100, 40, 0) with isBack false and dest
    /// 42 gives (58, -2) and z = 1 + (-2)/2 = 0.
    /// </summary>
    static public Vector3 getFrontPosition( Vector3 loc, bool isBack, int dest )
    {
        if (isBack)
        {
            loc.x += dest;
            loc.y += dest;
        }
        else
        {
            loc.x -= dest;
            loc.y -= dest;
        }

        loc.z = 1f + loc.y / 2f;
        return loc;
    }

    /// <summary>
    /// Front point 42 units from the cached target anchor, on the side of the given actor's avatar.
    /// </summary>
    private Vector3 getFrontPosition(IActor target)
    {
        return getFrontPosition( _targetLoc, target.avatar.isBack, 42);
    }

    /// <summary>
    /// Mirror of getFrontPosition: for the same isBack value the shift goes the other way, and z is
    /// derived from y in the same way.
    /// </summary>
    static public Vector3 getBackPosition(Vector3 loc, bool isBack, int dest)
    {
        if (isBack)
        {
            loc.x -= dest;
            loc.y -= dest;
        }
        else
        {
            loc.x += dest;
            loc.y += dest;
        }

        loc.z = 1f + loc.y / 2f;
        return loc;
    }

    private Vector3 getBackPosition(IActor target)
    {
        return getBackPosition( _targetLoc, target.avatar.isBack, 42);
    }

    void BackAlpha()
    {
        if (_actor == null)
        {
            OnEndMotion(null);
            _actor.goalPosition = _actor.defPosition;
            return;
        }

        // Steps back 21 units from the actor's own current position, not from the target anchor.
        Vector3 toPos = getBackPosition(_actor.transform.localPosition, _actor.avatar.isBack, 21);

        _actor.BackAlpha(0.2f - (sendback / 100f), 0f,
                            toPos, OnEndMotion);
    }

    void FontEnemyAlpha()
    {
        if (_actor == null)
        {
            OnEndMotion(null);
            _actor.goalPosition = _actor.defPosition;
            return;
        }

        Vector3 toPos = getFrontPosition(_target);
        // The target's front point at 42 and a farther point at 63 are both computed from the
        // target's side, and both are passed to the actor.
        Vector3 actorPos = getFrontPosition(_targetLoc, _target.avatar.isBack, 63);

        _actor.FrontEnemyAlpha(0.2f - (sendback / 100f), 0f,
                                toPos, actorPos, OnEndMotion);
    }
    void AlphaOff()
    {
        if (_actor == null)
        {
            OnEndMotion(null);
            return;
        }
        _actor.AlphaOff(0.2f - (sendback / 100f), 0f,
                            OnEndMotion);
    }

    void AlphaOnMy()
    {
        if (_actor == null)
        {
            OnEndMotion(null);
            _actor.goalPosition = _actor.defPosition;
            return;
        }
        _actor.AlphaOnMy(0.2f - (sendback / 100f), 0f,
                            OnEndMotion);
    }

    void AlphaOnTarget()
    {
        if (_actor == null)
        {
            OnEndMotion(null);
            _actor.goalPosition = _target.defPosition;
            return;
        }
        // Uses the target's default position rather than the cached anchor.
        _actor.AlphaOnTarget(0.2f - (sendback / 100f), 0f,
                                _target.defPosition, OnEndMotion);
    }

    void MoveBack()
    {
        if (_actor == null)
        {
            OnEndMotion(null);
            return;
        }

        Vector3 toPos = getBackPosition(_targetLoc, _target.avatar.isBack, 42);

        _actor.MoveBack(0.2f - (sendback / 100f), 0f,
                        toPos, OnEndMotion);
    }

    void EvaStart()
    {
        if (_actor == null)
        {
            OnEndMotion(null);
            return;
        }

        // Evasion start and end pass 0.4 as the second argument where the other steps pass 0. The
        // point is 21 units behind the cached target anchor.
        Vector3 toPos = getBackPosition(_targetLoc, _target.avatar.isBack, 21);

        _actor.EvaStart(0.2f - (sendback / 100f), 0.4f,
                        toPos, OnEndMotion);
    }

    void EvaEnd()
    {
        if (_actor == null)
        {
            OnEndMotion(null);
            return;
        }
        _actor.EvaEnd(0.2f - (sendback / 100f), 0.4f, OnEndMotion);
    }
}
