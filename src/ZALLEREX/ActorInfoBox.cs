/*
 * Portrait panel for one battle actor that mirrors the actor's state in the interface: status
 * icon, SP and TP gauges, attack button, burning mark and selection. SetActor binds the actor and
 * SavePosition computes three positions before the panel is used; OnGUI then polls the actor on
 * every GUI event. The panel tweens between an up position when selected, the default position
 * when ready, and a down position otherwise. gudStatus caches which status was last drawn so icons
 * and buttons are only rebuilt when the status changes.
 */
using UnityEngine;

namespace ZALLEREX
{
	public class ActorInfoBox : MonoBehaviour
	{

		public UISprite gageTp;			//TP
		public UISprite attackBtnSprite;
		public UISprite attackBtnEdge;
		public UnityEngine.GameObject attackBtnObj;
		public UnityEngine.GameObject tpGageObj;
		public ETweenBox burningMark;
		public ETweenBox burningMarkTuto;
		public UISprite[] faces = new UISprite[2];
		[HideInInspector]
		public UISprite faceIcon;
		/// <summary>
		/// Background sprite from bgs picked by the actor's atlas index.
		/// </summary>
		private UISprite char_bg;
		public UISprite[] bgs = new UISprite[2];
		public UISprite spFullIcon;			//SP MAX상태.
		public UISprite gageSP;				//SP
		public UISprite selectMark;
		public UISprite statusBg;
		public UISprite statusIcon;
		public ETweenBox markLockOn;
		public UITweener readyTween;
		public UISprite limitUpIcon;

		public SkillCounter counter;    //연계 스킬 턴 카운트.

		public BattleMain main;
		[HideInInspector]
		public IActor actor;

		/// <summary>
		/// defPos, upPos and downPos are filled by SavePosition and used by every later position
		/// tween.
		/// </summary>
		private Vector3 defPos;
		private Vector3 upPos;
		private Vector3 downPos;
		public int index;
		/// <summary>
		/// Last status drawn: 0 normal, 1 outed, 2 dead, 3 CanTurn set, 4 CanSkill set, 5 Chaos
		/// set.
		/// </summary>
		private int gudStatus;
		private Color defColor = Color.white;
		/// <summary>
		/// Tint applied to the face while the actor is outed or dead.
		/// </summary>
		private Color grayColor = new Color(0.3f,0.59f,0.11f,1f);

		public TweenAlpha attackEdgeAlpha;
		/// <summary>
		/// Edge flag so the ready look of the attack button is applied once per ready period, not
		/// every GUI event.
		/// </summary>
		private bool isAttackReady;		
		[HideInInspector]
		public bool isEnable;
		private bool isSelected;
		private bool isReady;

		void Awake()
		{
			this.counter.gameObject.SetActive(false);
			tpGageObj.SetActive(false);
			attackBtnObj.SetActive(false);
		}

		/// <summary>
		/// Must run before selection or readiness changes, since those tween to the positions set
		/// here.
		/// </summary>
		public void SavePosition(bool forActionTutorial)
		{
			defPos = transform.localPosition;
			if(forActionTutorial)
			{
				// For the action tutorial the default position is raised by 26, which places
				// downPos at the panel's original spot.
				defPos.y += 26;
			}
			// With defPos y 0, upPos is at y 15 and downPos at y -26; the panel starts by bouncing
			// down.
			upPos = new Vector3(defPos.x, defPos.y+15, defPos.z);
			downPos = new Vector3(defPos.x, defPos.y-26, defPos.z);

			TweenPosition tw = TweenPosition.Begin(gameObject, 0.1f, downPos);
			tw.method = UITweener.Method.BounceIn;
		}

		/// <summary>
		/// Binds the actor both ways, shows the background and face sprite chosen by the actor's
		/// atlas index (0 or 1), and resets selection and readiness.
		/// </summary>
		public void SetActor(IActor act, int idx)
		{
			index = idx;
			isEnable = true;

			FaceLoader.Instance.SetFaces(bgs);
			char_bg = bgs[act.atlas_index];
			char_bg.gameObject.SetActive(true);

			if (faces[0].gameObject.activeSelf)
				faces[0].gameObject.SetActive(false);
			if (faces[1].gameObject.activeSelf)
				faces[1].gameObject.SetActive(false);

			if (act.atlas_index == 1)
				Debug.Log("if (act.atlas_index == 1) ");
				
			FaceLoader.Instance.SetFaces(faces);


			// Both faces were hidden above, so only the one for this actor's atlas shows.
			faceIcon = faces[act.atlas_index];
			faceIcon.gameObject.SetActive(true);
			act.infoBox = this;
			this.actor = act;
			// isReady starts false, so SetReady(false) here returns at once without tweening.
			SetSelected(false);
			SetReady(false);
			faceIcon.spriteName = act.avaid;
			faceIcon.MakePixelPerfect();
			// When the burning mark finishes by itself, burning mode is ended through
			// BurningTimeEnd.
			burningMark.onComplete = BurningTimeEnd;

			UIUtil.SetLimitUpIcon(limitUpIcon, actor.limitBreakCount);

			tpGageObj.SetActive(true);
			attackBtnObj.SetActive(true);
		}

		/// <summary>
		/// Polls the bound actor on every GUI event; the checks run in priority order outed, dead,
		/// CanTurn, CanSkill, Chaos, normal, so one actor shows only the highest-priority status.
		/// </summary>
		void OnGUI()
		{
			if( actor == null)
			{
				return;
			}

			if( actor.isOuted == true )
			{
				// Outed and dead states also grey the face and drop the panel to its down
				// position.
				if( gudStatus != 1 )
				{
					gudStatus = 1;
					statusBg.gameObject.SetActive(true);
					statusIcon.gameObject.SetActive(true);
					statusIcon.spriteName = "battle_char_mark_escape";
					statusIcon.MakePixelPerfect();

					TweenPosition tw = TweenPosition.Begin(gameObject, 0.1f, downPos);
					tw.method = UITweener.Method.BounceIn;

					faceIcon.color = grayColor;
					attackBtnObj.SetActive(false);
					tpGageObj.SetActive(false);
				}
			}
			else if( actor.isDead == true )
			{
				if( gudStatus != 2 )
				{
					gudStatus = 2;
					statusBg.gameObject.SetActive(true);
					statusIcon.gameObject.SetActive(true);
					// A dead actor with LP left shows a different icon from one at zero LP.
					if ( actor.LP > 0)
					{
						statusIcon.spriteName = "battle_char_mark_dis"; // 빈사아이콘
					}
					else
					{
						statusIcon.spriteName = "battle_char_mark_death"; // 사망아이콘
					}
					
					statusIcon.MakePixelPerfect();

					TweenPosition tw = TweenPosition.Begin(gameObject, 0.1f, downPos);
					tw.method = UITweener.Method.BounceIn;

					faceIcon.color = grayColor;
					attackBtnObj.SetActive(false);
					tpGageObj.SetActive(false);
				}

			}
			else if( actor.additive.CanTurn != 0 )
			{
				if( gudStatus != 3 )
				{
					gudStatus = 3;
					statusBg.gameObject.SetActive(true);
					statusIcon.gameObject.SetActive(true);
					statusIcon.spriteName = "battle_char_mark_stun";
					statusIcon.MakePixelPerfect();
					attackBtnObj.SetActive(false);
					tpGageObj.SetActive(false);
				}
			}
			else if( actor.additive.CanSkill != 0 )
			{
				if( gudStatus != 4 )
				{
					gudStatus = 4;
					statusBg.gameObject.SetActive(true);
					statusIcon.gameObject.SetActive(true);
					statusIcon.spriteName = "battle_char_mark_lock";
					statusIcon.MakePixelPerfect();
					attackBtnObj.SetActive(false);
					tpGageObj.SetActive(false);
				}
			}
			else if( actor.additive.Chaos != 0 )
			{
				if( gudStatus != 5 )
				{
					gudStatus = 5;
					statusBg.gameObject.SetActive(true);
					statusIcon.gameObject.SetActive(true);
					statusIcon.spriteName = "battle_char_mark_confusion";
					statusIcon.MakePixelPerfect();
					attackBtnObj.SetActive(false);
					tpGageObj.SetActive(false);
				}
			}
			else
			{
				if( gudStatus != 0 )
				{
					// Returning to normal restores the face colour and shows the attack button
					// only when auto attack is off; because gudStatus starts at 0, the first
					// normal poll changes nothing and the state set by SetActor remains.
					gudStatus = 0;
					statusBg.gameObject.SetActive(false);
					statusIcon.gameObject.SetActive(false);
					attackBtnObj.SetActive(!main.gMain.isAutoAttack);
					tpGageObj.SetActive(true);
					faceIcon.color = defColor;
				}
			}

			// The SP sprite fills inversely: SP 30 gives a fill of 0.7, SP 100 gives 0; TP fills
			// directly, TP 40 gives 0.4.
			gageSP.fillAmount = 1.0f - (actor.SP / 100.0f);
			gageTp.fillAmount = (actor.TP / 100.0f);

			SetReadyAttackBtn();

			// The actor counts as ready only at max SP with no skill already reserved.
			if(actor.IsMaxSp() && actor.reservedSkillData == null)
				SetReady(true);
			else
				SetReady(false);
		}



		/// <summary>
		/// Re-applies attack-button visibility after auto attack is toggled, but only in the normal
		/// status.
		/// </summary>
		public void OnAttackButton()
		{
			if(gudStatus == 0)
				attackBtnObj.SetActive(!main.gMain.isAutoAttack);
		}

		/// <summary>
		/// Lights the attack button once when the actor becomes ready and dims it again as soon as
		/// the actor attacks or stops being ready.
		/// </summary>
		public void SetReadyAttackBtn()
		{
			if(actor.isReadyAttack)
			{
				if(!isAttackReady)
				{
					isAttackReady = true;
					attackBtnEdge.gameObject.SetActive(true);
					attackBtnSprite.spriteName = "btn_mattack_up";
					attackEdgeAlpha.enabled = true;
				}

				if(actor.doAttack)
				{
					isAttackReady = false;
					attackBtnEdge.gameObject.SetActive(false);
					attackBtnSprite.spriteName = "btn_mattack_dis";
					attackEdgeAlpha.enabled = false;
				}
			}else
			{
				isAttackReady = false;
				attackBtnEdge.gameObject.SetActive(false);
				attackBtnSprite.spriteName = "btn_mattack_dis";
				attackEdgeAlpha.enabled = false;
			}
		}

		public void ClickAttackBtn()
		{
			actor.ClickAttackBtn();
			ESoundManager.Instance.Play("event_7");      //클릭시 싸운드
		}

		/// <summary>
		/// Selecting lifts the panel to upPos; deselecting returns it to defPos if ready, or
		/// downPos otherwise.
		/// </summary>
		public void SetSelected(bool sel)
		{
			isSelected = sel;
			selectMark.gameObject.SetActive(sel);

			if (sel == true)
			{
				TweenPosition tw = TweenPosition.Begin(gameObject, 0.1f, upPos);
				tw.method = UITweener.Method.BounceIn;

				ESoundManager.Instance.Play("event_30");  //클릭시 싸운드
			}
			else
			{
				if (isReady == true)
				{
					TweenPosition tw = TweenPosition.Begin(gameObject, 0.1f, defPos);
					tw.method = UITweener.Method.BounceIn;
				}
				else
				{
					TweenPosition tw = TweenPosition.Begin(gameObject, 0.1f, downPos);
					tw.method = UITweener.Method.BounceIn;
				}
			}
		}

		/// <summary>
		/// Does nothing when readiness is unchanged, so the ready tween and the skill button update
		/// fire only on transitions.
		/// </summary>
		private void SetReady(bool sel)
		{
			if(isReady == sel)
			{
				return;
			}

			if(sel == true)
			{
				readyTween.enabled = true;
				readyTween.Reset();
				readyTween.Play(true);

				// A selected panel stays up; only unselected ones move to the default position.
				if (isSelected == false)
				{
					TweenPosition tw = TweenPosition.Begin(gameObject, 0.1f, defPos);
					tw.method = UITweener.Method.BounceIn;
				}
			}
			else
			{
				TweenPosition tw = TweenPosition.Begin(gameObject, 0.1f, downPos);
				tw.method = UITweener.Method.BounceIn;
			}
		
			isReady = sel;

			main.skillBtnManager.SetSelectedSkill(actor);   // #1817

			spFullIcon.gameObject.SetActive(sel);
		}

		public void ShowLockOn()
		{
			markLockOn.Run();
		}

		/// <summary>
		/// Ignored until SetActor has enabled the panel; during an unclaimed burning stay a click
		/// claims burning and ends the mark, otherwise it is forwarded to the avatar.
		/// </summary>
		public void OnClick()
		{
			if (isEnable == false)
				return;

			if (actor.TURN_STATE == ActorState.BURNING_STAY  ) 
			{
				actor.GotBurning();
				BurningTimeEnd(null);
			}
			else
			{
				actor.avatar.OnClick();
				ATManager.getInstance().ShowSubContent();
			}
		}

		public void OnBurningMode()
		{
			burningMark.gameObject.SetActive(true);
			burningMark.Run();
		}

		/// <summary>
		/// Called by the mark's completion or a click; OffBurningMode leaves an actor that already
		/// claimed burning in BURNING_GOT.
		/// </summary>
		private void BurningTimeEnd(ETweenBox chapter)
		{
			burningMark.gameObject.SetActive(false);
			actor.OffBurningMode();
		}

		public void OnBurningTutorial(bool _view)
		{
			burningMarkTuto.gameObject.SetActive(_view);
			if (_view)
			{
				burningMarkTuto.Run();
			}
		}
	}
}
