using System;

using System.Collections;

using UnityEngine;
using UnityEngine.SceneManagement;

using DORNEMEX.GameState;
using DORNEMEX.Input;
using DORNEMEX.UI;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;

namespace DORNEMEX
{
  /// <summary>
  /// Trial gating: counts trial races through platform entitlements and shows a store upsell when
  /// none are left.
  /// </summary>
  public static class GameTrial
  {
    private static EntitlementLicenseType get_lic_for_none()
    {
      //there are some DORNEMEX internal builds that are "trial" builds but not associated with
      //pretty much anything.  We have "none" for those.  This removes their trialedness,
      //but should be the only place this applies.
      if(Policy.IsReleaseBuild()){return EntitlementLicenseType.TRIAL;}
      else {return EntitlementLicenseType.FULL;}
    }

    //this is more a title problem, and might be better creeping up higher
    //into Program.USHeat3.Common.Constants.cs, but this is a system that
    //manages IPlatformFeatures and down, and those guys don't need to know
    //about Program.*, really.
    
    //We use different product ids for different stores.  So, we'll program
    //them all here, and just pick out the one we want when we need it
    private static MarketplaceProductPlatformId get_marketplace_product_id()
    {
      return new MarketplaceProductPlatformId()
      { 
        ps4_id = "PS4_PRODUCT_ID", 
        xb1_id = "XB1_PRODUCT_ID"
      }; 
    }
    
    //if we are trial and our race count is exhausted
    //display the product page so that they can buy the game
    //Otherwise, just return, so that the game can do its normal
    //go/races business.
    private static IEnumerator do_upsell_screen()
    {
      // Loaded additively so it overlays the current scene. It is unloaded by name on every exit
      // path below.
      yield return SceneManager.LoadSceneAsync( "TrialUpSell", LoadSceneMode.Additive );

      IPlatformMarketplace market = PlatformProxy.platformUserFeatures.GetMarketplace();

      yield return market.SetMarketplaceIndicator(true);

      IPlayerControls ipc = InputSys.Global().GetPlayerControls( 0 );
      bool exit_screen = false;

      // Polls once per frame. The loop exits when IsTrial turns false or the player cancels back
      // to the title screen.
      while(!exit_screen)
      {
        if(!IsTrial())
        {
          exit_screen = true;
        }
        else
        {
          if(ipc.ButtonHit(GameDigitalControlType.UI_ACCEPT))
          {
            // After the product page returns, the loop continues and rechecks IsTrial on the next
            // frame.
            yield return market.ViewProductPage(get_marketplace_product_id());
          }
          else if(ipc.ButtonHit(GameDigitalControlType.UI_CANCEL))
          {
            ApplicationState.ReturnToScreen( ApplicationState.ScreenState.TITLE );
            exit_screen = true;
          }
        }
        yield return null;
      }

      yield return market.SetMarketplaceIndicator(false);

      yield return SceneManager.UnloadSceneAsync( "TrialUpSell" );
    }

    private static IEnumerator display_race_count(int race_cnt)
    {
      String msg;
      // Singular only for exactly 1: 1 gives "1 more race", 3 gives "3 more races".
      if(race_cnt == 1)
      {
        msg = String.Format("You may participate in {0} more race in this trial.", race_cnt);
      }
      else
      {
        msg = String.Format("You may participate in {0} more races in this trial.", race_cnt);
      }
      MachPopupHandler pop = new MachPopupHandler( HandlerAction.HA_ACCEPT, "Trial Version", msg, true );
      yield return MachUIWindowManager.DoScreen( pop );
    }
    
    //question the user's system on what their entitlements are,
    //Then decide whether we are in a trial mode.
    //If the platform can't handle trial (steam) assume we aren't
    //Otherwise, determine whether or not we are in trial mode.
	  //PS4 let's the player set a trial mode from a vendor provided splash,
	  //Otherwise, we have to decide on debug vs. Trial build, which is bad,
	  //but we deal with it.
	  //We only have enums for the different platforms:
	  //PS4 == TRIAL  - trial by splash only
	  //MICROSOFT = 1 - retail = no trial, license and demo = trial
	  //STEAM = 2     - if observer, entitlement of trial is trial, if not, then not.
	  //PSN = 3       - retail = not trial, trial = trial.  test or debug, say that we are all the same so that no one knows which is which
	  //None = 4      - trial = non retail build, to help save our bacon.  Otherwise, never trial
    public static bool IsTrial()
    {
	    IPlatformEntitlements entitlements = PlatformProxy.platformUserFeatures.GetEntitlements();
      
	    // Platforms without trial support are never trial, whatever their license says.
	    if(!entitlements.PlatformUsesGameTrial())
	    {
		    return false;
	    }
      EntitlementLicenseType lic_type = entitlements.GetTitleLicenseType();
      // NONE counts as TRIAL in release builds and FULL otherwise.
      if(lic_type == EntitlementLicenseType.NONE)
      {
        lic_type = get_lic_for_none();
      }
	    return (lic_type == EntitlementLicenseType.TRIAL);
    }
    
    //Run a network sweep into the users entitlements, since
    //they don't necessarily stay in sync with what they think
    //they have
    public static IEnumerator UpdateRaceCount()
    {
      IPlatformEntitlements entitlements = PlatformProxy.platformUserFeatures.GetEntitlements();
      // Returns the platform's enumerator without running it. Callers must yield it for the
      // refresh to happen.
      return entitlements.UpdateEntitlements();
    }
    
    //get the number of races left.  Just for informational purposes
	  public static int GetRacesRemaining()
    {
      IPlatformEntitlements entitlements = PlatformProxy.platformUserFeatures.GetEntitlements();
      return entitlements.GetConsumableEntitlementsRemaining(EntitlementType.TRIAL_RACE);
    }
    
    //if the player is in trial mode and our vendor has provided us
    //We need to dock their race count down when they consume a race.
    //This should be called ANY TIME they load a race scene, so that
    //we have an accurate portrayal of the number of races remaining.
    //It communicates with the vendor to see if our race countage is
    //updated.
    public static IEnumerator ConsumeRace()
    {
      // Non-trial players consume nothing.
      if(IsTrial())
      {
        IPlatformEntitlements ent = PlatformProxy.platformUserFeatures.GetEntitlements();
        yield return ent.ConsumeEntitlement(EntitlementType.TRIAL_RACE);
      }
    }
    
    //this is called while entering the apps mode that you want to
    //be trial dependant.  Ie, creation mode and race mode probably should
    //restartsociety the code if the user is at zero.  Also, display the trial
    //dialog stating how many races are remaining if requested by the call
    //this is done for races entering the races.
    public static IEnumerator MaybeDisplayTrialInfo(bool display_races_remaining)
    {
	    if(IsTrial())
      {
        // The count is refreshed first, so the zero check below uses the platform's latest value.
        yield return UpdateRaceCount();//everytime we enter something trial, obviously something is about to happen.
	      int races_remaining = GetRacesRemaining();
        // At zero the upsell screen runs and the remaining-races popup is skipped.
        if(races_remaining == 0)
	      {
		      yield return do_upsell_screen();
	      }
	      else if(display_races_remaining)
	      {
		      yield return display_race_count(races_remaining);
	      }
      }
    }
  }
}
