// The start: it does the host's part and no more. It loads the plugin as the mod loader and the game do,
// sets each KEY=VALUE argument on the option bound under that key, as the menu saves them, opens the menu,
// then plays one short scene and prints what the game sees.
using System;
using renlenor;
using CommunityID = CreatureCommunities.CommunityID;

public static class Program
{
    public static readonly CommunityID[] Communities = { CommunityID.Scavengers, CommunityID.Lizards, CommunityID.Cicadas, CommunityID.GarbageWorms, CommunityID.JetFish };

    /// <summary>The loader constructs the plugin, the game initialises the mods, the menu takes the plugin's options.</summary>
    public static OptionInterface Load()
    {
        new ReputationControl();
        new RainWorld().OnModsInit();
        return MachineConnector.GetRegisteredOI("renlenor.reputationcontrol");
    }

    /// <summary>A scavenger tracking the player, to whom the game's own answer is relationship and whose own like is like.</summary>
    public static ScavengerAI Scavenger(float like, CreatureTemplate.Relationship relationship, out Tracker.CreatureRepresentation player)
    {
        var scavenger = new ScavengerAI(new AbstractCreature { creatureTemplate = new CreatureTemplate { type = CreatureTemplate.Type.Scavenger }, ID = 2 });
        player = new Tracker.CreatureRepresentation
        {
            representedCreature = new AbstractCreature { ID = 1 },
            dynamicRelationship = new RelationshipTracker.DynamicRelationship { state = new ScavengerAI.ScavengerTrackState { like = like }, currentRelationship = relationship },
        };
        scavenger.tracker.creatures.Add(player);
        return scavenger;
    }

    public static void Main(string[] args)
    {
        OptionInterface options = Load();
        string slugcat = "White";
        foreach (string arg in args)
        {
            string[] pair = arg.Split('=', 2);
            if (pair[0] == "slugcat")
            {
                slugcat = pair[1];
            }
            else
            {
                options.config.configurables[pair[0]].BoxedValue = pair[1];
            }
        }
        options.Initialize();

        var communities = new CreatureCommunities(3, 2);
        communities.LoadDefaultCommunityAlignments((SlugcatStats.Name)ExtEnumBase.Parse(typeof(SlugcatStats.Name), slugcat, false) ?? new SlugcatStats.Name(slugcat));
        Console.WriteLine($"default alignments for {slugcat}: Scavengers like the player {communities.LikeOfPlayer(CommunityID.Scavengers, 0, 0)}");
        foreach (CommunityID community in Communities)
        {
            communities.InfluenceLikeOfPlayer(community, 0, 0, -0.5f, 0f, 0f);
            Console.WriteLine($"after an influence of -0.5: {community.value} like the player {communities.LikeOfPlayer(community, 0, 0)}");
        }

        ScavengerAI scavenger = Scavenger(-0.5f, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Attacks, 1f), out Tracker.CreatureRepresentation player);
        CreatureTemplate.Relationship relationship = scavenger.PlayerRelationship(player.dynamicRelationship);
        Console.WriteLine($"a scavenger whose own like is -0.5 likes the player {scavenger.LikeOfPlayer(player.dynamicRelationship)}");
        Console.WriteLine($"its relationship to the player, where the game says Attacks: {relationship.type.value} {relationship.intensity}");

        scavenger.outpostModule.outpost = new ScavengerOutpost();
        scavenger.outpostModule.outpost.playerTrackers.Add(new ScavengerOutpost.PlayerTracker { player = player.representedCreature, AllowedToPass = true });
        scavenger.communicationModule.EvaluateCommunicationDemand(player);
        Console.WriteLine($"its gesture at an outpost that lets the player pass: {scavenger.communicationModule.nextAnim?.value ?? "none"}");
    }
}
