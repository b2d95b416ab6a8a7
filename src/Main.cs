/*
 * Changes what happens to heroes held prisoner by the player, in the main party or in a settlement
 * owned by the player clan. Harmony applies both prefixes when SubModule starts up. A prefix that
 * returns false skips the game's own method. One prefix blocks ransom consideration for these
 * prisoners. The other replaces their daily escape roll with its own and reports escapes through
 * SubModule.LogMessage.
 */
using HarmonyLib;
using System.Linq;
using TaleWorlds.CampaignSystem;
using TaleWorlds.MountAndBlade;
using TaleWorlds.Core;
using TaleWorlds.CampaignSystem.SandBox.CampaignBehaviors.BarterBehaviors;
using TaleWorlds.CampaignSystem.Actions;
using TaleWorlds.CampaignSystem.SandBox.CampaignBehaviors;

namespace TruePrisoners
{
    [HarmonyPatch(typeof(DiplomaticBartersBehavior))]
    [HarmonyPatch("ConsiderRansomPrisoner")]
    class PrisonerFreedomOverride
    {
        /// <summary>
        /// Harmony binds the parameter by its name, so it must stay "hero" to receive the original
        /// method's argument.
        /// </summary>
        public static bool Prefix(TaleWorlds.CampaignSystem.Hero hero)
        {
            bool runOriginal = true;

            //If a prisoner is held by the player, prevent game from automatically releasing them
            if (hero.PartyBelongedToAsPrisoner == PartyBase.MainParty || (hero.PartyBelongedToAsPrisoner.IsSettlement && hero.PartyBelongedToAsPrisoner.Settlement.OwnerClan == Clan.PlayerClan))
            {
                    runOriginal = false;                
            }
            return runOriginal;
        }
    }

    [HarmonyPatch(typeof(PrisonerEscapeCampaignBehavior))]
    [HarmonyPatch("DailyHeroTick")]
    class ReducedEscape
    {
        public static bool Prefix(TaleWorlds.CampaignSystem.Hero hero)
        {
            bool runOriginal = true;
            string message = "";

            //Reduce the chance of prisoners held by the player escaping
            if (hero.IsPrisoner && hero.PartyBelongedToAsPrisoner != null && hero != TaleWorlds.CampaignSystem.Hero.MainHero)
            {
                if (hero.PartyBelongedToAsPrisoner == PartyBase.MainParty || (hero.PartyBelongedToAsPrisoner.IsSettlement && hero.PartyBelongedToAsPrisoner.Settlement.OwnerClan == Clan.PlayerClan))
                {
                    // This 0.1% daily chance stays in force when the holding party is neither
                    // mobile nor a settlement.
                    float chance = .001F;
                    message = "has escaped";
                    if(hero.PartyBelongedToAsPrisoner.IsMobile)
                    {
                        //If in a mobile party, use a higher escape chance
                        chance=.005F;
                        message = "slipped away from his guards and escaped";
                    }
                    else if (hero.PartyBelongedToAsPrisoner.IsSettlement)
                    {
                        //If in a settlement, prevent any chance of escape
                        chance=0;
                        message = "is missing from his cell";
                    }

                    //Check for escape
                    if (MBRandom.RandomFloat <= chance)
                    {
                        SubModule.LogMessage(hero.Name + " " + message);
                        EndCaptivityAction.ApplyByEscape(hero);               
                    }
                    // The original method is skipped whether or not the prisoner escaped, so the
                    // game's own escape roll never adds to this one. Other prisoners fall through
                    // to the original.
                    runOriginal = false;
                }
            }
            return runOriginal;
        }
    }
     public class SubModule : MBSubModuleBase
    {
        protected override void OnBeforeInitialModuleScreenSetAsRoot()
        {
            base.OnBeforeInitialModuleScreenSetAsRoot();
            var harmony = new Harmony("LORVILOR.True Prisoners");
            // PatchAll scans this assembly for HarmonyPatch attributes, which picks up both patch
            // classes above.
            harmony.PatchAll();
            LogMessage("True Prisoners Loaded");
        }
        /// <summary>
        /// Static so the patches can report escapes in the game's on-screen message log.
        /// </summary>
        public static void LogMessage(string message)
            {
                InformationManager.DisplayMessage(new InformationMessage(message));
            }
    }
}
