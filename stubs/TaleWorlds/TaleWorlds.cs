// Stands in for the game's TaleWorlds assemblies.
using System;
using TaleWorlds.CampaignSystem.Actions;
using TaleWorlds.Core;

namespace TaleWorlds.Core
{
    public static class MBRandom
    {
        static readonly Random random = new Random();
        public static float RandomFloat => random.Next(16777216) / 16777216F;
    }

    public class InformationMessage
    {
        public string Text;
        public InformationMessage(string text)
        {
            Text = text;
        }
    }

    public static class InformationManager
    {
        public static void DisplayMessage(InformationMessage message)
        {
            // Writes to the console, where the game would show the text in its on-screen message
            // log.
            Console.WriteLine(message.Text);
        }
    }
}

namespace TaleWorlds.MountAndBlade
{
    public abstract class MBSubModuleBase
    {
        protected virtual void OnBeforeInitialModuleScreenSetAsRoot()
        {
        }
    }
}

namespace TaleWorlds.CampaignSystem
{
    public class Clan
    {
        public static Clan PlayerClan;
    }

    public class Settlement
    {
        public Clan OwnerClan;
    }

    public class PartyBase
    {
        public static PartyBase MainParty;
        public bool IsMobile;
        public Settlement Settlement;
        public bool IsSettlement => Settlement != null;
    }

    public class Hero
    {
        public static Hero MainHero;
        public string Name;
        public PartyBase PartyBelongedToAsPrisoner;
        public bool IsPrisoner => PartyBelongedToAsPrisoner != null;
    }
}

namespace TaleWorlds.CampaignSystem.Actions
{
    public static class EndCaptivityAction
    {
        public static void ApplyByEscape(Hero hero)
        {
            hero.PartyBelongedToAsPrisoner = null;
        }
    }
}

namespace TaleWorlds.CampaignSystem.SandBox.CampaignBehaviors
{
    public class PrisonerEscapeCampaignBehavior
    {
        public void DailyHeroTick(Hero hero)
        {
            if (hero.IsPrisoner && MBRandom.RandomFloat < .1F)
            {
                EndCaptivityAction.ApplyByEscape(hero);
            }
        }
    }
}

namespace TaleWorlds.CampaignSystem.SandBox.CampaignBehaviors.BarterBehaviors
{
    public class DiplomaticBartersBehavior
    {
        public void ConsiderRansomPrisoner(Hero hero)
        {
            // Frees every prisoner it is given, with no offer or chance, where the game's barter
            // behavior only sometimes ransoms.
            hero.PartyBelongedToAsPrisoner = null;
        }
    }
}
