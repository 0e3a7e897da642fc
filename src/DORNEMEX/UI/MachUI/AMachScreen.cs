using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.Utility;


namespace DORNEMEX.UI.MachUI
{

	/**
		This class implements IMachScreen. IMachScreen is the wrapper interface 
		that knows how to present different kinds of animations, such as the
		screen transitions on and off.
		
		The IMachScreen is paired to an IMachScreenHandler, the "code" that knows how to manage
		choices.
	*/
	public abstract class AMachScreen : UnityEngine.MonoBehaviour, IMachScreen
	{
		/// <summary>
		/// When set through OverridePopup, this replaces the serialized m_is_popup; null means the
		/// inspector value is used.
		/// </summary>
		private bool? m_popup_override = null;

		/** Lets a screen skip its transition off animations.
		*/
		private bool m_skip_transition_off = false;
		
		/// <summary>
		/// Read by the handler's Init to decide whether its transition off waits for the next
		/// screen, so changing it after Init has no effect there.
		/// </summary>
		[SerializeField]
		protected bool m_is_popup = false;

		/* True: no sounds will be made by this screen.
		   false: the handler plays sounds for this screen.
		*/
		[SerializeField]
		protected bool m_is_silent = false;

		/// <summary>
		/// Null until IMachScreen.Init runs, so Update checks it; the transition coroutines assume
		/// Init has already run.
		/// </summary>
		protected DORNEMEXAnimationSystem m_anim_system;

		protected MessageHandlerRegistry m_msg_handler_registry;

		/// <summary>
		/// Fetched in Awake and never null-checked, so every screen object needs a CanvasGroup.
		/// </summary>
		private CanvasGroup m_canvas_group;


		/// <summary>
		/// Alpha is raised to 1 before the animations start; Awake left it at 0, so the screen
		/// stays hidden until this runs.
		/// </summary>
		private IEnumerator transition_on()
		{
			m_canvas_group.alpha = 1f;

			/* Here we set up the basic transition task we want.
			 */
			List<IEnumerator> transition_ons = new List<IEnumerator>();
			// Yields nothing when the object is inactive or its Animator lacks the state, so
			// mach_transition_on alone decides the duration then.
			transition_ons.Add( AnimationHelper.MaybePlayAnimation( m_anim_system, this, AnimationHelper.SCREEN_TRANSITION_ON ) );
			transition_ons.Add(mach_transition_on());

			/* Run the screen animation and the subclass transition in parallel.
			 */
			yield return ParallelCoroutine.StartCoroutine( transition_ons );
		}
		
		private IEnumerator transition_off()
		{
			// When skipping, no animation plays and the screen's alpha is left as it was, but
			// running animations are still killed below.
			if ( !m_skip_transition_off )
			{
				List<IEnumerator> transition_offs = new List<IEnumerator>();
				transition_offs.Add( AnimationHelper.MaybePlayAnimation( m_anim_system, this, AnimationHelper.SCREEN_TRANSITION_OFF ) );
				transition_offs.Add( mach_transition_off() );
				yield return ParallelCoroutine.StartCoroutine( transition_offs );
			}
			// Runs whether or not the transition played, so no animation keeps driving the screen
			// after it has gone off.
			m_anim_system.KillAllAnimations();
		}

		private IEnumerator transition_on_alt()
		{
			m_canvas_group.alpha = 1f;
			
			/* Here we set up the basic transition task we want.
			 */
			List<IEnumerator> transition_ons = new List<IEnumerator>();
			// Falls back to the standard on state when the Animator has no alternate state, so
			// prefabs need not author both.
			transition_ons.Add( AnimationHelper.MaybePlayAnimation( m_anim_system, this, AnimationHelper.SCREEN_TRANSITION_ON_ALT, AnimationHelper.SCREEN_TRANSITION_ON ) );
			transition_ons.Add( mach_transition_on() );

			/* Run the screen animation and the subclass transition in parallel.
			 */
			yield return ParallelCoroutine.StartCoroutine( transition_ons );

		}


		private IEnumerator transition_off_alt()
		{
			if ( !m_skip_transition_off )
			{
				List<IEnumerator> transition_offs = new List<IEnumerator>();
				// Same fallback as the alternate on transition: the standard off state plays when
				// the alternate is missing.
				transition_offs.Add( AnimationHelper.MaybePlayAnimation( m_anim_system, this, AnimationHelper.SCREEN_TRANSITION_OFF_ALT, AnimationHelper.SCREEN_TRANSITION_OFF ) );
				transition_offs.Add( mach_transition_off() );
				yield return ParallelCoroutine.StartCoroutine( transition_offs );
			}
			m_anim_system.KillAllAnimations();
		}


		/*************** IMachScreen virtuals, called as CRTs **************/
		
		protected virtual void mach_init() {}

		/// <summary>
		/// Runs in parallel with the screen's Animator transition; the transition ends only when
		/// both have finished.
		/// </summary>
		protected virtual IEnumerator mach_transition_on() { yield break; }
		
		protected virtual IEnumerator mach_transition_off() { yield break; }
		
		
		/*************** Unity API Methods ******************/
		
		private void Awake()
		{
			// Each screen always has its fading component available.
			m_canvas_group = GetComponent<CanvasGroup>();
			// Starts invisible so nothing shows before the handler runs the transition on.
			m_canvas_group.alpha = 0.0f;
		}
		
		
		private void Start()
		{
			// Registration happens in Start rather than Awake, so the CanvasGroup fetch and zero
			// alpha of Awake always come first.
			MachUIWindowManager.RegisterScreen( this );

			update_canvas_res();
			reset_z_scale();
		}


		private void reset_z_scale()
		{
			RectTransform rTransform = GetComponent<RectTransform>();
			rTransform.localScale = Vector3.one;
		}

		private void update_canvas_res()
		{
			// On STEAM and WINDOWS only, the root is forced to a fixed 1920x1080 reference size;
			// other platforms keep the prefab's size.
			Vector2 desiredSize = new Vector2( 1920f, 1080f );
			RectTransform transform = GetComponent<RectTransform>();
			if ( is_pc() )
			{
				if ( transform.sizeDelta != desiredSize )
				{
					transform.sizeDelta = desiredSize;
				}
			}
		}

		private bool is_pc()
		{
			PlatformType.Platform platform = PlatformProxy.platformFeatures.GetPlatformType().platform;
			return platform == PlatformType.Platform.STEAM || platform ==  PlatformType.Platform.WINDOWS;
		}

		/** Called by subclasses to force the alpha to 1.  Used by toggle flip animations which expect the window to already be visible.
		*/
		protected void show_screen()
		{
			m_canvas_group.alpha = 1.0f;
		}
		
		
		private void Update()
		{
			if ( m_anim_system != null )
			{
				m_anim_system.AnimationUpdate();
			}
		}
		
		#region IMachScreen
		
		/// <summary>
		/// Must run before any action, value or skip call, since those go through
		/// m_msg_handler_registry and m_anim_system created here.
		/// </summary>
		void IMachScreen.Init()
		{
			m_anim_system = new DORNEMEXAnimationSystem();
			m_msg_handler_registry = new MessageHandlerRegistry();
			
			/* These actions are run as coroutines by the handler to drive the screen transitions.
			 */
			m_msg_handler_registry.RegisterAction("TransitionOn", new MessageHandlerRegistry.CrtAction( transition_on ));
			// The names registered here must match the strings the handler passes to DoAction.
			m_msg_handler_registry.RegisterAction("TransitionOff", new MessageHandlerRegistry.CrtAction( transition_off ));

			m_msg_handler_registry.RegisterAction( "TransitionOnAlt", new MessageHandlerRegistry.CrtAction( transition_on_alt ) );
			m_msg_handler_registry.RegisterAction( "TransitionOffAlt", new MessageHandlerRegistry.CrtAction( transition_off_alt ) );

			// Called last, so subclasses can register further actions and use the animation
			// system.
			mach_init();
		}
		
		bool IMachScreen.HasImmediateAction(string name)
		{
			return m_msg_handler_registry.HasImmediateAction(name);
		}
		
		bool IMachScreen.HasImmediateAction<T>(string name, T t) 
		{
			return m_msg_handler_registry.HasImmediateAction(name, t);
		}
		
		bool IMachScreen.HasAction(string name)
		{
			return m_msg_handler_registry.HasAction(name);
		}
		
		bool IMachScreen.HasAction<T>(string name, T t) 
		{
			return m_msg_handler_registry.HasAction(name, t);
		}
		
		void IMachScreen.DoImmediateAction(string name)
		{
			m_msg_handler_registry.DoImmediateAction(name);
		}
		
		void IMachScreen.DoImmediateAction<T>(string name, T t) 
		{
			m_msg_handler_registry.DoImmediateAction(name, t);
		}
		
		IEnumerator IMachScreen.DoAction(string name)  
		{
			yield return m_msg_handler_registry.DoAction(name);
		}
		
		IEnumerator IMachScreen.DoAction<T>(string name, T t)
		{
			yield return m_msg_handler_registry.DoAction(name, t);
		}
		
		TResult IMachScreen.GetValue<TResult>(string name)
		{
			return m_msg_handler_registry.GetValue<TResult>(name);
		}
		
		TResult IMachScreen.GetValue<T, TResult>(string name, T t) 
		{
			return m_msg_handler_registry.GetValue<T,TResult>(name, t);
		}

		bool IMachScreen.SkipAnimation()
		{
			// The return value tells the handler whether the press was used; the handler then
			// clears its input.
			return m_anim_system.PressSkipButton();
		}

		void IMachScreen.SetSkipTransitionOff(bool skip_transition_off)
		{
			m_skip_transition_off = skip_transition_off;
		}

		GameObject IMachScreen.GetGameObject()
		{
			return this.gameObject;
		}

		void IMachScreen.OverridePopup(bool is_popup)
		{
			m_popup_override = is_popup;
		}

		bool IMachScreen.IsPopup()
		{
		       // An override set once stays in force; nothing here resets it to null.
		       return m_popup_override == null ? m_is_popup : (bool)m_popup_override;
		}
		
		bool IMachScreen.IsSilent()
		{
			return m_is_silent;
		}
		#endregion IMach
	}
}
