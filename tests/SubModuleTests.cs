/*
 * Runs the module's startup hook once, in the static constructor, with console output captured in
 * one shared writer. The tests then check the load message and the ransom outcome for three kinds
 * of captivity. A third test checks that over many days only the prisoner held in the player's own
 * party escapes. Every test reads the same static writer and static player clan and party, so
 * their order does not change what the assertions see.
 */
using System;
using System.IO;
using System.Reflection;
using TaleWorlds.CampaignSystem;
using TaleWorlds.CampaignSystem.SandBox.CampaignBehaviors;
using TaleWorlds.CampaignSystem.SandBox.CampaignBehaviors.BarterBehaviors;
using TruePrisoners;
using Xunit;

public class SubModuleTests
{
    static readonly StringWriter output = new StringWriter();

    static SubModuleTests()
    {
        // The redirect must come before the hook so its load message is captured. It is
        // process-wide, so text from all tests builds up here.
        Console.SetOut(output);
        typeof(SubModule).GetMethod("OnBeforeInitialModuleScreenSetAsRoot", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new SubModule(), null);
        Clan.PlayerClan = new Clan();
        PartyBase.MainParty = new PartyBase { IsMobile = true };
    }

    // In the player's party, in his clan's settlement, in another clan's.
    static Hero[] Prisoners()
    {
        // Fresh heroes per call, because both behaviors change PartyBelongedToAsPrisoner in place.
        return new[]
        {
            new Hero { PartyBelongedToAsPrisoner = PartyBase.MainParty },
            new Hero { PartyBelongedToAsPrisoner = new PartyBase { Settlement = new Settlement { OwnerClan = Clan.PlayerClan } } },
            new Hero { PartyBelongedToAsPrisoner = new PartyBase { Settlement = new Settlement { OwnerClan = new Clan() } } },
        };
    }

    [Fact]
    public void StartShowsLoaded()
    {
        Assert.Contains("True Prisoners Loaded", output.ToString());
    }

    [Fact]
    public void PlayersPrisonersAreNotRansomed()
    {
        var heroes = Prisoners();
        Array.ForEach(heroes, new DiplomaticBartersBehavior().ConsiderRansomPrisoner);
        Assert.Equal(new[] { true, true, false }, Array.ConvertAll(heroes, hero => hero.IsPrisoner));
    }

    [Fact]
    public void PlayersPrisonersEscapeOnlyFromHisParty()
    {
        var heroes = Prisoners();
        // At a tenth per day, the chance that the first hero never escapes in 3000 days is
        // 0.9^3000, which is effectively zero. Staying captive for the other two is therefore no
        // accident.
        for (int day = 0; day < 3000; day++)
        {
            Array.ForEach(heroes, new PrisonerEscapeCampaignBehavior().DailyHeroTick);
        }
        Assert.Equal(new[] { false, true, false }, Array.ConvertAll(heroes, hero => hero.IsPrisoner));
        // The stub's escape action prints nothing, so this text can only come from the module.
        Assert.Contains("slipped away from his guards and escaped", output.ToString());
    }
}
