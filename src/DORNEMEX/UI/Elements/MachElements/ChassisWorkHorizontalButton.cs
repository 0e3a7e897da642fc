/*
 * Draws one chassis slot in a menu list as a card with engine, aerodynamics and suspension rows.
 * Each row shows its stat, the assigned worker's photo, a preview of the stat after that worker's
 * work (capped at a limit) and a checkmark once the work is complete. The list drives the card
 * through the IMachListable methods: SetData refreshes every widget and then applies the selected
 * or deselected look without animation, while OnSelected and OnDeselected apply those looks
 * animated. Row animations are never started directly; they are pushed into one queue per
 * department, and Update plays each queue's entries one at a time in order. DoWork is a coroutine
 * that queues the work and checkmark animations for pending workers, waits on them, and swaps each
 * stat to its new value between the two stages.
 */
using System.Collections;
using DORNEMEX.GameState;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DORNEMEX.Utility;
using System.Collections.Generic;

namespace DORNEMEX.UI.Elements.MachElements
{
	/// <summary>
	/// Each department has a parallel set of serialized widgets, an animator, a queue and a playing
	/// flag, so a change to one department's handling usually has to be repeated for the other two.
	/// </summary>
	public class ChassisWorkHorizontalButton : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable
	{
		[SerializeField] private TextMeshProUGUI m_type_name;
		[SerializeField] private TextMeshProUGUI m_car_number;
		/// <summary>
		/// Shown only while the chassis needs repairs.
		/// </summary>
		[SerializeField] private GameObject m_title_repair_background;

		[SerializeField] private Image m_engine_accent_color;
		[SerializeField] private Image m_aero_accent_color;
		[SerializeField] private Image m_suspension_accent_color;

		[SerializeField] private Image m_engine_dept_tag;
		[SerializeField] private Image m_aero_dept_tag;
		[SerializeField] private Image m_suspension_dept_tag;

		/// <summary>
		/// Current chassis stat per department; update_visuals rewrites these texts unless
		/// m_is_animating_work is set, during which DoWork controls them.
		/// </summary>
		[SerializeField] private TextMeshProUGUI m_engine_stat;
		[SerializeField] private TextMeshProUGUI m_aero_stat;
		[SerializeField] private TextMeshProUGUI m_suspension_stat;
		/// <summary>
		/// Carets are visible only while an assigned worker's work is still pending.
		/// </summary>
		[SerializeField] private GameObject m_engine_caret;
		[SerializeField] private GameObject m_aero_caret;
		[SerializeField] private GameObject m_suspension_caret;
		[SerializeField] private Image m_engine_work_complete_checkmark;
		[SerializeField] private Image m_aero_work_complete_checkmark;
		[SerializeField] private Image m_susp_work_complete_checkmark;

		/// <summary>
		/// Preview of the stat after the assigned worker's work; DoWork copies this text into the
		/// matching stat text once the work animations finish.
		/// </summary>
		[SerializeField] private TextMeshProUGUI m_engine_worker_stat_value;
		[SerializeField] private TextMeshProUGUI m_aero_worker_stat_value;
		[SerializeField] private TextMeshProUGUI m_suspension_worker_stat_value;

		/// <summary>
		/// Activated together, and only when the data carries a work plan.
		/// </summary>
		[SerializeField] private GameObject[] m_chassis_displays;
		/// <summary>
		/// Empty-slot widgets, used when there is no data or the data has no work plan.
		/// </summary>
		[SerializeField] private GameObject m_empty_display;
		[SerializeField] private TextMeshProUGUI m_empty_slot_title;
		[SerializeField] private GameObject m_available_display;
		[SerializeField] private GameObject m_empty_outline;
		/// <summary>
		/// Each sprite is compared with the worker's photo to decide whether the department
		/// animator's showEmployee flag needs setting again.
		/// </summary>
		[SerializeField] private Image m_engine_employee_image;
		[SerializeField] private Image m_aero_employee_image;
		[SerializeField] private Image m_suspension_employee_image;

		/// <summary>
		/// Shown only when a pending worker's skill would bring the stat up to the department's
		/// cap.
		/// </summary>
		[SerializeField] private Image m_engine_max_label;
		[SerializeField] private Image m_aero_max_label;
		[SerializeField] private Image m_suspension_max_label;

		/// <summary>
		/// The button animator drives the whole card's normal and highlighted looks; the three
		/// department animators drive each row's select, deselect, work and checkmark states.
		/// </summary>
		[SerializeField] private Animator m_button_animator;
		[SerializeField] private Animator m_engine_animator;
		[SerializeField] private Animator m_aero_animator;
		[SerializeField] private Animator m_suspension_animator;

		/// <summary>
		/// Animator state names, handed to DORNEMEXAnimator through get_animator.
		/// </summary>
		const string ANIM_NORMAL = "Button_Normal";
		const string ANIM_HIGHLIGHTED = "Button_Highlighted";

		const string ANIM_SELECT_SKILL = "ChassisCard_SelectSkill";
		const string ANIM_DESELECT_SKILL = "ChassisCard_DeselectSkill";
		const string ANIM_DO_WORK = "ChassisCard_DoWork";
		const string ANIM_SHOW_WORK_DONE = "ChassisCard_ShowWorkDone";

		/// <summary>
		/// One entry in a department queue: the animation, plus whether update_queues should jump
		/// it to its end instead of starting its transition.
		/// </summary>
		private struct AnimQueueBlock
		{
			public DORNEMEXAnimator animator;
			public bool shouldPlayInstantly;

			public AnimQueueBlock(DORNEMEXAnimator anim, bool should_play_instantly)
			{
				this.animator = anim;
				this.shouldPlayInstantly = should_play_instantly;
			}
		}

		/// <summary>
		/// Data from the last SetData. It stays null until the first SetData, and several branches
		/// use that null to detect the first fill.
		/// </summary>
		private IMachMenuButtonDisplayable m_data;

		/// <summary>
		/// One flag per department, indexed by the integer value of TeamDepartmentType. It marks
		/// rows currently shown as selected so the next selection can deselect the others.
		/// </summary>
		private bool[] m_selected_department = new bool[3];

		private bool m_is_selected;
		/// <summary>
		/// Set from data.GetBool() while the slot has no work plan; set_state_to_selected clears it
		/// after playing the normal transition.
		/// </summary>
		private bool m_is_available;
		/// <summary>
		/// Set while DoWork runs its two animation stages, so update_visuals does not overwrite the
		/// stat texts DoWork is switching.
		/// </summary>
		private bool m_is_animating_work;

		/// <summary>
		/// FIFO of pending animations per department, drained by update_queues.
		/// </summary>
		private Queue<AnimQueueBlock> m_engine_animation_queue = new Queue<AnimQueueBlock>();
		private Queue<AnimQueueBlock> m_aero_animation_queue = new Queue<AnimQueueBlock>();
		private Queue<AnimQueueBlock> m_suspension_animation_queue = new Queue<AnimQueueBlock>();

		/// <summary>
		/// True from the moment the front entry of the matching queue is started until
		/// update_queues sees it done.
		/// </summary>
		private bool m_engine_anim_playing = false;
		private bool m_aero_anim_playing = false;
		private bool m_suspension_anim_playing = false;

		/// <summary>
		/// Returns the card to its normal look, either playing the transition or jumping straight
		/// to its end, and clears the selected flag.
		/// </summary>
		private void set_state_to_regular(bool animated)
		{
			var ani = get_animator(m_button_animator, ANIM_NORMAL);
			if (animated)
			{
				StartCoroutine(m_anim_system.PlayTransition(ani, true));
			}
			else
			{
				ani.SkipToEnd();
			}

			m_is_selected = false;
		}

		/// <summary>
		/// Selects the card. With a work plan, it selects the row of the plan's selectedType and
		/// deselects any row still flagged; without one, it plays the highlighted look on the whole
		/// button.
		/// </summary>
		private void set_state_to_selected(IMachMenuButtonDisplayable data, bool animated)
		{
			var card = data.GetWorkPlanDisplay();

			if(card != null)
			{
				// A slot previously shown as available is first returned to the normal look, so
				// the available state does not linger once the card has a plan.
				if (m_is_available)
				{
					// Back to normal
					var ani = get_animator(m_button_animator, ANIM_NORMAL);
					StartCoroutine(m_anim_system.PlayTransition(ani, true));
					m_is_available = false;
				}

				// selectedType's integer value must lie in 0..2, or this index throws.
				m_selected_department[(int)card.selectedType] = true;

				// Update all the other skill states
				for(int i = 0; i < m_selected_department.Length; ++i)
				{
					// Example: the engine row was selected (flags true,false,false) and the plan
					// now selects aerodynamics. Flag 1 is set, i=0 deselects the engine and clears
					// flag 0, and i=1 selects aerodynamics, leaving false,true,false.
					if(m_selected_department[i])
					{
						var type = (TeamDepartmentType)i;
						if(card.selectedType == type)
						{
							select_helper(type, animated);
						}
						else
						{
							deselect_helper(type, animated);
						}
					}
				}
			}
			else
			{
				// Play the "Highlighted" anim
				var ani = get_animator(m_button_animator, ANIM_HIGHLIGHTED);
				StartCoroutine(m_anim_system.PlayTransition(ani, true));
			}

			m_is_selected = true;
		}

		/// <summary>
		/// Queues the select animation for one department row and recolours its stat, cap label and
		/// tag. The worker state is read from m_data; within SetData, m_data is assigned only after
		/// this runs.
		/// </summary>
		private void select_helper(TeamDepartmentType type, bool animated)
		{
			var work_plan_display = m_data.GetWorkPlanDisplay();

			// Animations jump to their end when there is no stored data yet or the caller asked
			// for no animation.
			bool instantly_skip = (null == m_data) || !animated;

			switch (type)
			{
				case TeamDepartmentType.TDT_ENGINE:
				{
					var ani = get_animator(m_engine_animator, ANIM_SELECT_SKILL);
					m_engine_animation_queue.Enqueue(new AnimQueueBlock(ani, instantly_skip));

					// Stat colour: work-done colour if the worker finished, filled colour if a
					// worker is assigned but pending, unfilled colour if no worker is assigned.
					m_engine_stat.color = (work_plan_display != null && work_plan_display.engineWorker != null) ? work_plan_display.engineWorker.workComplete ? MachStyleSupplier.chassisCardSelectedWorkDoneTextColor
					                                                                                            : MachStyleSupplier.chassisCardSelectedFilledTextColor
					                                                                                            : MachStyleSupplier.chassisCardSelectedUnfilledTextColor;
					// The cap label and tag get the department colour here; deselect_helper does
					// not change them back.
					m_engine_max_label.color = MachStyleSupplier.chassisEngineColor;
					m_engine_dept_tag.color = MachStyleSupplier.chassisEngineColor;
					break;
				}
				case TeamDepartmentType.TDT_AERODYNAMICS:
				{
					var ani = get_animator(m_aero_animator, ANIM_SELECT_SKILL);
					m_aero_animation_queue.Enqueue(new AnimQueueBlock(ani, instantly_skip));

					m_aero_stat.color = (work_plan_display != null && work_plan_display.aerodynamicsWorker != null) ? work_plan_display.aerodynamicsWorker.workComplete ? MachStyleSupplier.chassisCardSelectedWorkDoneTextColor
					                                                                                              : MachStyleSupplier.chassisCardSelectedFilledTextColor
					                                                                                              : MachStyleSupplier.chassisCardSelectedUnfilledTextColor;
					m_aero_max_label.color = MachStyleSupplier.chassisAeroColor;
					m_aero_dept_tag.color = MachStyleSupplier.chassisAeroColor;
					break;
				}
				case TeamDepartmentType.TDT_SUSPENSION:
				{
					var ani = get_animator(m_suspension_animator, ANIM_SELECT_SKILL);
					m_suspension_animation_queue.Enqueue(new AnimQueueBlock(ani, instantly_skip));

					m_suspension_stat.color = (work_plan_display != null && work_plan_display.suspensionWorker != null) ? work_plan_display.suspensionWorker.workComplete ? MachStyleSupplier.chassisCardSelectedWorkDoneTextColor
					                                                                                                  : MachStyleSupplier.chassisCardSelectedFilledTextColor
					                                                                                                  : MachStyleSupplier.chassisCardSelectedUnfilledTextColor;
					m_suspension_max_label.color = MachStyleSupplier.chassisSuspensionColor;
					m_suspension_dept_tag.color = MachStyleSupplier.chassisSuspensionColor;
					break;
				}
				default:
				{
					break;
				}
			}
		}

		/// <summary>
		/// Deselects the card. On the first fill, it resets all three rows; otherwise it deselects
		/// only the plan's selected row, or returns a planless card to the normal look.
		/// </summary>
		private void set_state_to_deselected(IMachMenuButtonDisplayable data, bool animated)
		{
			var card = data.GetWorkPlanDisplay();

			// m_data is still null only during the first SetData, so every row is reset there, and
			// deselect_helper makes those resets instant.
			if (m_data == null && card != null)
			{
				deselect_helper(TeamDepartmentType.TDT_ENGINE, animated);
				deselect_helper(TeamDepartmentType.TDT_AERODYNAMICS, animated);
				deselect_helper(TeamDepartmentType.TDT_SUSPENSION, animated);
			}
			else if(card != null)
			{
				deselect_helper(card.selectedType, animated);
			}
			else
			{
				set_state_to_regular(animated);
			}

			m_is_selected = false;
		}

		/// <summary>
		/// Queues the deselect animation for one row, sets its stat to the deselected colour
		/// variant using the same worker rules as select_helper, and clears the row's flag.
		/// </summary>
		private void deselect_helper(TeamDepartmentType type, bool animated)
		{
			var work_plan_display = m_data != null ? m_data.GetWorkPlanDisplay() : null;

			bool instantly_skip = (null == m_data) || !animated;

			switch (type)
			{
				case TeamDepartmentType.TDT_ENGINE:
				{
					var ani = get_animator(m_engine_animator, ANIM_DESELECT_SKILL);
					m_engine_animation_queue.Enqueue(new AnimQueueBlock(ani, instantly_skip));

					m_engine_stat.color = (work_plan_display != null && work_plan_display.engineWorker != null) ? work_plan_display.engineWorker.workComplete ? MachStyleSupplier.chassisCardDeselectedWorkDoneTextColor
					                                                                                            : MachStyleSupplier.chassisCardDeselectedFilledTextColor
					                                                                                            : MachStyleSupplier.chassisCardDeselectedUnfilledTextColor;
					break;
				}
				case TeamDepartmentType.TDT_AERODYNAMICS:
				{
					var ani = get_animator(m_aero_animator, ANIM_DESELECT_SKILL);
					m_aero_animation_queue.Enqueue(new AnimQueueBlock(ani, instantly_skip));

					m_aero_stat.color = (work_plan_display != null && work_plan_display.aerodynamicsWorker != null) ? work_plan_display.aerodynamicsWorker.workComplete ? MachStyleSupplier.chassisCardDeselectedWorkDoneTextColor
					                                                                                              : MachStyleSupplier.chassisCardDeselectedFilledTextColor
					                                                                                              : MachStyleSupplier.chassisCardDeselectedUnfilledTextColor;
					break;
				}
				case TeamDepartmentType.TDT_SUSPENSION:
				{
					var ani = get_animator(m_suspension_animator, ANIM_DESELECT_SKILL);
					m_suspension_animation_queue.Enqueue(new AnimQueueBlock(ani, instantly_skip));

					m_suspension_stat.color = (work_plan_display != null && work_plan_display.suspensionWorker != null) ? work_plan_display.suspensionWorker.workComplete ? MachStyleSupplier.chassisCardDeselectedWorkDoneTextColor
																												  : MachStyleSupplier.chassisCardDeselectedFilledTextColor
																												  : MachStyleSupplier.chassisCardDeselectedUnfilledTextColor;
					break;
				}
				default:
				{
					break;
				}
			}

			// Runs for every type, including the default case, so a type whose integer value is
			// outside 0..2 throws here.
			m_selected_department[(int)type] = false;
		}

		private void set_state_to_disabled()
		{
			
		}

		/// <summary>
		/// Rebuilds all widgets from data. The cases are: null data gives a blank slot, data
		/// without a plan gives an empty or available slot, and data with a plan gives the full
		/// card with per-department worker previews.
		/// </summary>
		void update_visuals(IMachMenuButtonDisplayable data)
		{
			if (data != null)
			{
				var plan = data.GetWorkPlanDisplay();

				foreach (GameObject obj in m_chassis_displays)
				{
					obj.SetActive(plan != null);
				}

				if (plan != null)
				{
					m_title_repair_background.SetActive(plan.chassis.needsRepairs);
					// GetInt() is treated as a zero-based slot index, so 0 displays CAR 1.
					m_car_number.text = plan.chassis.needsRepairs ? "NEEDS REPAIR" : "CAR " + (data.GetInt() + 1);
					m_type_name.text = plan.chassis.name;
					m_car_number.color = plan.chassis.needsRepairs ? MachStyleSupplier.chassisSubtitleAlternativeColor : MachStyleSupplier.chassisSubtitlePrimaryColor; 

					m_empty_display.SetActive(plan == null);

					// Skipped during DoWork so a refresh cannot overwrite the before or after
					// value while the animation is showing it.
					if (!m_is_animating_work)
					{
						m_engine_stat.text = plan.chassis.engine.ToString();
						m_aero_stat.text = plan.chassis.aerodynamics.ToString();
						m_suspension_stat.text = plan.chassis.suspension.ToString();
					}

					bool hasEngineWorker = plan.engineWorker != null;
					m_engine_worker_stat_value.gameObject.SetActive(hasEngineWorker);
					// Overrides the previous call: the preview is visible only when a worker is
					// assigned and that worker's work is still pending.
					m_engine_worker_stat_value.gameObject.SetActive(hasEngineWorker ? !plan.engineWorker.workComplete : false);
					// Engine cap is GetInt2(). Example: stat 7 and skill 4 against a cap of 10
					// gives 11 ≥ 10, so the card counts as maxed.
					bool engineMaxedOut = hasEngineWorker ? (plan.engineWorker.workComplete ? plan.chassis.engine >= data.GetInt2() : plan.chassis.engine + plan.engineWorker.engineSkill >= data.GetInt2()) : false;
					// The label only shows for pending work, so the completed-work branch above
					// never makes it visible.
					m_engine_max_label.gameObject.SetActive(engineMaxedOut && !plan.engineWorker.workComplete);
					m_engine_accent_color.gameObject.SetActive(hasEngineWorker);

					if (hasEngineWorker)
					{
						m_engine_work_complete_checkmark.gameObject.SetActive(plan.engineWorker.workComplete);
						m_engine_caret.SetActive(!plan.engineWorker.workComplete);

						if (!plan.engineWorker.workComplete)
						{
							// The sum and the cap go through iMin to produce the preview text that
							// DoWork later copies into the stat.
							int result = DORNEMEXMath.iMin(plan.chassis.engine + plan.engineWorker.engineSkill, data.GetInt2());
							m_engine_worker_stat_value.text = result.ToString();
						}

						// The showEmployee flag is raised again when the photo changes or the
						// image object is inactive, and the new sprite is applied.
						if (m_engine_employee_image.sprite != plan.engineWorker.photo || !m_engine_employee_image.gameObject.activeSelf)
						{
							m_engine_animator.SetBool("showEmployee", true);
							m_engine_employee_image.sprite = plan.engineWorker.photo;
						}
					}
					else
					{
						m_engine_work_complete_checkmark.gameObject.SetActive(false);
						m_engine_caret.SetActive(false);
						// The old sprite is left in place, so this runs again on every refresh
						// after a worker is removed.
						if (m_engine_employee_image.sprite != null)
						{
							m_engine_animator.SetBool("showEmployee", false);
						}
					}

					bool hasAeroWorker = plan.aerodynamicsWorker != null;
					m_aero_worker_stat_value.gameObject.SetActive(hasAeroWorker);
					m_aero_work_complete_checkmark.gameObject.SetActive(hasAeroWorker ? plan.aerodynamicsWorker.workComplete : false);
					// Same rules as the engine row, with the aerodynamics cap taken from
					// GetInt3().
					bool aeroMaxedOut = hasAeroWorker ? (plan.aerodynamicsWorker.workComplete ? plan.chassis.aerodynamics >= data.GetInt3() : plan.chassis.aerodynamics + plan.aerodynamicsWorker.aerodynamicsSkill >= data.GetInt3()) : false;
					m_aero_max_label.gameObject.SetActive(aeroMaxedOut && !plan.aerodynamicsWorker.workComplete);
					m_aero_accent_color.gameObject.SetActive(hasAeroWorker);

					if (hasAeroWorker)
					{
						// Overrides the activation above: the preview is visible only while this
						// worker's work is pending.
						m_aero_worker_stat_value.gameObject.SetActive(!plan.aerodynamicsWorker.workComplete);
						m_aero_caret.SetActive(!plan.aerodynamicsWorker.workComplete);

						if (!plan.aerodynamicsWorker.workComplete)
						{
							int result = DORNEMEXMath.iMin(plan.aerodynamicsWorker.aerodynamicsSkill + plan.chassis.aerodynamics, data.GetInt3());
							m_aero_worker_stat_value.text = result.ToString();
						}

						if (m_aero_employee_image.sprite != plan.aerodynamicsWorker.photo || !m_aero_employee_image.gameObject.activeSelf)
						{
							m_aero_animator.SetBool("showEmployee", true);
							m_aero_employee_image.sprite = plan.aerodynamicsWorker.photo;
						}
					}
					else
					{
						m_aero_caret.SetActive(false);
						if (m_aero_employee_image.sprite != null)
						{
							m_aero_animator.SetBool("showEmployee", false);
						}
					}

					bool hasSuspensionWorker = plan.suspensionWorker != null;
					m_suspension_worker_stat_value.gameObject.SetActive(hasSuspensionWorker);
					m_susp_work_complete_checkmark.gameObject.SetActive(hasSuspensionWorker ? plan.suspensionWorker.workComplete : false);
					// Same rules as the engine row, with the suspension cap taken from GetInt4().
					bool suspensionMaxedOut = hasSuspensionWorker ? (plan.suspensionWorker.workComplete ? plan.chassis.suspension >= data.GetInt4() : plan.chassis.suspension + plan.suspensionWorker.suspensionSkill >= data.GetInt4()) : false;
					m_suspension_max_label.gameObject.SetActive(suspensionMaxedOut && !plan.suspensionWorker.workComplete);
					m_suspension_accent_color.gameObject.SetActive(hasSuspensionWorker);

					if (hasSuspensionWorker)
					{
						m_suspension_worker_stat_value.gameObject.SetActive(!plan.suspensionWorker.workComplete);
						m_suspension_caret.SetActive(!plan.suspensionWorker.workComplete);

						if (!plan.suspensionWorker.workComplete)
						{
							int result = DORNEMEXMath.iMin(plan.suspensionWorker.suspensionSkill + plan.chassis.suspension, data.GetInt4());
							m_suspension_worker_stat_value.text = result.ToString();
						}

						if (m_suspension_employee_image.sprite != plan.suspensionWorker.photo || !m_suspension_employee_image.gameObject.activeSelf)
						{
							m_suspension_animator.SetBool("showEmployee", true);
							m_suspension_employee_image.sprite = plan.suspensionWorker.photo;
						}
					}
					else
					{
						m_suspension_caret.SetActive(false);
						if (m_suspension_employee_image.sprite != null)
						{
							m_suspension_animator.SetBool("showEmployee", false);
						}
					}
				}
				else
				{
					// For a planless slot, GetBool() decides whether it is offered as available.
					m_is_available = data.GetBool();
					m_empty_display.SetActive(true);
					m_available_display.SetActive(m_is_available);
					// Example: GetInt() 1 with the slot available reads CAR 2 AVAILABLE; an
					// unavailable slot reads CAR 2 and shows the outline instead.
					m_empty_slot_title.text = string.Format(m_is_available ? "CAR {0} AVAILABLE" : "CAR {0}", data.GetInt() + 1);
					m_empty_outline.SetActive(!m_is_available);
				}
			}
			else
			{
				// Null data hides every chassis widget and the checkmarks, leaving only the bare
				// empty display.
				m_empty_display.SetActive(true);
				m_available_display.SetActive(false);
				m_empty_outline.SetActive(false);
				m_engine_work_complete_checkmark.gameObject.SetActive(false);
				m_aero_work_complete_checkmark.gameObject.SetActive(false);
				m_susp_work_complete_checkmark.gameObject.SetActive(false);

				foreach (GameObject obj in m_chassis_displays)
				{
					obj.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Snaps the button animator to the normal state without animating.
		/// </summary>
		private void OnAwake()
		{
			set_state_to_regular(false);
		}

		/// <summary>
		/// Queues advance only while the object is active, since Update runs only then.
		/// </summary>
		private void Update()
		{
			update_queues();
		}

		/// <summary>
		/// Advances each department queue by one step per frame. An idle queue starts its front
		/// entry (or jumps it to its end) and marks itself playing; a playing queue dequeues the
		/// front once it reports done. Because start and completion check fall on separate frames,
		/// even instant entries take at least two frames each, and departments advance
		/// independently.
		/// </summary>
		private void update_queues()
		{
			if (!m_engine_anim_playing)
			{
				if (m_engine_animation_queue.Count > 0)
				{
					// Get next animation
					if (m_engine_animation_queue.Peek().shouldPlayInstantly)
					{
						// The entry stays at the front until a later frame sees it done, so the
						// next entry cannot start in the same frame.
						m_engine_animation_queue.Peek().animator.SkipToEnd();
					}
					else
					{
						StartCoroutine(m_anim_system.PlayTransition(m_engine_animation_queue.Peek().animator, true));
					}

					m_engine_anim_playing = true;
				}
			}
			else
			{
				if (m_engine_animation_queue.Count > 0)
				{
					// Check if our animation is done
					if (m_engine_animation_queue.Peek().animator.IsDone())
					{
						m_engine_animation_queue.Dequeue();
						m_engine_anim_playing = false;
					}
				}
			}

			if (!m_aero_anim_playing)
			{
				if (m_aero_animation_queue.Count > 0)
				{
					// Get next animation
					if (m_aero_animation_queue.Peek().shouldPlayInstantly)
					{
						m_aero_animation_queue.Peek().animator.SkipToEnd();
					}
					else
					{
						StartCoroutine(m_anim_system.PlayTransition(m_aero_animation_queue.Peek().animator, true));
					}

					m_aero_anim_playing = true;
				}
			}
			else
			{
				if (m_aero_animation_queue.Count > 0)
				{
					// Check if our animation is done
					if (m_aero_animation_queue.Peek().animator.IsDone())
					{
						m_aero_animation_queue.Dequeue();
						m_aero_anim_playing = false;
					}
				}
			}

			if (!m_suspension_anim_playing)
			{
				if (m_suspension_animation_queue.Count > 0)
				{
					// Get next animation
					if (m_suspension_animation_queue.Peek().shouldPlayInstantly)
					{
						m_suspension_animation_queue.Peek().animator.SkipToEnd();
					}
					else
					{
						StartCoroutine(m_anim_system.PlayTransition(m_suspension_animation_queue.Peek().animator, true));
					}

					m_suspension_anim_playing = true;
				}
			}
			else
			{
				if (m_suspension_animation_queue.Count > 0)
				{
					// Check if our animation is done
					if (m_suspension_animation_queue.Peek().animator.IsDone())
					{
						m_suspension_animation_queue.Dequeue();
						m_suspension_anim_playing = false;
					}
				}
			}
		}

		// convenient creator
		private DORNEMEXAnimator get_animator(Animator animator, string anim_state_name)
		{
			// Returns a new DORNEMEXAnimator on each call. DoWork passes the same instance to the
			// queue and to work_helper, so the waiter tracks exactly the animation the queue
			// plays.
			return new DORNEMEXAnimator(animator, anim_state_name, false);
		}

		/// <summary>
		/// Waits at least one frame, then keeps yielding until the animation reports done.
		/// </summary>
		private IEnumerator work_helper(DORNEMEXAnimator anim)
		{
			do
			{
				yield return null;
			} while (!anim.IsDone());
		}

		/// <summary>
		/// Unity's WaitForSeconds uses scaled game time.
		/// </summary>
		private IEnumerator wait_helper(float time)
		{
			yield return new WaitForSeconds(time);
		}

		/// <summary>
		/// Copies the preview text into the stat text, so the row shows the post-work value; this
		/// relies on update_visuals having set the preview beforehand.
		/// </summary>
		private void mid_animation_helper(TeamDepartmentType type)
		{
			switch (type)
			{
				case TeamDepartmentType.TDT_ENGINE:
				{
					m_engine_stat.text = m_engine_worker_stat_value.text;
					break;
				}
				case TeamDepartmentType.TDT_AERODYNAMICS:
				{
					m_aero_stat.text = m_aero_worker_stat_value.text;
					break;
				}
				case TeamDepartmentType.TDT_SUSPENSION:
				{
					m_suspension_stat.text = m_suspension_worker_stat_value.text;
					break;
				}
			}
		}

		/// <summary>
		/// Plays the work sequence for every department whose worker is assigned and not yet
		/// complete. The first stage is the work animations in parallel, then the stats switch to
		/// their new values, then a one-second pause, then the checkmark animations in parallel.
		/// Without stored data or a work plan it returns at once.
		/// </summary>
		public IEnumerator DoWork(int chassis_number)
		{
			var work_plan = m_data != null ? m_data.GetWorkPlanDisplay() : null;

			if (work_plan != null)
			{
				// Pauses before doing the animations so that the numbers appear after the building is done
				yield return wait_helper(0.05f * chassis_number);

				// Before this point the coroutine waits 0.05 s per chassis number, so chassis 3
				// starts 0.15 s later than chassis 0.
				bool did_engine_work = false;
				bool did_aero_work = false;
				bool did_suspension_work = false;

				// The waiters in these lists only poll animators; the queued entries are what
				// actually start the animations in Update.
				List<IEnumerator> work_anims = new List<IEnumerator>();
				List<IEnumerator> work_done_anims = new List<IEnumerator>();

				// Add animations
				if (work_plan.engineWorker != null && !work_plan.engineWorker.workComplete)
				{
					// Play the animation for doing work on engine
					var ani = get_animator(m_engine_animator, ANIM_DO_WORK);
					m_engine_animation_queue.Enqueue(new AnimQueueBlock(ani, false));
					work_anims.Add(work_helper(ani));

					// Add the checkbox expand animation
					var done_ani = get_animator(m_engine_animator, ANIM_SHOW_WORK_DONE);
					// Queued behind DoWork in the same queue, so it starts as soon as the work
					// animation is dequeued, not after the one-second pause below.
					m_engine_animation_queue.Enqueue(new AnimQueueBlock(done_ani, false));
					work_done_anims.Add(work_helper(done_ani));

					did_engine_work = true;
				}

				if (work_plan.aerodynamicsWorker != null && !work_plan.aerodynamicsWorker.workComplete)
				{
					// Play the animation for doing work on aerodynamics
					var ani = get_animator(m_aero_animator, ANIM_DO_WORK);
					m_aero_animation_queue.Enqueue(new AnimQueueBlock(ani, false));
					work_anims.Add(work_helper(ani));

					// Add the checkbox expand animation
					var done_ani = get_animator(m_aero_animator, ANIM_SHOW_WORK_DONE);
					m_aero_animation_queue.Enqueue(new AnimQueueBlock(done_ani, false));
					work_done_anims.Add(work_helper(done_ani));

					did_aero_work = true;
				}

				if (work_plan.suspensionWorker != null && !work_plan.suspensionWorker.workComplete)
				{
					// Play the animation for doing work on suspension
					var ani = get_animator(m_suspension_animator, ANIM_DO_WORK);
					m_suspension_animation_queue.Enqueue(new AnimQueueBlock(ani, false));
					work_anims.Add(work_helper(ani));

					// Add the checkbox expand animation
					var done_ani = get_animator(m_suspension_animator, ANIM_SHOW_WORK_DONE);
					m_suspension_animation_queue.Enqueue(new AnimQueueBlock(done_ani, false));
					work_done_anims.Add(work_helper(done_ani));

					did_suspension_work = true;
				}

				// Without pending work, nothing is queued and the stats are left as they are.
				if (did_engine_work || did_aero_work || did_suspension_work)
				{
					// Held until the checkmark stage finishes, so update_visuals keeps the swapped
					// stat texts.
					m_is_animating_work = true;

					// Play the animation queues for the skill
					yield return ParallelCoroutine.StartCoroutine(work_anims);

					// Display the "after" value numbers
					if (did_engine_work)
					{
						// Runs only after every department's work animation has finished.
						mid_animation_helper(TeamDepartmentType.TDT_ENGINE);
					}
					if (did_aero_work)
					{
						mid_animation_helper(TeamDepartmentType.TDT_AERODYNAMICS);
					}
					if (did_suspension_work)
					{
						mid_animation_helper(TeamDepartmentType.TDT_SUSPENSION);
					}

					// Wait 1 second for you to see the value updating
					yield return wait_helper(1.0f);

					// Play the animation queues for the chevron -> checkbox
					yield return ParallelCoroutine.StartCoroutine(work_done_anims);

					// From here, update_visuals again writes the chassis stats into the stat
					// texts.
					m_is_animating_work = false;
				}
			}
		}

		/// <summary>
		/// Linear interpolation per channel, alpha included.
		/// </summary>
		private Color _lerp_color(Color col1, Color col2, float t)
		{
			var result = new Color
			{
				r = Mathf.Lerp(col1.r, col2.r, t),
				g = Mathf.Lerp(col1.g, col2.g, t),
				b = Mathf.Lerp(col1.b, col2.b, t),
				a = Mathf.Lerp(col1.a, col2.a, t),
			};
			return result;
		}

		/// <summary>
		/// Refreshes the widgets, applies colours and state for enabled data, and only then stores
		/// the data. Keeping m_data unassigned until the end lets the branches below recognise the
		/// first fill by m_data being null.
		/// </summary>
		void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
		{
			// Runs first so m_is_available and the widgets reflect the new data before the
			// selection state is applied.
			update_visuals(data);

			// Only enabled data gets the department colours and the selected or deselected look.
			if (data.IsEnabled())
			{
				Color engineColor = MachStyleSupplier.chassisEngineColor;
				Color aeroColor = MachStyleSupplier.chassisAeroColor;
				Color suspColor = MachStyleSupplier.chassisSuspensionColor;

				m_engine_worker_stat_value.color = engineColor;
				m_aero_worker_stat_value.color = aeroColor;
				m_suspension_worker_stat_value.color = suspColor;

				m_engine_accent_color.color = engineColor;
				m_aero_accent_color.color = aeroColor;
				m_suspension_accent_color.color = suspColor;

				Color mixedColor = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				// With t = 0.2 each checkmark is 80 % department colour and 20 % half-transparent
				// white; an opaque department colour ends at alpha 1 + (0.5 − 1) × 0.2 = 0.9.
				m_engine_work_complete_checkmark.color = _lerp_color(engineColor, mixedColor, 0.2f);
				m_aero_work_complete_checkmark.color = _lerp_color(aeroColor, mixedColor, 0.2f);
				m_susp_work_complete_checkmark.color = _lerp_color(suspColor, mixedColor, 0.2f);

				// HACK: start to play the done animation for work that was already done
				if (m_data == null)
				{
					var card = data != null ? data.GetWorkPlanDisplay() : null;
					// On the first fill, already completed work is queued as instant work and
					// checkmark entries, so those rows land on their finished look without
					// replaying the sequence.
					if (card != null && card.engineWorker != null && card.engineWorker.workComplete)
					{
						m_engine_animation_queue.Enqueue(new AnimQueueBlock(get_animator(m_engine_animator, ANIM_DO_WORK), true));
						m_engine_animation_queue.Enqueue(new AnimQueueBlock(get_animator(m_engine_animator, ANIM_SHOW_WORK_DONE), true));
					}
					if (card != null && card.aerodynamicsWorker != null && card.aerodynamicsWorker.workComplete)
					{
						m_aero_animation_queue.Enqueue(new AnimQueueBlock(get_animator(m_aero_animator, ANIM_DO_WORK), true));
						m_aero_animation_queue.Enqueue(new AnimQueueBlock(get_animator(m_aero_animator, ANIM_SHOW_WORK_DONE), true));
					}
					if (card != null && card.suspensionWorker != null && card.suspensionWorker.workComplete)
					{
						m_suspension_animation_queue.Enqueue(new AnimQueueBlock(get_animator(m_suspension_animator, ANIM_DO_WORK), true));
						m_suspension_animation_queue.Enqueue(new AnimQueueBlock(get_animator(m_suspension_animator, ANIM_SHOW_WORK_DONE), true));
					}
				}

				// Set the visual state depending on its selected status
				if (m_is_selected)
				{
					// Applied without animation so a data refresh keeps the current selection look
					// and does not replay it.
					set_state_to_selected(data, false);
				}
				else
				{
					set_state_to_deselected(data, false);
				}
			}
			else
			{
				set_state_to_disabled();
			}

			// Assigned last; the state helpers above still saw the previous value.
			m_data = data;
			// Hiding the object also pauses the animation queues, since Update stops while it is
			// inactive.
			gameObject.SetActive(m_data.IsVisible());
		}

		/// <summary>
		/// Animated selection using the data stored by the last SetData.
		/// </summary>
		void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
		{
			set_state_to_selected(m_data, true);
		}

		/// <summary>
		/// Interaction has no effect on this card; the coroutine ends immediately.
		/// </summary>
		IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
		{
			yield break;
		}

		/// <summary>
		/// Animated deselection for enabled data; disabled data goes to the disabled state instead.
		/// </summary>
		void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
		{
			if (m_data.IsEnabled())
			{
				set_state_to_deselected(m_data, true);
			}
			else
			{
				set_state_to_disabled();
			}
		}

		/// <summary>
		/// These queries delegate to the stored data, so they need SetData to have run first.
		/// </summary>
		bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled()
		{
			return m_data.IsEnabled();
		}

		bool IMachListable<IMachMenuButtonDisplayable>.IsSelectable()
		{
			return m_data.IsSelectable();
		}

		bool IMachListable<IMachMenuButtonDisplayable>.IsVisible()
		{
			return m_data.IsVisible();
		}
	}
}
