// Stand-in for the game: the classes and members that the plugin, the start and the tests use, holding
// the data that a scene fills in. Each hooked method runs its hooks (stubs/Hooks.cs) around its own body,
// which invents no game rule.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class RainWorld
{
    public void OnModsInit() => On.RainWorld.Run_OnModsInit(self => { })(this);
}

public static class ModManager
{
    public static bool MMF;
}

/// <summary>Enum-like values that mods may extend: each value registers itself under its type, in order.</summary>
public abstract class ExtEnumBase
{
    private static readonly Dictionary<Type, List<ExtEnumBase>> registered = new();
    public readonly string value;
    public readonly int Index;

    protected ExtEnumBase(string value)
    {
        if (!registered.TryGetValue(GetType(), out List<ExtEnumBase> values))
        {
            registered[GetType()] = values = new();
        }
        this.value = value;
        Index = values.Count;
        values.Add(this);
    }

    /// <summary>The registered value of that name, or null.</summary>
    public static ExtEnumBase Parse(Type enumType, string value, bool ignoreCase)
    {
        RuntimeHelpers.RunClassConstructor(enumType.TypeHandle);
        return registered[enumType].Find(e => string.Equals(e.value, value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));
    }
}

public class SlugcatStats
{
    public class Name : ExtEnumBase
    {
        public static readonly Name White = new("White"), Yellow = new("Yellow"), Red = new("Red"), Rivulet = new("Rivulet"),
            Artificer = new("Artificer"), Saint = new("Saint"), Spear = new("Spear"), Gourmand = new("Gourmand");

        public Name(string value) : base(value) { }
    }
}

namespace MoreSlugcats
{
    /// <summary>The game's expansion: the plugin uses none of it; this only lets <c>using MoreSlugcats;</c> compile.</summary>
    internal static class Unused { }
}

public class CreatureCommunities
{
    public class CommunityID : ExtEnumBase
    {
        // The first entry is no community, so a community's row of playerOpinions is its Index - 1.
        public static readonly CommunityID None = new("None"), Scavengers = new("Scavengers"), Lizards = new("Lizards"),
            Cicadas = new("Cicadas"), GarbageWorms = new("GarbageWorms"), JetFish = new("JetFish");

        public CommunityID(string value) : base(value) { }
    }

    /// <summary>The player's like, by [community, region, player].</summary>
    public readonly float[,,] playerOpinions;

    public CreatureCommunities(int regions, int players)
    {
        playerOpinions = new float[5, regions, players];
    }

    public float LikeOfPlayer(CommunityID commID, int region, int playerNumber) =>
        On.CreatureCommunities.Run_LikeOfPlayer((self, c, r, p) => self.playerOpinions[c.Index - 1, r, p])(this, commID, region, playerNumber);

    public void SetLikeOfPlayer(CommunityID commID, int region, int playerNumber, float newLike) =>
        On.CreatureCommunities.Run_SetLikeOfPlayer((self, c, r, p, like) => self.playerOpinions[c.Index - 1, r, p] = like)(this, commID, region, playerNumber, newLike);

    /// <summary>Bleeding into other regions and communities is left aside.</summary>
    public void InfluenceLikeOfPlayer(CommunityID commID, int region, int playerNumber, float influence, float interRegionBleed, float interCommunityBleed) =>
        On.CreatureCommunities.Run_InfluenceLikeOfPlayer((self, c, r, p, i, rb, cb) => self.playerOpinions[c.Index - 1, r, p] += i)(this, commID, region, playerNumber, influence, interRegionBleed, interCommunityBleed);

    public void LoadDefaultCommunityAlignments(SlugcatStats.Name saveStateNumber) =>
        On.CreatureCommunities.Run_LoadDefaultCommunityAlignments((self, s) => Array.Clear(self.playerOpinions, 0, self.playerOpinions.Length))(this, saveStateNumber);
}

public class CreatureTemplate
{
    public Type type;

    public class Type : ExtEnumBase
    {
        public static readonly Type Scavenger = new("Scavenger");

        public Type(string value) : base(value) { }
    }

    public struct Relationship
    {
        public Type type;
        public float intensity;

        public Relationship(Type type, float intensity)
        {
            this.type = type;
            this.intensity = intensity;
        }

        public class Type : ExtEnumBase
        {
            public static readonly Type Ignores = new("Ignores"), Attacks = new("Attacks"), Antagonizes = new("Antagonizes"),
                AgressiveRival = new("AgressiveRival"), DoesntTrack = new("DoesntTrack");

            public Type(string value) : base(value) { }
        }
    }
}

public static class RelationshipTracker
{
    public class DynamicRelationship
    {
        /// <summary>What the tracking creature knows of the tracked one: a scavenger's is a ScavengerAI.ScavengerTrackState.</summary>
        public object state;
        /// <summary>The game's own answer to how the tracking creature treats the tracked one.</summary>
        public CreatureTemplate.Relationship currentRelationship;
    }
}

public class Tracker
{
    public readonly List<CreatureRepresentation> creatures = new();

    public int CreaturesCount => creatures.Count;

    public CreatureRepresentation GetRep(int index) => creatures[index];

    public class CreatureRepresentation
    {
        public AbstractCreature representedCreature;
        public RelationshipTracker.DynamicRelationship dynamicRelationship;
    }
}

public class AbstractCreature
{
    public CreatureTemplate creatureTemplate;
    public int ID;
    public Personality personality;
    public Creature realizedCreature;

    public struct Personality
    {
        public float dominance;
    }
}

public class Creature { }

public class Scavenger : Creature
{
    public ScavengerAI AI;

    public class ScavengerAnimation
    {
        public class ID : ExtEnumBase
        {
            public static readonly ID PlayerMayPass = new("PlayerMayPass"), BackOff = new("BackOff"), WantToTrade = new("WantToTrade");

            public ID(string value) : base(value) { }
        }
    }
}

public class ScavengerOutpost
{
    public readonly List<PlayerTracker> playerTrackers = new();

    public class PlayerTracker
    {
        public AbstractCreature player;
        public bool AllowedToPass, killOrder;
    }
}

public class ScavengerAI
{
    public readonly AbstractCreature creature;
    public readonly Tracker tracker = new();
    public readonly OutpostModule outpostModule = new();
    public readonly CommunicationModule communicationModule;
    public Tracker.CreatureRepresentation wantToTradeWith;

    public ScavengerAI(AbstractCreature creature)
    {
        this.creature = creature;
        communicationModule = new CommunicationModule(this);
    }

    /// <summary>
    /// Without hooks, this stub returns the relationship already stored on the dynamic
    /// relationship, so a test's "game answer" comes out unchanged; the game's own method works the
    /// relationship out from the scavenger's like of the player.
    /// </summary>
    public CreatureTemplate.Relationship PlayerRelationship(RelationshipTracker.DynamicRelationship dRelation) =>
        On.ScavengerAI.Run_PlayerRelationship((self, d) => d.currentRelationship)(this, dRelation);

    /// <summary>
    /// This stub reads only the like on the scavenger's track state; the game's own method also
    /// takes in the scavenger community's like of the player.
    /// </summary>
    public float LikeOfPlayer(RelationshipTracker.DynamicRelationship dRelation) =>
        On.ScavengerAI.Run_LikeOfPlayer((self, d) => ((ScavengerTrackState)d.state).like)(this, dRelation);

    public class OutpostModule
    {
        public ScavengerOutpost outpost;
    }

    public class ScavengerTrackState
    {
        public float like, mostValuableItem;
    }

    public class CommunicationModule
    {
        public readonly ScavengerAI scavAI;
        public Tracker.CreatureRepresentation target;
        public Scavenger.ScavengerAnimation.ID nextAnim;
        public readonly List<Communication> communicationHistory = new();

        public CommunicationModule(ScavengerAI scavAI)
        {
            this.scavAI = scavAI;
        }

        /// <summary>The game's own choice of a gesture toward the player: the stand-in picks nothing.</summary>
        public void EvaluateCommunicationDemand(Tracker.CreatureRepresentation playerRepresentation) =>
            On.ScavengerAI.CommunicationModule.Run_EvaluateCommunicationDemand((self, p) => { })(this, playerRepresentation);

        public class Communication
        {
            public int playerID;
            public Scavenger.ScavengerAnimation.ID animationID;
        }
    }
}
