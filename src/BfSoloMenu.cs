/*
 * Base class for the game's menus. It remembers the menu's start position and restores it on
 * unload, reports an event on load for four menu types, and moves either the camera or the menu
 * depending on IsMainMenu. The Notify methods bracket show and hide animations: they set
 * IsDuringAnimation and call the overridable hooks.
 */
using UnityEngine;

public class BfSoloMenu : MenuEventCallback {

	private bool isDuringAnimation;

	private Vector3 initPosition;
	
	public GameObject FramePart;
	public GameObject[] FrameObjects;
	
	public GameObject[] FloatingObjects;
	
	public bool IsMainMenu = true;
	
	public bool UseBottomGradient = true;
	
	public bool IsDuringAnimation {
		get { return isDuringAnimation; }
		private set { isDuringAnimation = value; }
	}
	
	public override void Initialize ()
	{
		// Captured once so that OnUnload can undo any move made by EmplaceCurrentMenuToCamera.
		initPosition = transform.position;
	}

	public override void OnLoad ()
	{
		// These are separate ifs keyed on the concrete subclass, not an else-if chain.
		if(this is MainMenu) {
			SwrveManager.ReportEvent(SwrveManager.Events.MenuMain);
		}
		if(this is ShopMenu) {
			SwrveManager.ReportEvent(SwrveManager.Events.MenuShop);
		}
		if(this is OutOfLifeMenu) {
			SwrveManager.ReportEvent(SwrveManager.Events.MenuLives);
		}
		if(this is GameMenu) {
			SwrveManager.ReportEvent(SwrveManager.Events.MenuPlay);
		}
	
		// A main menu brings the camera to itself and attaches the shared top part; any other menu
		// is moved to the camera instead.
		if(IsMainMenu) {
			EmplaceCameraToCurrentMenu();
			TopMenuPart.Instance.AttachToMenu(MenuManager);
		} else {
			EmplaceCurrentMenuToCamera();
		}
	}

	public override void OnUnload()
	{	
		transform.position = initPosition;
		
		// Cancels the scheduled tasks owned by this menu's object, so none of them run after it
		// unloads.
		Scheduler.Instance.CancelTasksFromOwner(gameObject);
	}
	
	public override void OnBecomeTopMenu (string previousTopMenuName)
	{
		TopMenuPart.Instance.SetBottomGradientVisible(UseBottomGradient);
	}

	#region Animations

	public void NotifyHideAnimationStarted() {
		isDuringAnimation = true;
		BeforeHideAnimation();
	}

	public void NotifyHideAnimationFinished() {
		isDuringAnimation = false;
		AfterHideAnimation();
	}

	public void NotifyShowAnimationStarted() {
		isDuringAnimation = true;
		BeforeShowAnimation();
	}

	public void NotifyShowAnimationFinished() {
		isDuringAnimation = false;
		AfterShowAnimation();
	}

	// ======== Before Hide

	public virtual void BeforeHideAnimation() {}
	
	// ======== After Hide

	public virtual void AfterHideAnimation() {}

	// ======== Animate Hide

	public virtual void AnimateHide(ActionDelegate onFinish) { 
		// The default has no animation and finishes at once, so callers waiting on onFinish still
		// continue.
		if(onFinish != null) { 
			onFinish(); 
		}
	}

	// ======== Before Show

	public virtual void BeforeShowAnimation() {}
	
	// ======== After Show
	
	public virtual void AfterShowAnimation() {}
	
	// ======== Animate Show
	
	public virtual void AnimateShow(ActionDelegate onFinish) { 
		if(onFinish != null) { 
			onFinish(); 
		}
	}

	// ======= Public callbacks
	public virtual void OnRemoteDataChanged() {}

	#endregion Animations

}
