/*
 * Loads the module named in SubModule.xml by reflection and calls its protected startup hook. It
 * then gives the player a clan and a mobile main party and sets up three captive heroes: one in
 * that party, one in a settlement his clan owns, and one in another mobile party. Over 365 days
 * each hero gets the escape tick, and then a ransom check if he is still held. Last, it prints who
 * is still captive.
 */
#:project ../src/TruePrisoners.csproj
#:property PublishAot=false
#:property Nullable=disable
// Plays the game's part: starts the module that SubModule.xml names, then plays a year.
using System.Reflection;
using System.Xml.Linq;
using TaleWorlds.CampaignSystem;
using TaleWorlds.CampaignSystem.SandBox.CampaignBehaviors;
using TaleWorlds.CampaignSystem.SandBox.CampaignBehaviors.BarterBehaviors;

var subModule = XElement.Load("SubModule.xml").Element("SubModules").Element("SubModule");
// Element and Attribute give null when the name is absent, so a missing entry fails here with a
// NullReferenceException.
string Value(string name) => subModule.Element(name).Attribute("value").Value;
// The DLL is found beside the running program, not in the working directory. If the type name is
// wrong, CreateInstance gives null and the next line throws.
var module = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, Value("DLLName"))).CreateInstance(Value("SubModuleClassType"));
// The hook is protected, so it needs NonPublic, and it must run before any behavior is called.
module.GetType().GetMethod("OnBeforeInitialModuleScreenSetAsRoot", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(module, null);

// Both statics must be set before the heroes are built, because the second hero's settlement reads
// Clan.PlayerClan when it is created.
Clan.PlayerClan = new Clan();
PartyBase.MainParty = new PartyBase { IsMobile = true };
var heroes = new[]
{
    new Hero { Name = "Lord Arven", PartyBelongedToAsPrisoner = PartyBase.MainParty },
    new Hero { Name = "Lady Bessa", PartyBelongedToAsPrisoner = new PartyBase { Settlement = new Settlement { OwnerClan = Clan.PlayerClan } } },
    new Hero { Name = "Lord Corin", PartyBelongedToAsPrisoner = new PartyBase { IsMobile = true } },
};
var escape = new PrisonerEscapeCampaignBehavior();
var barter = new DiplomaticBartersBehavior();
for (int day = 0; day < 365; day++)
{
    foreach (var hero in heroes)
    {
        escape.DailyHeroTick(hero);
        if (hero.IsPrisoner)
        {
            barter.ConsiderRansomPrisoner(hero);
        }
    }
}
foreach (var hero in heroes)
{
    Console.WriteLine(hero.Name + (hero.IsPrisoner ? " is still a prisoner" : " is free"));
}
