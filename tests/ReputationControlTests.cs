/*
 * Checks the plugin's effects through the game methods it hooks. The stub bodies only return
 * stored values, write or add numbers, clear the table or pick nothing, so each change the
 * assertions see comes from a hook. xUnit builds a new instance for each test, and the constructor
 * calls Set with no arguments, so every test starts from default options with MMF off and then
 * sets only what it relies on. Helpers build a scavenger through Program.Scavenger, a community
 * table or an outpost scene, call one hooked method and return what it left behind.
 */
using System;
using System.Linq;
using Menu.Remix.MixedUI;
using Xunit;
using CommunityID = CreatureCommunities.CommunityID;
using ID = Scavenger.ScavengerAnimation.ID;
using Relationship = CreatureTemplate.Relationship;

[Collection("plugin")]
public class ReputationControlTests
{
    private readonly PluginFixture _plugin;

    public ReputationControlTests(PluginFixture plugin)
    {
        _plugin = plugin;
        // The fixture is shared by the whole collection, so without this reset an option or MMF
        // set by an earlier test would leak into this one.
        _plugin.Set();
    }

    // Load

    [Fact]
    public void LoadRegistersTheOptionsUnderTheGuidAndLogs()
    {
        // The log is what the fixture caught on the console during Program.Load, so the message
        // has to be written while the plugin is built or while OnModsInit runs.
        Assert.Contains("Friendly", _plugin.Options.config.configurables.Keys);
        Assert.Contains("mod loaded!", _plugin.Log);
    }

    // Options menu

    private string[] ShownConfigs() => _plugin.Options.Tabs[0].items.OfType<UIconfig>().Where(i => !i.IsHidden && !(i is OpComboBox)).Select(i => i.cfgEntry.key).ToArray();

    [Fact]
    public void MenuBuildsOneTabShowingOnlyTheFirstEntrysPair()
    {
        // The fixture never builds the menu, so each menu test calls Initialize itself to get a
        // freshly built tab.
        _plugin.Options.Initialize();
        OpTab tab = Assert.Single(_plugin.Options.Tabs);
        Assert.Equal("Options", tab.name);
        OpComboBox[] combos = tab.items.OfType<OpComboBox>().ToArray();
        Assert.Equal(new[] { "Scavengers", "Lizards", "Cicadas", "GarbageWorms", "JetFish" }, combos[0].list);
        Assert.Equal(new[] { "White", "Yellow", "Red", "Rivulet", "Artificer", "Saint", "Spear", "Gourmand" }, combos[1].list);
        OpSlider[] sliders = tab.items.OfType<OpSlider>().ToArray();
        // 13 is one slider for each listed community (5) plus one for each listed slugcat (8); the
        // 15 checkboxes are those 13 plus Artificer and Friendly.
        Assert.Equal(13, sliders.Length);
        Assert.All(sliders, s => Assert.Equal((-10, 10), (s.min, s.max)));
        Assert.Equal(15, tab.items.OfType<OpCheckBox>().Count());
        // With both combos on their first entries, the pair with suffix 0 is shown for each:
        // Scavengers for the constant reputation and White for the initial one.
        Assert.Equal(new[] { "Artificer", "Friendly", "ConstantReputation_value0", "ConstantReputation0", "InitialReputation_value0", "InitialReputation0" }, ShownConfigs());
    }

    [Fact]
    public void PickingAnEntryShowsItsPairAndAnUnknownOneFallsBackToTheFirst()
    {
        _plugin.Options.Initialize();
        OpComboBox[] combos = _plugin.Options.Tabs[0].items.OfType<OpComboBox>().ToArray();
        // Setting value raises OnChange, and that switches the shown pair. Cicadas is entry 2 and
        // Saint is entry 5, hence suffixes 2 and 5.
        combos[0].value = "Cicadas";
        combos[1].value = "Saint";
        string[] picked = { "Artificer", "Friendly", "ConstantReputation_value2", "ConstantReputation2", "InitialReputation_value5", "InitialReputation5" };
        Assert.Equal(picked, ShownConfigs());
        // The picks are also kept in these two configurables, under their keys as spelled. After a
        // rebuild the same pair is shown, so Initialize reads them back.
        _plugin.Set(("combofoucs", "Cicadas"), ("initialcombofoucs", "Saint"));
        _plugin.Options.Initialize();
        Assert.Equal(picked, ShownConfigs());
        combos = _plugin.Options.Tabs[0].items.OfType<OpComboBox>().ToArray();
        // Names that are in neither list fall back to entry 0, and the combo's own value is reset
        // to that entry, as the next assertion shows.
        combos[0].value = "Wolves";
        combos[1].value = "Nightcat";
        Assert.Equal(new[] { "Scavengers", "White" }, combos.Select(c => c.value));
        Assert.Equal(new[] { "Artificer", "Friendly", "ConstantReputation_value0", "ConstantReputation0", "InitialReputation_value0", "InitialReputation0" }, ShownConfigs());
    }

    // Friendly scavengers and Artificer relationship

    private static Relationship RelationshipTo(float like, Relationship gameAnswer)
    {
        // The like goes on the player's track state, and gameAnswer is what the stub's
        // PlayerRelationship returns when no hook changes it.
        ScavengerAI scavenger = Program.Scavenger(like, gameAnswer, out Tracker.CreatureRepresentation player);
        return scavenger.PlayerRelationship(player.dynamicRelationship);
    }

    /// <summary>
    /// A neutral like of 0 and full intensity, so only the relationship type is at stake.
    /// </summary>
    private static Relationship.Type TypeTo(Relationship.Type gameAnswer) => RelationshipTo(0f, new Relationship(gameAnswer, 1f)).type;

    [Fact]
    public void FriendlyScavengersStopAttacking()
    {
        // Artificer is turned off so that only Friendly acts on the answer.
        _plugin.Set(("Friendly", true), ("Artificer", false));
        Assert.Equal(Relationship.Type.DoesntTrack, TypeTo(Relationship.Type.Attacks));
    }

    [Fact]
    public void FriendlyTurnsOnlyTheHostileTypesAndOnlyWhenOn()
    {
        _plugin.Set(("Friendly", true), ("Artificer", false));
        Assert.Equal(Relationship.Type.DoesntTrack, TypeTo(Relationship.Type.Antagonizes));
        Assert.Equal(Relationship.Type.DoesntTrack, TypeTo(Relationship.Type.AgressiveRival));
        Assert.Equal(Relationship.Type.Ignores, TypeTo(Relationship.Type.Ignores));
        // Set puts Friendly back to its default, and under that default the game's Attacks is
        // kept.
        _plugin.Set(("Artificer", false));
        Assert.Equal(Relationship.Type.Attacks, TypeTo(Relationship.Type.Attacks));
    }

    [Fact]
    public void ArtificerRelationshipFollowsTheLike()
    {
        Relationship relationship = RelationshipTo(-0.5f, new Relationship(Relationship.Type.Ignores, 1f));
        // With default options the Artificer option applies. A like of -0.5 gives Attacks with
        // intensity 0.5, the size of the like, even though the game answered Ignores.
        Assert.Equal((Relationship.Type.Attacks, 0.5f), (relationship.type, relationship.intensity));
    }

    [Fact]
    public void ArtificerRelationshipIgnoresALikedPlayerFollowsAConstantAndStandsAsideWhenOff()
    {
        // A positive like of 0.3 makes the scavenger stop tracking the player, even though the
        // game said Attacks.
        Assert.Equal(Relationship.Type.DoesntTrack, RelationshipTo(0.3f, new Relationship(Relationship.Type.Attacks, 1f)).type);
        _plugin.Set(("ConstantReputation0", true), ("ConstantReputation_value0", -8));
        Relationship relationship = RelationshipTo(0.3f, new Relationship(Relationship.Type.Ignores, 1f));
        // A ConstantReputation_value0 of -8 is read as a like of -0.8. It overrides the track
        // state's 0.3 and gives Attacks at 0.8.
        Assert.Equal((Relationship.Type.Attacks, 0.8f), (relationship.type, relationship.intensity));
        _plugin.Set(("Artificer", false));
        relationship = RelationshipTo(-0.5f, new Relationship(Relationship.Type.Ignores, 0.2f));
        // With Artificer off, the game's answer comes back untouched, intensity 0.2 included.
        Assert.Equal((Relationship.Type.Ignores, 0.2f), (relationship.type, relationship.intensity));
    }

    // Reputation lock and constant reputation

    private static CreatureCommunities SetAndInfluence(params CommunityID[] communityIDs)
    {
        // One region and one player, so the table holds one cell for each community.
        var communities = new CreatureCommunities(1, 1);
        foreach (CommunityID communityID in communityIDs)
        {
            // Setting 0.7 and then adding -0.5 leaves 0.2 when nothing intervenes. The table
            // starts at 0, so a final 0 means both calls were blocked.
            communities.SetLikeOfPlayer(communityID, 0, 0, 0.7f);
            communities.InfluenceLikeOfPlayer(communityID, 0, 0, -0.5f, 0f, 0f);
        }
        return communities;
    }

    [Fact]
    public void FriendlyLocksEveryCommunity()
    {
        _plugin.Set(("Friendly", true));
        Assert.All(SetAndInfluence(Program.Communities).playerOpinions.Cast<float>(), like => Assert.Equal(0f, like));
    }

    [Fact]
    public void ConstantCheckboxLocksOnlyItsCommunity()
    {
        _plugin.Set(("ConstantReputation1", true));
        float[,,] opinions = SetAndInfluence(CommunityID.Lizards, CommunityID.Cicadas).playerOpinions;
        Assert.Equal(0f, opinions[CommunityID.Lizards.Index - 1, 0, 0]);
        // Cicadas is not locked and ends at 0.7 - 0.5 = 0.2. It is compared to 5 decimals because
        // the float result is not exactly 0.2. Lizards has suffix 1 and stays at 0.
        Assert.Equal(0.2f, opinions[CommunityID.Cicadas.Index - 1, 0, 0], 5);
    }

    [Fact]
    public void ConstantReputationAnswersEveryRegionAndPlayer()
    {
        _plugin.Set(("ConstantReputation1", true), ("ConstantReputation_value1", -4));
        var communities = new CreatureCommunities(3, 2);
        // A slider value of -4 answers -0.4 for any region and player, here region 2 and player 1.
        // Cicadas is not checked and reads the untouched 0.
        Assert.Equal(-0.4f, communities.LikeOfPlayer(CommunityID.Lizards, 2, 1));
        Assert.Equal(0f, communities.LikeOfPlayer(CommunityID.Cicadas, 2, 1));
    }

    [Fact]
    public void ConstantScavengerReputationAlsoAnswersEachScavenger()
    {
        // The scavenger is built before the options change, so the hook has to read the option at
        // call time. A value of 6 gives 0.6, and after a reset the track state's own -0.5 comes
        // back.
        ScavengerAI scavenger = Program.Scavenger(-0.5f, default, out Tracker.CreatureRepresentation player);
        _plugin.Set(("ConstantReputation0", true), ("ConstantReputation_value0", 6));
        Assert.Equal(0.6f, scavenger.LikeOfPlayer(player.dynamicRelationship));
        _plugin.Set();
        Assert.Equal(-0.5f, scavenger.LikeOfPlayer(player.dynamicRelationship));
    }

    // Initial scavenger reputation

    private static float[] Alignments(SlugcatStats.Name slugcat)
    {
        // 3 regions by 2 players, so each community's block is 6 of the 30 values, in [community,
        // region, player] order.
        var communities = new CreatureCommunities(3, 2);
        communities.LoadDefaultCommunityAlignments(slugcat);
        return communities.playerOpinions.Cast<float>().ToArray();
    }

    [Fact]
    public void InitialReputationSetsTheScavengersInEveryRegionAndSlot()
    {
        _plugin.Set(("InitialReputation4", true), ("InitialReputation_value4", -3));
        // InitialReputation4 is Artificer, entry 4 of the slugcat list. Its -3 becomes -0.3 in the
        // Scavengers block, which is the first 6 values, and the other 24 stay at the cleared 0.
        Assert.Equal(Enumerable.Repeat(-0.3f, 6).Concat(Enumerable.Repeat(0f, 24)), Alignments(SlugcatStats.Name.Artificer));
    }

    [Fact]
    public void InitialReputationKeepsTheDefaultsOfUnlistedAndUncheckedSlugcats()
    {
        // White is checked, but Nightcat is not in the list, so it gets no value and does not fall
        // back to White. Yellow has a value, but its checkbox is off, so it stays at 0 too.
        _plugin.Set(("InitialReputation0", true), ("InitialReputation_value0", -3), ("InitialReputation_value1", -3));
        Assert.All(Alignments(new SlugcatStats.Name("Nightcat")), like => Assert.Equal(0f, like));
        Assert.All(Alignments(SlugcatStats.Name.Yellow), like => Assert.Equal(0f, like));
    }

    // Scavenger gestures

    /// <summary>The gesture that a scavenger at an outpost picks toward the player, once the scene is set.</summary>
    private static ID Gesture(Action<ScavengerAI, Tracker.CreatureRepresentation, ScavengerOutpost.PlayerTracker> scene)
    {
        // A like of 0 and the default relationship. The player's tracker at the outpost starts
        // with no pass and no kill order.
        ScavengerAI scavenger = Program.Scavenger(0f, default, out Tracker.CreatureRepresentation player);
        var tracker = new ScavengerOutpost.PlayerTracker { player = player.representedCreature };
        scavenger.outpostModule.outpost = new ScavengerOutpost();
        scavenger.outpostModule.outpost.playerTrackers.Add(tracker);
        scene(scavenger, player, tracker);
        scavenger.communicationModule.EvaluateCommunicationDemand(player);
        // A gesture aimed at anyone other than the player counts as none.
        return scavenger.communicationModule.target == player ? scavenger.communicationModule.nextAnim : null;
    }

    private static void MostValuableItem(Tracker.CreatureRepresentation player, float value) => ((ScavengerAI.ScavengerTrackState)player.dynamicRelationship.state).mostValuableItem = value;

    [Fact]
    public void ScavengerLetsAPlayerPass()
    {
        Assert.Equal(ID.PlayerMayPass, Gesture((scavenger, player, tracker) => tracker.AllowedToPass = true));
    }

    [Fact]
    public void ScavengerBacksOffOrTradesByThePlayersTracker()
    {
        // Without MMF, a player who may not pass is told to back off. MMF stays on for the rest of
        // this test: with it, a kill order still gives BackOff, an item worth 10 gives
        // WantToTrade, and one worth 9 gives nothing.
        Assert.Equal(ID.BackOff, Gesture((scavenger, player, tracker) => { }));
        ModManager.MMF = true;
        Assert.Equal(ID.BackOff, Gesture((scavenger, player, tracker) => tracker.killOrder = true));
        Assert.Equal(ID.WantToTrade, Gesture((scavenger, player, tracker) => MostValuableItem(player, 10f)));
        Assert.Null(Gesture((scavenger, player, tracker) => MostValuableItem(player, 9f)));
    }

    [Fact]
    public void ScavengerAwayFromAnOutpostWantsToTradeWithItsPartner()
    {
        // Away from any outpost, the scavenger's chosen trading partner gets WantToTrade.
        Assert.Equal(ID.WantToTrade, Gesture((scavenger, player, tracker) =>
        {
            scavenger.outpostModule.outpost = null;
            scavenger.wantToTradeWith = player;
        }));
    }

    [Fact]
    public void ScavengerStaysQuietForARecordedGestureOrADominantScavenger()
    {
        Assert.Null(Gesture((scavenger, player, tracker) =>
        {
            tracker.AllowedToPass = true;
            // An entry in the history for this player's ID with the same animation keeps the
            // gesture from being made again.
            scavenger.communicationModule.communicationHistory.Add(new ScavengerAI.CommunicationModule.Communication { playerID = player.representedCreature.ID, animationID = ID.PlayerMayPass });
        }));
        Assert.Null(Gesture((scavenger, player, tracker) =>
        {
            tracker.AllowedToPass = true;
            // Another tracked scavenger with dominance 1, already aimed at this player, keeps this
            // one quiet. It is reached through its realized creature's AI, so all of these links
            // are set.
            ScavengerAI dominant = Program.Scavenger(0f, default, out _);
            dominant.creature.personality.dominance = 1f;
            dominant.creature.realizedCreature = new Scavenger { AI = dominant };
            dominant.communicationModule.target = player;
            scavenger.tracker.creatures.Add(new Tracker.CreatureRepresentation { representedCreature = dominant.creature });
        }));
    }

    [Fact]
    public void WithTheArtificerOptionOffTheGamePicksTheGesture()
    {
        _plugin.Set(("Artificer", false));
        // The stub's own body picks nothing, so null shows that no hook chose a gesture.
        Assert.Null(Gesture((scavenger, player, tracker) => tracker.AllowedToPass = true));
    }
}
