using UnityEngine;

namespace ZALLEREX
{
	/// <summary>
	/// Battle Skill button.
	/// </summary>
	public class SkillButton : MonoBehaviour
	{
		/// <summary>
		/// icon sprite
		/// </summary>
		public UISprite icon;
		
		public delegate void Click(SkillButton btn);
		/// <summary>
		/// Raises the click event.
		/// </summary>
		public Click onClick;
		
		public BattleMain main;
		
		private SkillInfo _skill;
		public SkillInfo skill {
			get {
				return _skill;
			}
		}
		
		private bool _isSelected = false;
		private bool _enabled = true;
		
		public UISprite timeLimit;
		
		/// <summary>
		/// Sets the skill.
		/// </summary>
		/// <param name="skill">Skill.</param>
		public void SetSkill (SkillInfo skill)
		{
			// Setting the same skill again returns early, so icon and time-limit display are only
			// rebuilt on a real change.
			if (_skill == skill) {
				return;
			}
			_skill = skill;
			
			if (_skill == null) {
				icon.gameObject.SetActive(false);
				
				GetComponent<UIButtonScale>().enabled = false;
			} else {
				FaceLoader.Instance.SetIcon(icon, _skill.mForm.icon);
				
				icon.gameObject.SetActive(true);
				icon.spriteName = _skill.mForm.icon;

				GetComponent<UIButtonScale>().enabled = true;
			}

			// The time-limit overlay is shown only for time-limited skills; every other skill, and
			// an empty slot, hides it.
			if(_skill != null && _skill.mForm.type == MSkillForm.TYPE.SKILL_TIME_LIMIT)
			{
				Debug.Log("set limit");
				Debug.Log("skill type ========="+_skill.mForm.type);
				timeLimit.gameObject.SetActive(true);
			}
			else
			{
				Debug.Log("not limit");
				if (_skill != null)
					Debug.Log("skill type ========="+_skill.mForm.type);
				timeLimit.gameObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// Raises the click event.
		/// </summary>
		void OnClick ()
		{
			if (onClick == null)
				return;
			
			// Passive skills, empty slots and disabled buttons never raise onClick.
			if (_skill == null || !_enabled || _skill.mForm.type == MSkillForm.TYPE.SKILL_PASSIVE)
				return;
			
			// A time-limited skill can be used only once the wave time has reached its time_limit;
			// before that the click is ignored.
			if(_skill.mForm.type == MSkillForm.TYPE.SKILL_TIME_LIMIT
			&& _skill.mForm.time_limit > main._battleTime.waveTime)
				return;
			
			main.topInfoWindow.Close();
			
			onClick(this);
			ATManager.getInstance().ShowSubContent();
		}
		
		/// <summary>
		/// Raises the press event.
		/// </summary>
		/// <param name="isPressed">If set to <c>true</c> is pressed.</param>
		public void OnPress (bool isPressed)
		{
			if (isPressed && _skill != null)
				main.topInfoWindow.Show(_skill.mForm.name, _skill.mForm.desc);
			else
				main.topInfoWindow.Close();
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether this instance is enabled.
		/// </summary>
		/// <value><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
		public bool isEnabled {
			get {
				return _enabled;
			}
			
			set {
				_enabled = value;
				
				// Enabled shows half alpha when selected, full otherwise; disabled is always half
				// alpha, whatever the selection.
				if (value)
					icon.alpha = _isSelected ? 0.5f : 1f;
				else
					icon.alpha = 0.5f;
			}
		}
		
		/// <summary>
		/// Sets the selected.
		/// </summary>
		/// <param name="sel">If set to <c>true</c> sel.</param>
		public void SetSelected (bool sel)
		{
			_isSelected = sel;
			
			// Selection is still recorded while disabled, so re-enabling restores the right alpha.
			if (!_enabled)
				return;
			
			if (sel)
				icon.alpha = 0.5f;
			else
				icon.alpha = 1f;
		}

		void Update()
		{
			if(_skill != null && _skill.mForm.type == MSkillForm.TYPE.SKILL_TIME_LIMIT)
			{
				Debug.Log("skill type ========="+_skill.mForm.type);
				// Fill goes from 1 at wave start down to 0 at time_limit, e.g. waveTime 3 with
				// time_limit 12 gives 0.75; clamped to 0..1. A time_limit of 0 yields infinity or
				// NaN before clamping.
				float nTimeRemain = (1.0f - main._battleTime.waveTime/_skill.mForm.time_limit);
				if(nTimeRemain >= 1.0f ) nTimeRemain = 1.0f;
				else if(nTimeRemain <= 0.0f ) nTimeRemain = 0.0f;

				timeLimit.fillAmount = nTimeRemain;

			}
		}
	}
}
